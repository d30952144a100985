/*
 * Defines the reply that carries tag variable values and the helpers that lay those values out in
 * one shared byte buffer. AddVar records a TagListVarBinding for each variable and advances a
 * running offset by that variable's slot size. AllocateDataBuffer then sizes the buffer to the
 * total, so every AddVar call must come first. TagListVar is a cursor over the buffer that
 * GetNextVar moves slot by slot. On the wire the reply carries the binding descriptions, a
 * timestamp and the raw buffer.
 */
using System;
using System.Collections;
using QuataTro.Util;
using QuataTro.Automation;

namespace QuataTro.Sdi.Workstation
{
	/// <summary>
	/// Describes one variable slot in a reply's buffer: its data type, array length, flags and
	/// start offset. The offset stays -1 until AddVar assigns it.
	/// </summary>
	public class TagListVarBinding
	{
		private int m_Offset;
		private DataType m_DataType;
		private int m_ArrayLength;
		private uint m_Flags;
		private int m_TotalByteLength;

		/// <summary>
		/// Flag bits sent as a uint32 on the wire. Writable is the only bit defined.
		/// </summary>
		public enum BindingFlags : uint {
			None = 0,
			Writable = 1 << 0,
		};
		
		/// <summary>
		/// Defaults to an undefined type with zero array length and no flags.
		/// </summary>
		public TagListVarBinding()
			:
			this( DataType.UNDEFINED, 0, BindingFlags.None )
		{
		}

		public TagListVarBinding( DataType dType, int arrayLength, BindingFlags flags )
		{
			m_Offset = -1;
			m_DataType = dType;
			m_ArrayLength = arrayLength;
			m_Flags = (uint) flags;
		}

		public int Offset
		{
			get
			{
				return m_Offset;
			}
			set
			{
				m_Offset = value;
			}
		}

		public int TotalByteLength
		{
			get
			{
				return m_TotalByteLength;
			}
			set
			{
				m_TotalByteLength = value;
			}
		}

		public DataType DataType
		{
			get
			{
				return m_DataType;
			}
			set
			{
				m_DataType = value;
			}
		}

		public int ArrayLength
		{
			get
			{
				return m_ArrayLength;
			}
			set
			{
				m_ArrayLength = value;
			}
		}

		public BindingFlags Flags
		{
			get
			{
				return (BindingFlags) m_Flags;
			}
			set
			{
				m_Flags = (uint) value;
			}
		}

	}



	/// <summary>
	/// A view of one variable slot inside a byte buffer, starting at m_Offset. The slot holds a
	/// timestamp of TimeSpec.NumBytes, which is left out when the list timestamp is used, then
	/// NumQualityBytes of quality, then the value bytes. When the buffer is null or the offset is
	/// negative, TimeStamp, Quality and ValueBytes return defaults and their setters do nothing.
	/// </summary>
	public class TagListVar
	{
		public static int NumQualityBytes = 2;
		private byte[] m_Data;
		/// <summary>
		/// Caches the value offset. A value of -1 means it must be recomputed, and every change of
		/// offset or layout resets it to -1.
		/// </summary>
		private int m_OffsetCalc = -1;
		internal int m_Offset;
		private DataType m_DataType;
		private int m_ArrayLength;
		/// <summary>
		/// Starts true so that a new variable counts as changed before anything has been stored.
		/// </summary>
		protected bool m_HasChanged = true;
		private object m_LastLiveValue;
		protected bool m_UseListTimeStamp;
		protected bool m_UseChgDetect;
		/// <summary>
		/// A copy of the last value bytes stored while change detection is on. The next SetValue
		/// compares against it.
		/// </summary>
		protected byte[] m_LastSentData;
		public bool ValidNewValue;
		internal int IndexInVarList = -1;
		private int m_IndexIntoArray;
		
		public TagListVar( DataType dataType, int arrayLength, bool useListTimeStamp, bool useChgDetect, int indexIntoArray ) :
			this( dataType, arrayLength, null, useListTimeStamp, useChgDetect, indexIntoArray )
		{
		}

