/*
 * Parses a configuration pack description from a binary reader into read-only objects. PackInfo
 * reads host fields, then configuration and parameter revisions and sizes, then a 16-bit platform
 * count, and builds that many PackPlatformInfo entries. Each PackPlatformInfo reads a module type
 * and a 16-bit count of RevInfo entries, and each RevInfo reads a type, a name and a size. All of
 * them consume one shared reader in sequence, so the read order in each constructor must match the
 * byte layout exactly.
 */
namespace QuataTro.Sdi
{
    using System;

    using QuataTro;
    using QuataTro.Automation;
    using QuataTro.Log;
    using QuataTro.Util;
    
    public class PackInfo : IAcfgConfigPackInfo
    {
        //Varaibles prefixed with m_ means member variable
        private string m_HostName;
        /// <summary>
        /// Kept as the raw 32-bit value read from the stream; no conversion to an address string is
        /// done here.
        /// </summary>
        private uint m_HostAddress;
        private string m_ActiveModuleType;
        private uint m_ManifestSize;
        private uint m_ConfigCompatCode;
        private uint m_ConfigMajorRev;
        private uint m_ConfigMinorRev;
        private uint m_ConfigSize;
        private uint m_ParamRev;
        private uint m_ParamSize;
        private short m_NumPlatforms;
        private IAcfgPackPlatformInfo[] m_PlatformInfo;


        /// <summary>
        /// Each read advances the shared reader, so reordering or removing any line shifts every
        /// later field and the platform blocks that follow.
        /// </summary>
        public PackInfo(QuataTro.Util.IBinaryReader reader,  uint msgMajorRev, uint msgMinorRev)
        {
            m_HostName       = reader.ReadLpString();
            m_HostAddress    = reader.ReadUInt32();
            m_ActiveModuleType = reader.ReadLpString();
            m_ManifestSize = reader.ReadUInt32();

            m_ConfigCompatCode = reader.ReadUInt32();            
            m_ConfigMajorRev   = reader.ReadUInt32();
            m_ConfigMinorRev   = reader.ReadUInt32();
            m_ConfigSize       = reader.ReadUInt32();
            
            m_ParamRev  = reader.ReadUInt32();
            m_ParamSize = reader.ReadUInt32();
       
            // The count comes after the parameter size; a value of 2, for example, means two
            // platform blocks follow immediately.
            m_NumPlatforms = reader.ReadInt16();

            // A count of 0 gives an empty array and no further reads. A negative count makes the
            // array allocation throw before any platform is read.
            m_PlatformInfo = new PackPlatformInfo[m_NumPlatforms];

            // Each PackPlatformInfo consumes its own variable-length block, so the next platform
            // starts right after the previous one's last RevInfo.
            for (short i = 0; i < m_NumPlatforms; i++)
            {
                m_PlatformInfo[i] = new PackPlatformInfo(reader, msgMajorRev, msgMinorRev);
            }

        }

        /// <summary>
        /// The host name 
        /// </summary>
        public string HostName
        {
            get { return m_HostName; }
        }

        /// <summary>
        /// The host address, this is literal the IP address for this device
        /// </summary>
        public uint HostAddress
        {
            get { return m_HostAddress; }
        }

        /// <summary>
        /// The active modules for this device 
        /// </summary>
        public string ActiveModuleType
        {
            get { return m_ActiveModuleType; }
        }

        /// <summary>
        /// manifest load modules that you be downloading
        /// </summary>
        public uint ManifestSize
        {
            get { return m_ManifestSize; }
        }

        public uint ConfigCompatCode
        {
            get { return m_ConfigCompatCode; }
        }

        /// <summary>
        /// The configruation Major rev
        /// </summary>
        public uint ConfigMajorRev
        {
            get { return m_ConfigMajorRev; }
        }

        /// <summary>
        /// The Minor rev of the config files
        /// </summary>
        public uint ConfigMinorRev
        {
            get { return m_ConfigMinorRev; }
        }

        /// <summary>
        /// The size of the zipped configurations files
        /// </summary>
        public uint ConfigSize
        {
            get { return m_ConfigSize; }
        }

        /// <summary>
        /// rev of the zipped paramater files
        /// </summary>
        public uint ParamRev
        {
            get { return m_ParamRev; }
        }

        /// <summary>
        /// the size of the zipped parameter files
        /// </summary>
        public uint ParamSize
        {
            get { return m_ParamSize; }
        }

        public IAcfgPackPlatformInfo[] Platforms
        {
            get { return m_PlatformInfo; }
        }
    }

    public class PackPlatformInfo : IAcfgPackPlatformInfo
    {
        private string m_ModuleType;
        private short m_NumRevs;
        private IRevInfo[] m_Files;
        /// <summary>
        /// Not read from the stream, so ProcessorType always returns this initial value.
        /// </summary>
        private string m_ProcessorType = "";

        public PackPlatformInfo(QuataTro.Util.IBinaryReader reader, uint msgMajorRev, uint msgMinorRev)
        {
            m_ModuleType = reader.ReadLpString();

            // A count of 0 leaves the file list empty, and the reader moves straight on to the
            // next platform.
            m_NumRevs = reader.ReadInt16();

            m_Files = new RevInfo[m_NumRevs];

            for (short i = 0; i < m_NumRevs; i++)
            {
                m_Files[i] = new RevInfo(reader);
            }
        }

        public string ModuleType
        {
            get { return m_ModuleType; }
        }

        public QuataTro.Automation.IRevInfo[] Files
        {
            get { return m_Files; }
        }

        public string ProcessorType
        {
          get { return m_ProcessorType; }
        }
    }

    public class RevInfo : IRevInfo
    {
        private FileType m_Type;
        private string m_Name;
        private int m_Size;

        public RevInfo(QuataTro.Util.IBinaryReader reader) 
        {
            // The 32-bit value is cast to FileType without a range check, so unknown numbers pass
            // through as undefined enum values.
            m_Type     = (FileType)reader.ReadUInt32();
            m_Name     = reader.ReadLpString();
            // Read as a signed 32-bit value, unlike the unsigned sizes in PackInfo.
            m_Size     = reader.ReadInt32();           
        }

        public FileType Type
        {
            get { return m_Type; }
        }
        
        public string Name
        {
            get { return m_Name; }
        }
        
        public int Size
        {
            get { return m_Size; }
        }
    }
}
