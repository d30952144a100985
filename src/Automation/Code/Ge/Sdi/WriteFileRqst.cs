using System;
using System.IO;
using System.Net.Sockets;
using QuataTro.Util;
using QuataTro.Automation;
using msglog = QuataTro.Automation.GelogMsgLog;
namespace QuataTro.Sdi.Classic
{
  /// <summary>
  /// Send a file to the DAMS file system.
  /// </summary>
  public class WriteFileRqst : SdiMessage
  {
    public static SdiMsgType MsgType = SdiMsgType.WFile;
    public static UInt32 FilenameLength = 90;
    /// <summary>
    /// The local file's length is read here so FileSize is valid before any send. A missing or
    /// unreadable file fails now as a FileReadError.
    /// </summary>
    public WriteFileRqst(string localFileName, string remoteFileName, UInt16 remotePermissions, IProgressBar prog) : base(0, true)
    {
      Hdr.MsgTypeClassic = MsgType;
      
      m_FileName = remoteFileName; // 90
      m_Append = false; // 1
      m_Permissions = remotePermissions; // 2
      m_LocalFileName = localFileName;
      m_ProgressBar = prog;

      try
      {
        FileInfo fi = new FileInfo(m_LocalFileName);
        m_FileSize = (uint)fi.Length;
      }
      catch (System.Exception exc)
      {
        throw new GEException(CommonExceptionResources.FileReadError, exc, m_LocalFileName);
      }

    }


    /// <summary>
    /// Marshals the request to the binary writer.
    /// </summary>
    /// <param name="writer"></param>
    public override void Write(IBinaryWriter writer, bool isRetry)
    {
      // open the local file and get the size
      FileStream fs = null;
      try
      {
        try
        {
          // The length is taken again at send time, so the header reflects the file as it is when
          // written, not when the request was built.
          FileInfo fi = new FileInfo(m_LocalFileName);
          m_FileSize = (uint)fi.Length;
          fs = new FileStream(m_LocalFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (System.Exception exc)
        {
          throw new GEException(CommonExceptionResources.FileReadError, exc, m_LocalFileName);
        }

        //Marshal Header
        Hdr.MsgSize = SdiHeader.SizeOf + FilenameLength + 1 + 2 + FileSize;
        // MsgSize set just above counts the header, the 90-byte name, the 1-byte Append, the
        // 2-byte Permissions and the file. A 1000-byte file gives SizeOf + 1093.
        if (HasSdiHeader)
          Hdr.Write(writer, isRetry);

        //Marshal file name, 90 bytes
        writer.WriteZString(FileName, (int)FilenameLength);
        //Marshal append, 1 byte
        writer.Write(Append);
        //Marshal permissions, 2 bytes
        writer.Write(Permissions);
        //Marshal file contents
        WriteFileContentsToSocket(writer, fs, FileSize, m_LocalFileName, FileName, m_ProgressBar);
      }
      finally
      {
        if (fs != null)
          fs.Close();
        fs = null;
      }

    }


    /// <summary>
    /// Streams exactly fileSize bytes from fs in 16 KB chunks and updates the progress bar after
    /// each one. A zero-length file sends nothing and never reaches the percentage division.
    /// </summary>
    public static void WriteFileContentsToSocket(IBinaryWriter writer, FileStream fs, Int64 fileSize, string localFileName, string remoteName, IProgressBar prog)
    {
      if (fs == null)
        return;

      Int32 bufferSize = 16 * 1024;
      byte[] buffer = new byte[bufferSize];


      Int64 totalSent = 0;
      while (totalSent < fileSize)
      {
        int cnt = fs.Read(buffer, 0, buffer.Length);
        // The header has already promised fileSize bytes, so a file that ends early fails as a
        // FileReadError rather than sending a short body.
        if (cnt <= 0)
          throw new GEException(CommonExceptionResources.FileReadError, localFileName);

        totalSent += cnt;

        // Send the entire buffer.
        writer.Write(buffer, 0, cnt);

        if (prog != null)
        {
          // A 0 to 100 bar is treated as a percentage: 8192 of 32768 bytes sent gives 25. Any
          // other range is advanced by raw byte counts.
          if (prog.Minimum == 0 && prog.Maximum == 100)
          {
            int percent_done = (int)((100 * totalSent) / fileSize);
            prog.Value = percent_done;
          }
          else
            prog.Value += cnt;

          // Integer kilobytes: 1536 of 4096 bytes shows as 1/4 KB.
          prog.LabelText = string.Format("{0}  ({1}/{2} KB)", remoteName, totalSent / 1024, fileSize / 1024);
        }
      }


    }

    /// <summary>
    /// NOT presently supported.
    /// </summary>
    /// <param name="reader"></param>
    public override void Read(IBinaryReader reader)
    {
      //To help ensure we don't accidentally use this
      throw new NotImplementedException("Read for WriteFileRequest is not implemented.");
    }

    /// <summary>
    /// The name of the file to write.  May include directories like ../WebPages.
    /// Max length 90 chars.
    /// </summary>
    protected string m_FileName;
    public string FileName
    {
      get { return m_FileName; }
      set { m_FileName = value; }
    }

    /// <summary>
    /// Append or overwrite existing. 
    /// binary, 1==Append
    /// </summary>
    protected bool m_Append;
    public bool Append
    {
      get { return m_Append; }
      set { m_Append = value; }
    }

    /// <summary>
    /// Unused
    /// </summary>
    protected UInt16 m_Permissions;
    public UInt16 Permissions
    {
      get { return m_Permissions; }
      set { m_Permissions = value; }
    }

    /// <summary>
    /// Read in by automatically by Write()  
    /// </summary>
    protected UInt32 m_FileSize;
    public UInt32 FileSize
    {
      get { return m_FileSize; }
      set { m_FileSize = value; }
    }

    private string m_LocalFileName;

    private IProgressBar m_ProgressBar;

  }
}