		/// <summary>
		/// Allocates a private buffer just large enough for one slot at offset 0, then stores the
		/// initial value. ValidNewValue records whether that succeeded, and it is false for null.
		/// </summary>
		public TagListVar( DataType dataType, int arrayLength, object newValue, bool useListTimeStamp, bool useChgDetect, int indexIntoArray ) :
			this(dataType, arrayLength, 
				new byte[TotalMsgBytes(dataType, arrayLength, useListTimeStamp)], 
				0, useListTimeStamp, useChgDetect, indexIntoArray)
		{
			ValidNewValue = SetValue( newValue );
		}

		/// <summary>
		/// Wraps the given array itself, so writes through this view land in the caller's buffer.
		/// </summary>
		internal TagListVar( DataType dt, int arrayLength, byte[] msgData, int offset, bool useListTimeStamp, bool useChgDetect, int indexIntoArray )
		{
			m_DataType = dt;
			m_ArrayLength = arrayLength;
			m_Data = msgData;
			m_Offset = offset;
			m_UseListTimeStamp = useListTimeStamp;
			m_UseChgDetect = useChgDetect;
			m_IndexIntoArray = indexIntoArray;
		}

		public int IndexIntoArray
		{
			set
			{
				m_IndexIntoArray = value;
			}
			get
			{
				return m_IndexIntoArray;
			}
		}


		/// <summary>
		/// Resets the view to the first slot of a new buffer and clears the cached value offset.
		/// </summary>
		public void PointToFirstVar( DataType dataType, int arrayLength, byte[] msgData )
		{
			m_Offset = 0;
			m_DataType = dataType;
			m_ArrayLength = arrayLength;
			m_Data = msgData;
			m_OffsetCalc = -1;
		}
		internal void PointToNextVar( DataType dataType, int arrayLength )
		{
			// The step uses the current type and length, so it must happen before they are
			// replaced. For example, with the list timestamp on, a type whose SizeOf is 4 occupies
			// 2 + 4 = 6 bytes, so the next slot starts 6 bytes later.
			m_Offset = m_Offset + this.TotalNumBytes;
			m_DataType = dataType;
			m_ArrayLength = arrayLength;
			m_OffsetCalc = -1;
		}
		public int Offset
		{
			set
			{
				m_Offset = value;
				m_OffsetCalc = -1;
			}
			get
			{
				return m_Offset;
			}
		}

		public int OffsetOfTimeStamp
		{
			get
			{
				// The timestamp sits at the slot start. When the list timestamp is used, this is
				// also where the quality word begins.
				return m_Offset;
			}
		}
		public int OffsetOfQuality
		{
			get
			{
				if( m_Offset < 0 )
				{
					return m_Offset;
				}
				// Skips the per-variable timestamp unless the list-wide timestamp replaces it.
				return m_Offset 
					+ ( m_UseListTimeStamp ? 0 : TimeSpec.NumBytes );
			}
		}
		public int OffsetOfValue
		{
			get
			{
				if( m_Offset < 0 )
				{
					return m_Offset;
				}
				if( m_OffsetCalc != -1 )
				{
					return m_OffsetCalc;
				}
				// The value follows the quality word. For example, at offset 10 with the list
				// timestamp on, the value starts at 10 + 0 + 2 = 12.
				m_OffsetCalc =
					this.OffsetOfQuality
					+ NumQualityBytes;
				return m_OffsetCalc;
			}
		}

		public TimeSpec TimeStamp
		{
			get
			{
				// Returns a zero timestamp when there is no buffer, no valid offset, or when the
				// list timestamp is in use, since slots then hold no timestamp.
				TimeSpec ts = new QuataTro.Automation.TimeSpec( 0, 0 );
				if( m_Data == null || m_Offset < 0 )
				{
					return ts;
				}
				if ( !m_UseListTimeStamp )
				{
					ts.CopyFrom( m_Data, this.OffsetOfTimeStamp );
				}
				return ts;
			}
			set
			{
				// Ignored under the list timestamp, because the slot has no timestamp field to
				// write.
				if ( m_UseListTimeStamp )
				{
					return;
				}
				if( m_Data == null || m_Offset < 0 )
				{
					return;
				}
				int offsetOfTimeStamp = this.OffsetOfTimeStamp;
				if( offsetOfTimeStamp > m_Data.Length - 1 )
				{
					return;
				}
				value.CopyTo( m_Data, this.OffsetOfTimeStamp );
			}
		}

