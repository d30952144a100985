/*
 * Asks a workstation to apply an action to a feature, optionally narrowed by a sub-feature name.
 * After the header, Write sends the feature type, the sub-feature name and the action as
 * length-prefixed strings, in that order, with the enums sent by name. Read consumes them in the
 * same order.
 */
using System;
using QuataTro.Util;
using QuataTro.Automation;

namespace QuataTro.Sdi.Workstation
{

	public class FeatureControlSdiMessageRqst : WorkstationSdiMessage
	{
		public static WorkstationSdiMsgType MsgType = WorkstationSdiMsgType.FeatureControl;

		protected FeatureType m_FeatureType;
		protected string m_SubFeatureName;
		protected WorkstationStFeatureControlAction m_ActionType;

		public FeatureControlSdiMessageRqst()
		  : base(MsgType)
		{
		}

		public FeatureControlSdiMessageRqst(WorkstationSdiHeader wkstnHeader)
		  : base(wkstnHeader)
		{
			// Copies the user context from the received header into this message's own header.
			Hdr.UserContext = wkstnHeader.Hdr.UserContext;
		}

		public FeatureType FeatureType
		{
			get { return m_FeatureType; }
			set { m_FeatureType = value; }
		}

		public string SubFeatureName
		{
			get { return m_SubFeatureName; }
			set { m_SubFeatureName = value; }
		}

		public WorkstationStFeatureControlAction ActionType
		{
			get { return m_ActionType; }
			set { m_ActionType = value; }
		}

		public override void Write(IBinaryWriter writer, bool isRetry)
		{
			// The size is computed before WriteFullHeader so that the header carries it. Each
			// string adds its UTF-8 byte count plus the length prefix.
			Hdr.MsgSize = WorkstationSdiHeader.SizeOf;
			Hdr.MsgSize += (uint) (
				 System.Text.Encoding.UTF8.GetByteCount(m_FeatureType.ToString())  
				+ SdiMessage.LpStrLen );
			Hdr.MsgSize += (uint) ((SubFeatureName != null ? System.Text.Encoding.UTF8.GetByteCount(SubFeatureName) : 0) 
				+ SdiMessage.LpStrLen );
			Hdr.MsgSize += (uint) (
				 System.Text.Encoding.UTF8.GetByteCount(m_ActionType.ToString())
				+ SdiMessage.LpStrLen );
							
			WriteFullHeader(writer, isRetry);
			writer.WriteLpString( m_FeatureType.ToString() );
			// A null sub-feature name is written as an empty string, matching the zero bytes
			// counted for it above.
			writer.WriteLpString((SubFeatureName != null ? SubFeatureName : ""));
			writer.WriteLpString( m_ActionType.ToString() );
		}
		public override void Read(IBinaryReader reader)
		{
			string featureTypeName = reader.ReadLpString();
			try 
			{ 
				// Names are parsed case-insensitively. A null or unknown name throws, the
				// exception is swallowed, and the property keeps its current value.
				this.FeatureType = ((FeatureType) Enum.Parse(typeof(FeatureType), featureTypeName, true));
			} 
			catch { }

			this.SubFeatureName = reader.ReadLpString();

			string actionTypeName = reader.ReadLpString();
			try 
			{ 
				this.ActionType = ((WorkstationStFeatureControlAction) Enum.Parse(typeof(WorkstationStFeatureControlAction), actionTypeName, true ));
			} 
			catch { }

		}
	}
}
