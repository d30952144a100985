/*
 * Holds the fields of one capture-buffer variable (token, name, description and units) behind
 * ISdiCBufVarInfo. The data type is not stored up front. It starts as UNDEFINED and, until a
 * caller sets it, is derived from the token's prefix on every read.
 */
namespace QuataTro.Sdi
{
    public class SdiCapBufVar :
        QuataTro.Automation.ISdiCBufVarInfo
    {
        protected uint m_Token;
        protected string m_Name;
        protected QuataTro.Automation.DataType m_DataType;
        protected string m_Description;
        protected string m_Units;

        public SdiCapBufVar(uint token,
            string name,
            string desc,
            string units
            )
        {
            m_Token = token;
            m_Name = name;
            m_Description = desc;
            m_Units = units;
            // UNDEFINED marks the type as unknown, which makes the DataType getter fall back to
            // deriving it from Token.
            m_DataType = QuataTro.Automation.DataType.UNDEFINED;
        }

        public uint Token
        {
            get
            {
                return m_Token;
            }
            set
            {
                m_Token = value;
            }
        }

        public string Name
        {
            get
            {
                return m_Name; 
            }
            set
            {
                m_Name = value;
            }
        }

        public QuataTro.Automation.DataType DataType
        {
            get
            {
                // Derivation runs on each get, so changing Token while the type is UNDEFINED
                // changes the reported type. Setting DataType back to UNDEFINED restores this
                // fallback.
                if(m_DataType == QuataTro.Automation.DataType.UNDEFINED)
                    return SdiMarkIVeTokensUtil.DataTypeFromPrefixToken(Token);
                else
                    return m_DataType;
            }    
            set
            {
                    m_DataType = value;
            }
        }

        public string Description
        {
            get
            {            
                return m_Description;
            }
            set
            {
                m_Description = value;
            }
        }

        public string Units
        {
            get
            {
                return m_Units;
            }
            set
            {
                m_Units = value;
            }
        }
    }


}