		/// <summary>
		/// Read and written as a 16-bit value in machine byte order through BitConverter.
		/// </summary>
		private ushort QualityWord
		{
			get
			{
				if( m_Data == null || m_Offset < 0 )
				{
					return 0;
				}
				return BitConverter.ToUInt16( m_Data, this.OffsetOfQuality );
			}
			set
			{
				if( m_Data == null || m_Offset < 0 )
				{
					return;
				}
				int offsetOfQuality = this.OffsetOfQuality;

				// Writes nothing if the two quality bytes would not fit in the buffer.
				if( offsetOfQuality > m_Data.Length - TagListVar.NumQualityBytes )
				{
					return;
				}
				
				Buffer.BlockCopy( BitConverter.GetBytes(value), 0, m_Data, offsetOfQuality, TagListVar.NumQualityBytes );
			}
		}

		public LiveQualityFlag Quality
		{
			get
			{
				return (LiveQualityFlag) QualityWord;
			}
			set
			{
				// Marks the variable changed only when the quality actually differs, so writing
				// the same quality again leaves HasChanged as it is.
				if( this.QualityWord != (UInt16) value )
				{
					m_HasChanged = true;
					this.QualityWord = (UInt16) value;
				}
			}
		}
		public DataType DataType
		{
			get
			{
				return m_DataType;
			}
			set
			{
				m_DataType = value;
			}
		}
		public int ArrayLength
		{
			get
			{
				return m_ArrayLength;
			}
			set
			{
				m_ArrayLength = value;
			}
		}

		/// <summary>
		/// Strings take one byte per unit of arrayLength; other types take the element size times
		/// the length. Lengths of 1 or less count as one element, so a 4-byte type gives 4 bytes
		/// for arrayLength 0 and 12 bytes for arrayLength 3. An undefined type takes no bytes.
		/// </summary>
		public static int ValueMsgBytes( DataType dType, int arrayLength )
		{
			if( dType == DataType.UNDEFINED )
			{
				return 0;
			}
			if( arrayLength <= 1 )
			{
				arrayLength = 1;
			}
			if( dType == DataType.STRING )
			{
				return arrayLength;
			}
			return dType.SizeOf() * arrayLength;
		}
		/// <summary>
		/// The full slot size is timestamp, quality and value, or quality and value alone under the
		/// list timestamp. For example, a 4-byte value with the list timestamp on needs 2 + 4 = 6
		/// bytes.
		/// </summary>
		public static int TotalMsgBytes( DataType dType, int arrayLength, bool useListTimeStamp )
		{
			if( !useListTimeStamp )
			{
				return 
					TimeSpec.NumBytes
					+ NumQualityBytes
					+ TagListVar.ValueMsgBytes( dType, arrayLength );
			}
			else
			{	
				// Use only the list time stamp, no time stamp for each variable
				// add offsets for other portions of variable list only

				return 
					NumQualityBytes
					+ TagListVar.ValueMsgBytes( dType, arrayLength );
			}
		}

