using System;
using QuataTro.Util;
using QuataTro.Automation;
using message_log = QuataTro.Automation.MessageLog;
using msglog = QuataTro.Automation.GelogMsgLog;
namespace QuataTro.Sdi.Classic
{
  /// <summary>
  /// Reply to the request for a file's size on the Sdi device.
  /// </summary>
  public class FileSizeRply : SdiMessage
  {
    /// <summary>
    /// The unique ID for FileSizeRply
    /// </summary>
    public static SdiMsgType MsgType = SdiMsgType.FileSize;

    public FileSizeRply()
        : base(0, true)
    {
    }

    /// <summary>
    /// 6 bytes of body: 2 for Status and 4 for FileSize.
    /// </summary>
    public FileSizeRply(FileSizeRqst rqst)
      : base(6, true)
    {
      Hdr.MsgTypeClassic = MsgType;
      Hdr.UserContext = rqst.Hdr.UserContext;
    }

    public FileSizeRply(uint userContext, ushort status, uint fileSize)
        : base(6, true)
    {
      Hdr.MsgTypeClassic = MsgType;
      Hdr.UserContext = userContext;
      Status = status;
      FileSize = fileSize;
    }

    /// <summary>
    /// Status must precede FileSize on the wire, matching Read.
    /// </summary>
    public override void Write(IBinaryWriter writer, bool isRetry)
    {
      // Marshal header
      if (HasSdiHeader)
        Hdr.Write(writer, isRetry);

      // Marshal status
      writer.Write(Status);

      // Marshal file size
      writer.Write(FileSize);
    }

    public override void Read(IBinaryReader reader)
    {
      // The size is fixed at header plus the 6-byte body, so it is set here rather than taken from
      // the incoming header.
      Hdr.MsgSize = SdiHeader.SizeOf + 6;

      Status = reader.ReadUInt16();

      FileSize = reader.ReadUInt32();
    }

    /// <summary>
    /// Status from file system request.
    /// </summary>
    protected UInt16 m_Status;
    public UInt16 Status
    {
      get { return m_Status; }
      set { m_Status = value; }
    }

    /// <summary>
    ///  Total file size.
    /// </summary>
    protected uint m_FileSize;
    public uint FileSize
    {
      get { return m_FileSize; }
      set { m_FileSize = value; }
    }
  }
}
