/*
 * Defines messages that copy a file by full path in either direction between workstation and
 * server, and that delete a file by full path. FileInfoHelper packs the remote name, write flags,
 * size and three timestamps into a byte block. The upload request sends that block's length and
 * bytes, then streams the local file through WriteFileRqst.WriteFileContentsToSocket. The read
 * reply streams a file the other way with size and timestamps up front, and the receiver lands it
 * in a temporary file before copying it over the target. The non-empty Read methods decode fields
 * in the order their Write sends them.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Text;

using QuataTro.Automation;
using QuataTro.Util;
using QuataTro.Sdi;
using QuataTro.Sdi.Classic;

namespace QuataTro.Sdi.Workstation
{
	/// <summary>
	/// Layout built by GetBytes and parsed by the byte[] constructor: int32 UTF-8 name length, name
	/// bytes, three one-byte flags (append, make read-only, overwrite read-only), uint32 size, then
	/// creation, last-access and last-write ticks as int64. For the name "a.txt" that is 4 + 5 + 3
	/// + 4 + 24 = 40 bytes.
	/// </summary>
	public class FileInfoHelper
	{
		protected string	m_FileName;
		protected bool		m_Append;
		protected bool		m_MakeReadOnly;
		protected bool		m_OverwriteReadOnly;
		protected uint		m_FileSize;
		protected DateTime	m_CreationTime;
		protected DateTime	m_LastWriteTime;
		protected DateTime	m_LastAccessTime;
		protected FileAttributes	m_FileAttributes;

		public string FileName
		{
			get { return( m_FileName ); }
			set { m_FileName = value; }
		}
		public bool Append
		{
			get { return( m_Append ); }
			set { m_Append = value; }
		}
		public bool MakeReadOnly
		{
			get { return( m_MakeReadOnly ); }
			set { m_MakeReadOnly = value; }
		}
		public bool OverwriteReadOnly
		{
			get { return( m_OverwriteReadOnly ); }
			set { m_OverwriteReadOnly = value; }
		}
		public uint FileSize
		{
			get { return( m_FileSize ); }
			set { m_FileSize = value; }
		}
		public DateTime CreationTime
		{
			get { return( m_CreationTime ); }
			set { m_CreationTime = value; }
		}
		public DateTime LastAccessTime
		{
			get { return( m_LastAccessTime ); }
			set { m_LastAccessTime = value; }
		}
		public DateTime LastWriteTime
		{
			get { return( m_LastWriteTime ); }
			set { m_LastWriteTime = value; }
		}

		/// <summary>
		/// Starts from an empty name and DateTime.MinValue timestamps, so Sizeof and GetBytes work
		/// on a fresh instance.
		/// </summary>
		public FileInfoHelper()
		{
			m_FileName = "";
			m_Append = false;
			m_MakeReadOnly = false;
			m_OverwriteReadOnly = false;
			m_FileSize = 0;
			m_CreationTime = DateTime.MinValue;
			m_LastWriteTime = DateTime.MinValue;
			m_LastAccessTime = DateTime.MinValue;
			m_FileAttributes = FileAttributes.Normal;
		}


		/// <summary>
		/// Parses from offset 0. Marshal.SizeOf of the int Length is 4, matching the int32 name
		/// count, so the name starts at offset 4. The buffer must hold the whole block, or
		/// BitConverter throws.
		/// </summary>
		public FileInfoHelper(byte[] bytes) : this()
		{
			int		nPos = 0;
			int		size = BitConverter.ToInt32(bytes, 0);

			nPos += Marshal.SizeOf(m_FileName.Length);
			m_FileName = System.Text.Encoding.UTF8.GetString( bytes, nPos, size );
			nPos += size;

			m_Append = BitConverter.ToBoolean(bytes, nPos);
			nPos += sizeof( bool );
			m_MakeReadOnly = BitConverter.ToBoolean( bytes, nPos );
			nPos += sizeof(bool);
			m_OverwriteReadOnly = BitConverter.ToBoolean( bytes, nPos );
			nPos += sizeof(bool);

			m_FileSize = BitConverter.ToUInt32( bytes, nPos );
			nPos += Marshal.SizeOf( m_FileSize );

			// creation
			m_CreationTime = new DateTime( BitConverter.ToInt64(bytes, nPos) );
			// Each tick count takes 8 bytes, the size of a long.
			nPos += Marshal.SizeOf( m_CreationTime.Ticks );
			// last access
			m_LastAccessTime = new DateTime( BitConverter.ToInt64(bytes, nPos) );
			nPos += Marshal.SizeOf( m_LastAccessTime.Ticks );
			// last write
			m_LastWriteTime = new DateTime( BitConverter.ToInt64(bytes, nPos) );
			nPos += Marshal.SizeOf( m_LastWriteTime.Ticks );
		}


		/// <summary>
		/// Counts the name by UTF-8 byte count, not by character count, so non-ASCII names take
		/// more bytes than their Length. GetBytes allocates exactly this many bytes, so the two
		/// must stay in step.
		/// </summary>
		public uint Sizeof()
		{
			int siz = 0;

			siz += Marshal.SizeOf( m_FileName.Length );
			siz += System.Text.Encoding.UTF8.GetByteCount( m_FileName );
			siz += sizeof( bool );
			siz += sizeof( bool );
			siz += sizeof( bool );
			siz += Marshal.SizeOf( m_FileSize );
			siz += Marshal.SizeOf( m_CreationTime.Ticks );
			siz += Marshal.SizeOf( m_LastAccessTime.Ticks );
			siz += Marshal.SizeOf( m_LastWriteTime.Ticks );

			return( (uint)siz );
		}

		public byte[] GetBytes()
		{
			// Each field is copied at nPos, and nPos then advances by that field's byte length.
			// The order of the fields here defines the layout that the byte[] constructor reads.
			byte[]	b = new byte[Sizeof()];
			int		nPos = 0;
			byte[]	t;  

			// name length
			t = BitConverter.GetBytes( System.Text.Encoding.UTF8.GetByteCount( m_FileName ) );
			t.CopyTo( b, nPos );
			nPos += t.Length;
			// name 
			t = System.Text.Encoding.UTF8.GetBytes( m_FileName );
			t.CopyTo( b, nPos );
			nPos += t.Length;
			// append
			t = BitConverter.GetBytes( m_Append );
			t.CopyTo( b, nPos );
			nPos += t.Length;
			// make read only
			t = BitConverter.GetBytes( m_MakeReadOnly );
			t.CopyTo( b, nPos );
			nPos += t.Length;
			// overwrite read only
			t = BitConverter.GetBytes( m_OverwriteReadOnly );
			t.CopyTo( b, nPos );
			nPos += t.Length;
			// file size
			t = BitConverter.GetBytes( m_FileSize );
			t.CopyTo( b, nPos );
			nPos += t.Length;
			// creation
			t = BitConverter.GetBytes( m_CreationTime.Ticks );
			t.CopyTo( b, nPos );
			nPos += t.Length;
			// last access
			t = BitConverter.GetBytes( m_LastAccessTime.Ticks );
			t.CopyTo( b, nPos );
			nPos += t.Length;
			// last write
			t = BitConverter.GetBytes( m_LastWriteTime.Ticks );
			t.CopyTo( b, nPos );
			nPos += t.Length;

			return( b );
		}
	} 


	/// <summary>
	/// Uploads a local file to a full remote path. The first constructor records the local file's
	/// size and timestamps under the remote name. Write then sends the header, the helper length,
	/// the helper bytes and the file contents.
	/// </summary>
	public class WriteFileFullyQualifiedMsgRqst : WorkstationSdiMessage
	{
		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.WriteFileFullyQualified;

		private FileInfoHelper m_FileInfoHelper;
		private IProgressBar	m_ProgressBar = null;
		private string m_LocalFileName;

		public WriteFileFullyQualifiedMsgRqst( string localFileName, string remoteFileName, bool makereadonly, bool overwritereadonly, IProgressBar prog )
			: base( MsgType )
		{
			// Size and timestamps are captured here, at construction, and Write later streams
			// FileSize bytes from the file.
			FileInfo fi = new FileInfo( localFileName );
			m_FileInfoHelper = new FileInfoHelper();
			m_FileInfoHelper.Append = false;
			m_FileInfoHelper.FileName = remoteFileName;
			m_FileInfoHelper.MakeReadOnly = makereadonly;
			m_FileInfoHelper.OverwriteReadOnly = overwritereadonly;
			m_FileInfoHelper.FileSize = (uint)fi.Length;
			m_FileInfoHelper.CreationTime = fi.CreationTime;
			m_FileInfoHelper.LastAccessTime = fi.LastAccessTime;
			m_FileInfoHelper.LastWriteTime = fi.LastWriteTime;

			m_LocalFileName = localFileName;
			m_ProgressBar = prog; 
		}


		/// <summary>
		/// Keeps the sender's UserContext but leaves the helper and the local name unset.
		/// </summary>
		public WriteFileFullyQualifiedMsgRqst(WorkstationSdiHeader wkstnHeader) : base(wkstnHeader)
		{
			Hdr.UserContext = wkstnHeader.Hdr.UserContext;
		}

		/// <summary>
		/// Opens the local file for shared reading and turns any open failure into a GEException
		/// that names the file. On a retry it also rewinds the progress bar. A bar with range 0 to
		/// 100 is treated as a percentage and reset to 0; any other range is treated as bytes and
		/// moved back by the file size. Progress bar errors are ignored so they cannot stop the
		/// send.
		/// </summary>
		private FileStream OpenFile(bool isRetry)
		{
			FileStream fs = null;
			try
			{
				fs = new FileStream( m_LocalFileName, FileMode.Open, FileAccess.Read, FileShare.Read );
			}
			catch(Exception exc)
			{
				throw new GEException( CommonExceptionResources.FileReadError,
					exc, new Object[] { m_LocalFileName } );
			}
			if (isRetry && m_ProgressBar != null)
			{
				try
				{
					if (m_ProgressBar.Minimum==0 && m_ProgressBar.Maximum==100)
					{
						m_ProgressBar.Value = 0;
					}
					else
					{
						m_ProgressBar.Value -= (int)m_FileInfoHelper.FileSize;
					}
				}
				catch {}
			}

			return( fs );
		}


		#region ISdiMessage implementation
		public override void Write(IBinaryWriter writer, bool isRetry)
		{
			// The total covers the header, the uint length prefix, the helper block and the file
			// contents, all of which are written below.
			Hdr.MsgSize = WorkstationSdiHeader.SizeOf + sizeof( uint ) + m_FileInfoHelper.Sizeof() + m_FileInfoHelper.FileSize;
			WriteFullHeader(writer, isRetry);

			// we first write the length of the helper class so that on the server we know how many bytes to subtract from the msg size
			writer.Write( m_FileInfoHelper.Sizeof() );
			writer.Write( m_FileInfoHelper.GetBytes() );

			// The file is opened only after the header and helper have been sent. The stream is
			// released in finally, even if the content copy throws.
			FileStream fStream = OpenFile( isRetry );
			if( fStream != null )
			{
				try
				{
					WriteFileRqst.WriteFileContentsToSocket( writer, fStream, m_FileInfoHelper.FileSize, m_LocalFileName, m_FileInfoHelper.FileName, m_ProgressBar );

				}
				finally
				{
					fStream.Close();
					fStream.Dispose();
				} 
			}
		}

		public override void Read(IBinaryReader reader)
		{

		}
		#endregion
	}

	/// <summary>
	/// Answer to an upload: a one-byte success flag, a uint32 count of bytes written and a
	/// length-prefixed UTF-8 message.
	/// </summary>
	public class WriteFileFullyQualifiedMsgRply : WorkstationSdiMessage
	{
		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.WriteFileFullyQualified;

		private bool	m_Success;
		private uint	m_BytesWritten;
		private string	m_Msg;


		public WriteFileFullyQualifiedMsgRply(WorkstationSdiHeader wkstnHeader) : base(wkstnHeader)
		{
			m_Success = false;
			m_BytesWritten = 0;
			m_Msg = "";
		}
		public WriteFileFullyQualifiedMsgRply(WriteFileFullyQualifiedMsgRqst rqst) : base(rqst)
		{
			m_Success = false;
			m_BytesWritten = 0;
			m_Msg = "";
		}


		public uint BytesWritten
		{
			get { return (m_BytesWritten); }
			set { m_BytesWritten = value; }
		}
		public bool Success
		{
			get { return (m_Success); }
			set { m_Success = value; }
		}
		public string Msg
		{
			get { return (m_Msg); }
			set { m_Msg = value; }
		}

		#region ISdiMessage implementation
		public override void Write(IBinaryWriter writer, bool isRetry)
		{
			byte[] msg = System.Text.Encoding.UTF8.GetBytes( m_Msg );
			// For an empty Msg this comes to header + 1 + 4 + 4 bytes.
			Hdr.MsgSize = WorkstationSdiHeader.SizeOf + sizeof(bool) + (uint)Marshal.SizeOf( m_BytesWritten );
			Hdr.MsgSize += (uint)(sizeof(int) + msg.Length);
            WriteFullHeader(writer, isRetry);
			writer.Write( m_Success );
			writer.Write( m_BytesWritten );
			writer.Write( msg.Length );
			writer.Write( msg );
		}

		public override void Read(IBinaryReader reader)
		{
			m_Success = reader.ReadBoolean();
			m_BytesWritten = reader.ReadUInt32();
			int size = reader.ReadInt32();
			m_Msg = System.Text.Encoding.UTF8.GetString( reader.ReadByteArray( size ) );
		}
		#endregion
	}


	/// <summary>
	/// Asks the other side to send back the file at ServerFileName. The body is that path as an
	/// LpString, then the SetReadOnly flag, then UserID as an LpString. Each string is counted in
	/// MsgSize as its UTF-8 bytes plus LpStrLen, matching the WriteLpString calls.
	/// </summary>
	public class ReadFileFullyQualifiedRqst : WorkstationSdiMessage
	{
		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.ReadFileFullyQualified;
		#region Locals

		private string		m_ServerFileName;
		private bool		m_SetReadOnly;
		private string		m_UserID;
		#endregion


		public ReadFileFullyQualifiedRqst(string serverfilename) : base( MsgType )
		{
			m_ServerFileName = serverfilename;
		}
		//constructor for server to process
		public ReadFileFullyQualifiedRqst(WorkstationSdiHeader wkstnhdr) : base(wkstnhdr)
		{
			Hdr.UserContext = wkstnhdr.Hdr.UserContext;
		}

		public bool SetReadOnly
		{
			get{ return m_SetReadOnly; }
			set { m_SetReadOnly = value; }
		}

		public string UserID
		{
			get { return m_UserID; }
			set { m_UserID = value; }
		}

		public string ServerFileName
		{
			get { return m_ServerFileName; }
		}

		#region ISdiMessage implementation
		public override void Write(IBinaryWriter writer, bool isRetry)
		{
			Hdr.MsgSize = WorkstationSdiHeader.SizeOf;
			Hdr.MsgSize += (uint)Encoding.UTF8.GetByteCount(m_ServerFileName) + LpStrLen;
			Hdr.MsgSize += sizeof(bool);
			Hdr.MsgSize += (uint)Encoding.UTF8.GetByteCount(m_UserID) + LpStrLen;

			WriteFullHeader(writer, isRetry);
			writer.WriteLpString(m_ServerFileName);
			writer.Write(m_SetReadOnly);
			writer.WriteLpString(m_UserID);
		}
		public override void Read(IBinaryReader reader)
		{
			m_ServerFileName = reader.ReadLpString();
			m_SetReadOnly = reader.ReadBoolean();
			m_UserID = reader.ReadLpString();
		}

		#endregion
	}


	/// <summary>
	/// Carries a file's contents back. The sender's Write streams LocalFileName, and the receiver's
	/// constructor that takes a local name and a progress bar sets where Read saves the file.
	/// </summary>
	public class ReadFileFullyQualifiedRply : WorkstationSdiMessage
	{
		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.ReadFileFullyQualified;

		#region Locals

		uint				m_FileSize;
		string				m_LocalFileName;

		private IProgressBar	m_ProgressBar = null;
		#endregion


		public ReadFileFullyQualifiedRply(WorkstationSdiHeader hdr, string localFileName, IProgressBar prog) : base(hdr)
		{
			m_LocalFileName = localFileName;
			m_ProgressBar = prog; 
		}

		//constructor for server to use when forming a response
		public ReadFileFullyQualifiedRply(WorkstationSdiHeader wkstnhdr) : base(wkstnhdr)
		{
			Hdr.UserContext = wkstnhdr.Hdr.UserContext;
		}

		//constructor for workstation server
		public ReadFileFullyQualifiedRply(ReadFileFullyQualifiedRqst rqst) : base(rqst)
		{ }

		public uint FileSize
		{
			get { return m_FileSize; }
			set { m_FileSize = value; }
		}

		public string LocalFileName
		{
			get { return m_LocalFileName; }
			set { m_LocalFileName = value; }
		}
		#region ISdiMessage implementation
		/// <summary>
		/// Sends the size as a uint32 and the creation, last-write and last-access ticks as 64-bit
		/// values ahead of the contents, in the order Read expects. If anything fails before the
		/// header goes out, such as opening the file, an ErrorRply with CANNOT_OPEN_FILE is written
		/// instead of this reply.
		/// </summary>
		public override void Write(IBinaryWriter writer, bool isRetry)
		{
			FileStream fStream = null;
			long fileSize = 0;
			bool started = false;

			try
			{
				FileInfo fi = new FileInfo(LocalFileName);
				// A missing file gives a size of 0, but the FileStream open below then throws,
				// which leads to the error reply.
				fileSize = fi.Exists ? fi.Length : 0;
				fStream = new FileStream(LocalFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
				Hdr.MsgSize = WorkstationSdiHeader.SizeOf + sizeof(uint) + sizeof(UInt64) + sizeof(UInt64) + sizeof(UInt64) + (uint)fileSize;
				started = true;
				WriteFullHeader(writer, false);
				writer.Write( (uint)fileSize );
				writer.Write( (UInt64)fi.CreationTime.Ticks );
				writer.Write( (UInt64)fi.LastWriteTime.Ticks );
				writer.Write( (UInt64)fi.LastAccessTime.Ticks );

				WriteFileRqst.WriteFileContentsToSocket( writer, fStream, fileSize, LocalFileName, LocalFileName, m_ProgressBar );
			}
			catch( Exception exc ) 
			{
				GeTrace.WriteLine( "Exception in ReadFileFullyQualifiedRply-Write: " + exc );
				// the reply has begun: an error reply now would land inside it
				if( started )
				{
					throw;
				}
				ErrorRply errRply = new ErrorRply(Hdr,SdiErrorCode.CANNOT_OPEN_FILE);
				errRply.DebugMessage = "Server error in ProcessMessages: " + exc.Message + " FileName on workstation server : " + this.LocalFileName;
				errRply.Write(writer, false);
			}
			finally
			{
				if( fStream != null )
				{
					fStream.Close();
				} 
				fStream = null;
			}
			}

		/// <summary>
		/// Receives the contents in chunks of at most 1024 bytes into a temporary file, so a
		/// 2500-byte file arrives as 1024, 1024 and 452 bytes. A disk write failure is saved while
		/// the remaining bytes are still read, which leaves the stream at the end of this message.
		/// After the temporary file is deleted, the saved error is thrown as a GEException.
		/// </summary>
		public override void Read(IBinaryReader reader)
		{
			long fileLen = reader.ReadUInt32();
			this.FileSize = (uint)fileLen;
			DateTime dtCreationTime = new DateTime( reader.ReadInt64() );
			DateTime dtLastWriteTime = new DateTime( reader.ReadInt64() );
			DateTime dtLastAccessTime = new DateTime( reader.ReadInt64() );

			if (m_ProgressBar != null)
			{
				// The range is in bytes, from 0 to fileLen, and Value follows the running total
				// below.
				m_ProgressBar.SetRange( 0, (int)fileLen, 0 );
			}

			// store it off to a temporary file, then move it to the real location
			string tempFileName = FileUtils.GetTempFileName();
			FileStream fileStream = null;
			long bytesReceivedTotal = 0;
			Exception savedException = null;
			try 
			{
				try
				{
					fileStream = new FileStream(tempFileName, FileMode.Create, FileAccess.Write, FileShare.None);
				}
				catch (Exception exc) 
				{ 
					GeTrace.WriteLineIf( GeTrace.TraceWarning, "Exception opening " + tempFileName + " for write : " + exc ); 
					throw new GEException( CommonExceptionResources.FileWriteError, exc, new Object[] { tempFileName} );
				}

				try
				{
					while (bytesReceivedTotal < fileLen )
					{
						int readSize = (int)Math.Min(fileLen - bytesReceivedTotal, 1024L);

						byte[] fileContents = reader.ReadByteArray(readSize);
						if (savedException == null)
						{
							try
							{
								fileStream.Write(fileContents, 0, fileContents.Length);
							}
							catch (Exception exc)
							{
								savedException = exc;
							}
						}
						bytesReceivedTotal += fileContents.Length;

						if (m_ProgressBar != null)
						{
							m_ProgressBar.Value = (int)bytesReceivedTotal;
						}
					}
				}
				finally
				{
					if( fileStream != null )
					{
						fileStream.Close();
					} 
				}

			}
			finally
			{
				// The loop runs until the total reaches fileLen, so a mismatch here can only come
				// from an exception in the read loop. The temporary file is then removed and that
				// exception keeps propagating.
				if (savedException != null || bytesReceivedTotal != fileLen)
				{
					try
					{
						File.Delete(tempFileName);
					}
					catch (Exception exc)
					{
						GeTrace.WriteLineIf( GeTrace.TraceWarning, "Exception deleting temporary file " + tempFileName + " : " + exc );
					}

					if (savedException!=null)
					{
						throw new GEException( CommonExceptionResources.FileWriteError, savedException, new Object[] { tempFileName} );
					}
				}
				else
				{
					try
					{
						// The existing target is deleted, the temporary file is copied over it and
						// then removed. The sender's timestamps are applied after the copy, so the
						// file keeps those timestamps. Any failure here becomes a GEException
						// naming LocalFileName.
						if( File.Exists( this.LocalFileName ) )
						{
							File.Delete( this.LocalFileName );
						}

						// Work-around for copy issue where maybe another SDIworkstation server is copying at the same time.
						File.Copy( tempFileName, this.LocalFileName, true );
						File.Delete( tempFileName );
						// Work-around end.

						FileInfo fi = new FileInfo( this.LocalFileName );
						fi.CreationTime = dtCreationTime;
						fi.LastWriteTime = dtLastWriteTime;
						fi.LastAccessTime = dtLastAccessTime;
					}
					catch (Exception exc)
					{
						GeTrace.WriteLineIf( GeTrace.TraceWarning, "Exception moving temporary file " + tempFileName + "to " + this.LocalFileName + " : " + exc );
						throw new GEException( CommonExceptionResources.FileWriteError, exc, new Object[] { this.LocalFileName } );
					}
				}

			}
		}
		#endregion

	}

	/// <summary>
	/// Asks for the file at FileName to be deleted. The body is the path as an LpString followed by
	/// the DeleteReadOnly flag.
	/// </summary>
	public class DeleteFileFullyQualifiedRqst : WorkstationSdiMessage
	{
		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.DeleteFileFullyQualified;
		#region Locals
		public string	m_RemoteFileName;
		public bool		m_DeleteReadOnly;
		
		#endregion

		public DeleteFileFullyQualifiedRqst() : base(MsgType)
		{}
		//Used in SDI Server
		public DeleteFileFullyQualifiedRqst(WorkstationSdiHeader wkstnHeader) : base(wkstnHeader)
		{
			Hdr.UserContext = wkstnHeader.Hdr.UserContext;
		}

		public string FileName
		{
			get { return( m_RemoteFileName ); }
			set { m_RemoteFileName = value; }
		}

		public bool DeleteReadOnly
		{
			get { return( m_DeleteReadOnly ); }
			set { m_DeleteReadOnly = value; }
		}

		#region ISdiMessage implementation
		public override void Write(IBinaryWriter writer, bool isRetry)
		{
			Hdr.MsgSize = WorkstationSdiHeader.SizeOf + sizeof(bool) + (uint)System.Text.Encoding.UTF8.GetByteCount( m_RemoteFileName ) + LpStrLen;
			WriteFullHeader(writer, isRetry);
			writer.WriteLpString( m_RemoteFileName );
			writer.Write( m_DeleteReadOnly );
		}
		public override void Read(IBinaryReader reader)
		{
			m_RemoteFileName = reader.ReadLpString();
			m_DeleteReadOnly = reader.ReadBoolean();
		}

		#endregion
	}

	/// <summary>
	/// Answer to a delete: a one-byte success flag and a length-prefixed UTF-8 message. For an
	/// empty Msg, MsgSize is header + 1 + 4.
	/// </summary>
	public class DeleteFileFullyQualifiedRply : WorkstationSdiMessage
	{
		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.DeleteFileFullyQualified;

		#region Locals
		private bool	m_Success;
		private string	m_Msg;

		#endregion

		public DeleteFileFullyQualifiedRply(WorkstationSdiHeader wkstnHeader) : base(wkstnHeader)
		{
			m_Success = false;
			m_Msg = "";
		}

		public DeleteFileFullyQualifiedRply(DeleteFileFullyQualifiedRqst rqst) : base(rqst)
		{
			m_Success = false;
			m_Msg = "";
		}
		public bool Success
		{
			get { return (m_Success); }
			set { m_Success = value; }
		}
		public string Msg
		{
			get { return (m_Msg); }
			set { m_Msg = value; }
		}

		#region ISdiMessage implementation
		public override void Write(IBinaryWriter writer, bool isRetry)
		{
			byte[] msg = System.Text.Encoding.UTF8.GetBytes( m_Msg );
			Hdr.MsgSize = WorkstationSdiHeader.SizeOf + sizeof(bool) + sizeof(int) + (uint)msg.Length;
			WriteFullHeader(writer, isRetry);
			writer.Write( m_Success );
			writer.Write( msg.Length );
			writer.Write( msg );
		}
		public override void Read(IBinaryReader reader)
		{
			m_Success = reader.ReadBoolean();
			int size = reader.ReadInt32();
			m_Msg = System.Text.Encoding.UTF8.GetString( reader.ReadByteArray( size ) );
		}
		#endregion
	}
}