		/// <summary>
		/// For strings this returns ArrayLength as it stands. An ArrayLength of 0 or less therefore
		/// gives no value bytes here, whereas ValueMsgBytes reserves one.
		/// </summary>
		public int ValueNumBytes
		{
			get
			{
				if( DataType == DataType.UNDEFINED )
				{
					return 0;
				}
				else if( DataType == DataType.STRING )
				{
					return this.ArrayLength;
				}
				else
				{
					return TagListVar.ValueMsgBytes( DataType, ArrayLength );					
				}
			}
		}
		public int TotalNumBytes
		{
			get
			{
				return TagListVar.TotalMsgBytes( DataType, ArrayLength, m_UseListTimeStamp );
			}
		}
		/// <summary>
		/// Exposes the underlying array itself, which may be the owning reply's buffer.
		/// </summary>
		public byte[] RawMsgData
		{
			get
			{
				return m_Data;
			}
		}
		public byte[] ValueBytes
		{
			get
			{
				// Returns a fresh copy of the value bytes. It returns null when there is no
				// buffer, no valid offset or no value size.
				int bytesLen = this.ValueNumBytes;
				if( m_Data != null && m_Offset >=0 && bytesLen > 0)
				{
					byte[] bytes = new byte[bytesLen];
					Buffer.BlockCopy( m_Data, this.OffsetOfValue, bytes, 0, bytes.Length );
					return bytes;
				}
				return null;
			}
			set
			{
				int bytesLen = this.ValueNumBytes;
				if( m_Data != null && m_Offset >=0 && bytesLen > 0 && ( m_Offset + bytesLen <= m_Data.Length ) )
				{
					Buffer.BlockCopy( value, 0, m_Data, this.OffsetOfValue, this.ValueNumBytes );
				}
			}
		}
		/// <summary>
		/// Decodes the value through ObjectCopier, passing the previous result by reference. A
		/// placeholder object is created first so that this reference is never null.
		/// </summary>
		public object GetValue()
		{
			if( m_LastLiveValue == null )
			{
				m_LastLiveValue = new object();
			}
			m_LastLiveValue = ObjectCopier.GetVarValue( m_Data, this.ValueNumBytes, this.OffsetOfValue, DataType, 
				ArrayLength, 0, ref m_LastLiveValue );
			return m_LastLiveValue;
		}
		/// <summary>
		/// Converts val to bytes, taking byte arrays as they are, and stores them at the value
		/// offset. A null val, or a non-string conversion that yields null, fails and sets
		/// ValidNewValue false. A string conversion that yields null stores a single zero byte.
		/// </summary>
		public bool SetValue( object val )
		{
			if( val == null )
			{
				this.ValidNewValue = false;
				return false;
			}
			byte[] bytes;
			if (val.GetType() == typeof(System.Byte[]))
			{
				bytes = (byte[]) val;
			}
			else
			{
				bytes = QuataTro.LiveData.LiveDataUtil.ValueToByteArray(val, DataType, ArrayLength);
			}
			if( bytes == null && DataType == DataType.STRING )
			{
				bytes = new byte[1];
			}
			if( bytes == null )
			{
				this.ValidNewValue = false;
				return false;
			}
			// With change detection on, bytes are compared with the stored copy only while
			// HasChanged is false. A missing copy, a length difference or any differing byte sets
			// HasChanged. Identical bytes skip both copies, leaving the buffer and the copy
			// untouched.
			if( this.m_UseChgDetect )
			{
				bool bytesEquals = false;
				bool lastSentDataValid = false;
				if( !m_HasChanged )
				{
					if( m_LastSentData == null )
					{
						m_HasChanged = true;
					}
					else if( m_LastSentData.Length != bytes.Length )
					{
						m_HasChanged = true;
					}
					else
					{
						lastSentDataValid = true;
						{
							int i;
							for( i = 0; i < m_LastSentData.Length; i++ )
							{
								if( m_LastSentData[i] != bytes[i] )
								{
									m_HasChanged= true;
									break;
								}
							}
							bytesEquals = ( i == m_LastSentData.Length );
						}
					}
				}
				else if( m_LastSentData != null
					&& ( m_LastSentData.Length == bytes.Length ) )
				{
					lastSentDataValid = true;
				}

				if( bytesEquals )
				{
					// value hasn't changed; don't bother storing it
				}
				else
				{
					// The stored copy is reused when its length matches the new bytes; otherwise
					// it is reallocated.
					if( !lastSentDataValid )
					{
						m_LastSentData = new byte[bytes.Length];
					}
					bytes.CopyTo( m_LastSentData, 0 );
					Buffer.BlockCopy( bytes, 0, m_Data, this.OffsetOfValue, bytes.Length );
				}
			}
			else // no chg detect
			{
				int offset_Value = this.OffsetOfValue;
				// Without change detection, a buffer too small for the value is replaced by a new
				// array that ends exactly at the value. ArrayLength is set to the byte count, and
				// earlier buffer contents are not carried over.
				if( m_Data.Length < offset_Value + bytes.Length )
				{
					m_Data = new byte[offset_Value + bytes.Length];
					m_ArrayLength = bytes.Length;
				}
				Buffer.BlockCopy( bytes, 0, m_Data, offset_Value, bytes.Length );
			}
			this.ValidNewValue = true;
			return true;
		}
		public bool HasChanged 
		{
			get
			{
				return m_HasChanged;
			}
			// Setting this false makes the next SetValue with change detection compare the new
			// bytes against the stored copy.
			set
			{
				m_HasChanged = value;
			}
		}
	}

