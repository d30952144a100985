/*
 * Holds six revision values for an application: running, active flash and backup flash, each with
 * a major and a minor TimeType. They are exposed through read/write properties that implement
 * IApplicationRevision. The constructor fills every slot, so a fresh instance has no null field.
 * ToString renders all six as name=value pairs.
 */
using System.Text;
using QuataTro.Util;

namespace QuataTro.Sdi
{
	#region ApplicationRevision class

	/// <summary>
	/// Holds the running, active flash and backup flash application revisions.
	/// </summary>
	public class ApplicationRevision : QuataTro.Automation.IApplicationRevision
	{
		#region Protected Members

			/// <summary>
			/// Protected, so derived classes can assign these fields directly without going through
			/// the properties.
			/// </summary>
			protected QuataTro.Automation.TimeType m_RunningMajorRev;
			protected QuataTro.Automation.TimeType m_RunningMinorRev;
			protected QuataTro.Automation.TimeType m_ActiveFlashMajorRev;
			protected QuataTro.Automation.TimeType m_ActiveFlashMinorRev;
			protected QuataTro.Automation.TimeType m_BackupFlashMajorRev;
			protected QuataTro.Automation.TimeType m_BackupFlashMinorRev;

		#endregion

		#region ApplicationRevision()

		/// <summary>
		/// Each field gets its own TimeType built from a different number from 1 to 6, so no two
		/// properties start out sharing one object.
		/// </summary>
		public ApplicationRevision()
		{
			m_RunningMajorRev = new QuataTro.Automation.TimeType(1);
			m_RunningMinorRev = new QuataTro.Automation.TimeType(2);
			m_ActiveFlashMajorRev = new QuataTro.Automation.TimeType(3);
			m_ActiveFlashMinorRev = new QuataTro.Automation.TimeType(4);
			m_BackupFlashMajorRev = new QuataTro.Automation.TimeType(5);
			m_BackupFlashMinorRev = new QuataTro.Automation.TimeType(6);
		}

		#endregion

		#region ToString()

		/// <summary>
		/// Pairs are joined by single spaces, and a space also follows the last pair, so the result
		/// always ends with a trailing space.
		/// </summary>
		public override string ToString()
		{
			StringBuilder outValue = new StringBuilder();

			// The (string) cast relies on a conversion that TimeType defines to string; its text
			// is what appears after each '='.
			outValue.Append("RunningMajorRev=" + (string)RunningMajorRev);
			outValue.Append(" ");
			outValue.Append("RunningMinorRev=" + (string)RunningMinorRev);
			outValue.Append(" ");
			outValue.Append("ActiveFlashMajorRev=" + (string)ActiveFlashMajorRev);
			outValue.Append(" ");
			outValue.Append("ActiveFlashMinorRev=" + (string)ActiveFlashMinorRev);
			outValue.Append(" ");
			outValue.Append("BackupFlashMajorRev=" + (string)BackupFlashMajorRev);
			outValue.Append(" ");
			outValue.Append("BackupFlashMinorRev=" + (string)BackupFlashMinorRev);
			outValue.Append(" ");

			return outValue.ToString();
		}

		#endregion

		#region RunningMajorRev

		/// <summary>
		/// Setters store the value as given with no check, so a null assigned here reaches the cast
		/// in ToString.
		/// </summary>
		public QuataTro.Automation.TimeType RunningMajorRev
		{
			get {return m_RunningMajorRev;}
			set {m_RunningMajorRev = value;}
		}

		#endregion

		#region RunningMinorRev

		public QuataTro.Automation.TimeType RunningMinorRev
		{
			get {return m_RunningMinorRev;}
			set {m_RunningMinorRev = value;}
		}

		#endregion

		#region ActiveFlashMajorRev

		public QuataTro.Automation.TimeType ActiveFlashMajorRev
		{
			get {return m_ActiveFlashMajorRev;}
			set {m_ActiveFlashMajorRev = value;}
		}

		#endregion

		#region ActiveFlashMinorRev

		public QuataTro.Automation.TimeType ActiveFlashMinorRev
		{
			get {return m_ActiveFlashMinorRev;}
			set {m_ActiveFlashMinorRev = value;}
		}

		#endregion

		#region BackupFlashMajorRev

		public QuataTro.Automation.TimeType BackupFlashMajorRev
		{
			get {return m_BackupFlashMajorRev;}
			set {m_BackupFlashMajorRev = value;}
		}

		#endregion

		#region BackupFlashMinorRev

		public QuataTro.Automation.TimeType BackupFlashMinorRev
		{
			get {return m_BackupFlashMinorRev;}
			set {m_BackupFlashMinorRev = value;}
		}

		#endregion


	}

	#endregion // ApplicationRevision class

}
