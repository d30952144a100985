using System;
using System.IO;
using System.Net.Sockets;
using QuataTro.Util;
using QuataTro.Automation;

namespace QuataTro.Sdi.Classic
{
    /// <summary>
    /// Reply to the request to read a file on the sdi device.
    /// See also WriteFileRply
    /// </summary>
    public class ReadFileRply : SdiMessage
    {
        /// <summary>
        /// The unique ID for ReadFileRply
        /// </summary>
        public static SdiMsgType MsgType = SdiMsgType.ReadFile;

        /// <summary>
        /// A fresh header is built rather than reusing hdr. MsgSize must be copied because Read
        /// derives the file length from it.
        /// </summary>
        public ReadFileRply(SdiHeader hdr)
            : base(0, true)
        {
            m_SdiHeader.UserContext = hdr.UserContext;
            m_SdiHeader.MsgSize = hdr.MsgSize;
        }

        protected UInt16 m_Status;
        public UInt16 Status // Running status of the read.
        {
            get { return m_Status; }
            set { m_Status = value; }
        }

        protected uint m_FileSize;
        public uint FileSize // Total file size
        {
            get { return m_FileSize; }
            set { m_FileSize = value; }
        }


        /// <summary>
        /// Where the file will go once it is read.
        /// </summary>
        protected string m_LocalFileName;
        public string LocalFileName
        {
            get { return m_LocalFileName; }
            set { m_LocalFileName = value; }
        }


        /// <summary>
        /// An optional progress bar to update as the file transfer progresses.
        /// </summary>
        protected IProgressBar m_ProgressBar;
        public IProgressBar ProgressBar
        {
            get { return m_ProgressBar; }
            set { m_ProgressBar = value; }
        }



        /// <summary>
        /// An optional interface to call to skeep the other end of the interface alive
        /// during a lengthy operation.
        /// </summary>
        protected ILongOperationKeepAlive m_KeepAlive;
        public ILongOperationKeepAlive KeepAlive
        {
            get { return m_KeepAlive; }
            set { m_KeepAlive = value; }
        }


        /// <summary>
        /// Read only number of bytes read by the progress bar.
        /// </summary>
        protected uint m_BytesRead;
        public uint BytesRead
        {
            get { return m_BytesRead; }
        }

        public override void Write(IBinaryWriter writer, bool isRetry)
        {
            // Marshal header
            if (HasSdiHeader)
            {
                Hdr.MsgSize = SdiHeader.SizeOf + 2 + FileSize;
                Hdr.Write(writer, isRetry);
            }

            // Marshal status
            writer.Write(Status);
        }


        public override void Read(IBinaryReader reader)
        {
            Status = reader.ReadUInt16();

            // The body is a 2-byte status followed by the file bytes, so the file length is
            // whatever remains. Example: MsgSize = SizeOf + 2 + 5000 gives 5000.
            Int64 fileSize = Hdr.MsgSize - SdiHeader.SizeOf - 2;
            FileSize = (uint)fileSize;

            // Progress step of one percent of the file: 5000 bytes gives 50. Under 100 bytes the
            // step is 0, so every chunk counts as progress.
            Int64 progMod = fileSize / 100;

            Int64 progNext = progMod;
            if (m_ProgressBar != null)
                m_ProgressBar.SetRange(0, (Int32)fileSize, 0);

            // Data goes to a temporary file first, so LocalFileName is replaced only after the
            // whole payload has arrived.
            string tmpfile = FileUtils.GetTempFileName();
            FileStream fileStream = null;
            m_BytesRead = 0;
            Exception writeException = null;
            try
            {
                try
                {
                    fileStream = new FileStream(tmpfile, FileMode.Create, FileAccess.Write, FileShare.None);
                }
                catch (Exception exc)
                {
                    GeTrace.WriteLineIf(GeTrace.TraceWarning, "Exception opening " + tmpfile + " for write : " + exc);
                    throw new GEException(CommonExceptionResources.FileWriteError, exc, tmpfile);
                }

                try
                {
                    while (m_BytesRead < fileSize)
                    {
                        // At most 1024 bytes per read; the last chunk takes only what remains.
                        int readLen = (int)Math.Min(fileSize - m_BytesRead, 1024);
                        byte[] b = reader.ReadByteArray(readLen);

                        // After a write failure the loop keeps reading and discarding the rest of
                        // the payload, leaving the reader at the end of this message. The failure
                        // is thrown afterwards.
                        if (writeException == null)
                        {
                            try
                            {
                                fileStream.Write(b, 0, b.Length);
                            }
                            catch (Exception exc)
                            {
                                writeException = exc;
                            }
                        }

                        m_BytesRead += (uint)b.Length;

                        // The keep-alive uses the progress threshold, but progNext only advances
                        // when a progress bar is present. Without one, every chunk past the first
                        // step triggers it.
                        if (m_KeepAlive != null && m_BytesRead > progNext)
                            m_KeepAlive.LongOperationKeepAlive();

                        if (m_ProgressBar != null && m_BytesRead > progNext)
                        {
                            progNext += progMod;
                            m_ProgressBar.Value = (int)m_BytesRead;
                        }
                    }
                }
                finally
                {
                    if (fileStream != null)
                        fileStream.Close();
                }
            }
            finally
            {
                // This runs on success and on failure. A count short of fileSize means reading
                // stopped early through an exception. The temporary file is then removed and that
                // exception keeps propagating unless a write error is thrown in its place.
                if (writeException != null || m_BytesRead != fileSize)
                {
                    //Delete the file, whether it is fully transferred or not
                    try
                    {
                        File.Delete(tmpfile);
                    }
                    catch (Exception exc)
                    {
                        GeTrace.WriteLineIf(GeTrace.TraceWarning, "Exception deleting temporary file " + tmpfile + " : " + exc);
                    }

                    if (writeException != null)
                        throw new GEException(CommonExceptionResources.FileWriteError, writeException, tmpfile);
                }
                else
                {
                    try
                    {
                        // The extant file may exist and we must have read-write authority to that 
                        // in order to overwrite it.
                        if (File.Exists(LocalFileName))
                            File.Delete(LocalFileName);

                        // Any failure while replacing the target surfaces as a FileWriteError
                        // naming LocalFileName.
                        File.Copy(tmpfile, LocalFileName, true);
                        File.Delete(tmpfile);
                    }
                    catch (Exception exc)
                    {
                        GeTrace.WriteLineIf(GeTrace.TraceWarning, "Exception moving temporary file " + tmpfile + "to " + LocalFileName + " : " + exc);
                        throw new GEException(CommonExceptionResources.FileWriteError, exc, LocalFileName);
                    }
                }
            }
        }
    }
}