	/// <summary>
	/// Summary description for TagVarsReadRply.
	/// </summary>
	public class TagVarsReadRply : WorkstationSdiMessage, ITagListBindings, ITagListValues
	{
		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.TagVarsRead;

		/// <summary>
		/// Slots start at offset 0 of the data buffer.
		/// </summary>
		public static readonly int StartingVarOffset = 0;
		protected ArrayList m_VarBindings;
		protected TimeSpec m_TimeStamp;
		protected byte[] m_Data;
		/// <summary>
		/// The running end of the layout. AddVar advances it and AllocateDataBuffer sizes the
		/// buffer from it.
		/// </summary>
		private int m_NextVarOffset;

		protected bool m_UseListTimeStamp;

		public TagVarsReadRply( WorkstationSdiHeader wkstnHeader ) : base( wkstnHeader )
		{
			this.Init();
		}

		public TagVarsReadRply( TagVarsReadRqst rqst ) : base ( rqst )
		{
			this.Init();
		}

		private void Init()
		{
			m_TimeStamp = new QuataTro.Automation.TimeSpec( 0, 0 );
			m_VarBindings = new ArrayList();
			m_NextVarOffset = StartingVarOffset;
		}

		/// <summary>
		/// Gives the binding the current end offset and advances it by the slot size, so bindings
		/// are laid out back to back in call order. For example, slots of 6 and 10 bytes get
		/// offsets 0 and 6, and the layout ends at 16.
		/// </summary>
		public TagListVarBinding AddVar( DataType dataType, int arrayLength, bool writable )
		{
			TagListVarBinding binding = new TagListVarBinding( dataType, arrayLength,
				writable ? TagListVarBinding.BindingFlags.Writable : TagListVarBinding.BindingFlags.None );
			binding.Offset = this.m_NextVarOffset;
			int totalMsgBytes = TagListVar.TotalMsgBytes( dataType, arrayLength, this.m_UseListTimeStamp );
			this.m_NextVarOffset += totalMsgBytes;
			this.m_VarBindings.Add( binding );
			return binding;
		}

		public void AllocateDataBuffer()
		{
			// Must follow all AddVar calls. The new zero-filled buffer replaces any earlier one.
			m_Data = new byte[m_NextVarOffset];
		}
		public TagListVarBinding GetVarBinding( int idx )
		{
			// Returns null rather than throwing for a missing list or an index out of range.
			if( this.m_VarBindings == null || idx < 0 || idx >= this.m_VarBindings.Count )
			{
				return null;
			}
			return (TagListVarBinding) this.m_VarBindings[idx];
		}
		public int NumVars 
		{
			get
			{
				return m_VarBindings.Count;
			}
		}

		public TagListVarBinding[] TagListVarBindings 
		{
			get
			{
				// Returns a new array on each call.
				return (TagListVarBinding[])m_VarBindings.ToArray(typeof(TagListVarBinding));
			}
		}

		public TimeSpec TimeStamp
		{
			get
			{
				return m_TimeStamp;
			}
			set
			{
				m_TimeStamp = value;
			}
		}

