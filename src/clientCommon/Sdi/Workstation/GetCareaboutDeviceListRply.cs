/*
 * Builds and parses the reply that lists the device names with a care-about setting. Write sets
 * the message size, writes the full header, then an Int32 count and each name as a length-prefixed
 * UTF-8 string. Read rebuilds the list from that layout, in the same order.
 */
using System;
using System.Collections.Specialized;

using QuataTro.Util;

namespace QuataTro.Sdi.Workstation
{
    public class GetCareaboutDeviceListRply : WorkstationSdiMessage
    {
        public static WorkstationSdiMsgType MsgType = 
            WorkstationSdiMsgType.GetCareAboutDeviceList;
        
        #region Members
        
        // Description:
        //   List of devices we have "care about" setting for.
        protected StringCollection m_CareaboutDeviceList;
        #endregion // Members

        #region Constructors

        public GetCareaboutDeviceListRply(WorkstationSdiHeader wkstnHeader)
            : base(wkstnHeader)
        {
        }
        
        public GetCareaboutDeviceListRply(GetCareaboutDeviceListRqst rqst)
            : base(rqst)
        {
        }
        #endregion // Constructors

        #region Accessors
		
        public StringCollection CareaboutDeviceList
        {
            get { return m_CareaboutDeviceList;  }
            set { m_CareaboutDeviceList = value; }
        }
        
        #endregion // Accessors
        
        #region Methods
        
        public override void Write(IBinaryWriter writer,
                                   bool isRetry)
        {
            // The 4 counts the Int32 list count, and each name adds its UTF-8 byte count plus one
            // LpStrLen prefix. Example: names "A" and "BC" give SizeOf + 4 + (1 + LpStrLen) + (2 +
            // LpStrLen). Keep this sum in step with the writes below. The list must be set before
            // Write, since both loops enumerate it.
            Hdr.MsgSize = WorkstationSdiHeader.SizeOf + 4;
            foreach (string dev in m_CareaboutDeviceList)
                Hdr.MsgSize += (uint)(System.Text.Encoding.UTF8.GetByteCount(dev) + SdiMessage.LpStrLen);

            WriteFullHeader(writer, isRetry);
            
            writer.Write(m_CareaboutDeviceList.Count);
            foreach (string dev in m_CareaboutDeviceList)
                writer.WriteLpString(dev);
        }
        public override void Read(IBinaryReader reader)
        {
            // Read always replaces the list with a new one, so a count of zero gives an empty list
            // rather than null.
            m_CareaboutDeviceList = new StringCollection();
            int listSize = reader.ReadInt32();
            for (int i = 0; i < listSize; i++)
                m_CareaboutDeviceList.Add(reader.ReadLpString());
        }
        #endregion // Methods
    }
}