		/// <summary>
		/// With no previous var, creates a view at offset 0 of the reply's buffer. Otherwise it
		/// moves the given view past its current slot, retypes it and returns the same instance.
		/// The types passed must follow the bindings in order for the offsets to line up. Change
		/// detection is off for these views.
		/// </summary>
		public TagListVar GetNextVar( DataType dataType, int arrayLength, TagListVar previousVar, int indexIntoArray )
		{
			if( null == previousVar )
			{
				previousVar = new TagListVar( dataType, arrayLength, m_Data, StartingVarOffset, this.m_UseListTimeStamp, false, indexIntoArray );
			}
			else
			{
				//always returns itself
				previousVar.PointToNextVar( dataType, arrayLength );
			}
			return previousVar;
		}

		public TagListVar GetVar( DataType dataType, int arrayLength, int msgOffset )
		{
			// Creates a separate view at an explicit offset, such as a binding's Offset, with
			// indexIntoArray set to -1.
			return new TagListVar( dataType, arrayLength, m_Data, msgOffset, this.m_UseListTimeStamp, false, -1 );
		}

		public bool UseListTimeStamp
		{
			get
			{
				return m_UseListTimeStamp;
			}
		}

		public bool UseChgDetect
		{
			get
			{
				return false;
			}
		}

		public byte[] ChgDetectMask
		{
			get
			{
				return null;
			}
		}
		public byte[] Data
		{
			get
			{
				return m_Data;
			}
			set
			{
				m_Data = value;
			}
		}

		public override void Write( IBinaryWriter writer, bool isRetry )
		{
			// Each binding is sent as three 32-bit values: type, array length and flags.
			int msgBytesPerVar = 12; // sizeof( UInt32 data_type ) + sizeof( Int32 array_length ) + sizeof( UInt32 binding_flags);

			int numVars = m_VarBindings.Count;

			uint dataByteCount = 0;
			if( m_Data != null )
			{
				dataByteCount = (uint) m_Data.LongLength;
			}

			// For example, two variables and a 16-byte buffer give a size of header + 8 + 24 +
			// TimeSpec.NumBytes + 4 + 16.
			this.Hdr.MsgSize = (uint)( 
				WorkstationSdiHeader.SizeOf + 8	// header, flags and count
				+ numVars * msgBytesPerVar
				+ TimeSpec.NumBytes 
				+ 4						// data byte count
				+ dataByteCount);
			
			this.WriteFullHeader( writer, isRetry );
			UInt32 flags = 0;
			writer.Write( flags );
			writer.Write( m_VarBindings.Count );
			foreach ( TagListVarBinding var in m_VarBindings )
			{
				// The type is sent as its TypeEnum value, and Read casts the int32 straight back
				// to DataType.
				writer.Write( (UInt32) var.DataType.TypeEnum );
				writer.Write( var.ArrayLength );
				writer.Write( (UInt32)var.Flags );
			}
			
			// The timestamp is written as seconds then nanoseconds, the order Read expects.
			writer.Write( this.TimeStamp.Seconds );
			writer.Write( this.TimeStamp.Nanoseconds );
			writer.Write( dataByteCount );
			if (m_Data != null)
			{
				writer.Write(m_Data);
			}
		}	
		
		public override void Read( IBinaryReader reader )
		{
			// Bindings and the running offset are reset so that AddVar rebuilds the slot offsets
			// from 0 in the order received.
			m_VarBindings.Clear();

			this.m_NextVarOffset = 0;
			// The flags are read only to advance past them.
			uint flags = reader.ReadUInt32();
			int numVars = reader.ReadInt32();
			for( int i = 0; i < numVars; i++ )
			{
				DataType dataType = (DataType) reader.ReadInt32();
				int arrayLength = reader.ReadInt32();
				TagListVarBinding.BindingFlags bf = (TagListVarBinding.BindingFlags) reader.ReadUInt32();
				this.AddVar( dataType, arrayLength, ( bf & TagListVarBinding.BindingFlags.Writable ) != 0 );
			}

			m_TimeStamp.Seconds = reader.ReadUInt32();
			m_TimeStamp.Nanoseconds = reader.ReadInt32();
			uint remainingDataBytes  = reader.ReadUInt32();
			// The buffer is taken exactly as sent, not allocated from the rebuilt layout.
			m_Data = reader.ReadByteArray((int)remainingDataBytes);
		}
	}
}
