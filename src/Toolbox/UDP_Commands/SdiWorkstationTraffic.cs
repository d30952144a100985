using QuataTro.Automation;

namespace QuataTro.Sdi.Workstation
{
	/// <summary>
	/// The other members take implicit values 1 through 4. Inserting a member before the last one
	/// shifts every value after it.
	/// </summary>
	public enum WorkstationLogTypes
	{
		/// <summary>
		/// A zero-initialized field or default(WorkstationLogTypes) reads as NoLog.
		/// </summary>
		NoLog = 0,                //MUST BE 0
		AlarmUserLog,
		AlarmDebugLog,
		WorkstationServer,
		AlarmDebugLogBackup,
	}

	public interface ITagListBindings
	{
		int NumVars { get; }
		TagListVarBinding GetVarBinding(int idx);
		TagListVarBinding[] TagListVarBindings { get; }
	}
	public interface ITagListValues
	{
		QuataTro.Automation.TimeSpec TimeStamp { get; set; }
		TagListVar GetNextVar(QuataTro.Automation.DataType dataType, int arrayLength, TagListVar previousVar, int indexIntoArray);
		TagListVar GetVar(QuataTro.Automation.DataType dataType, int arrayLength, int msgOffset);
		bool UseListTimeStamp { get; }
		bool UseChgDetect { get; }
		byte[] ChgDetectMask { get; }
	}
	/// <summary>
	/// Every member has an explicit number, so reordering members keeps their values. The numbers
	/// 101, 109, 113 and 114 belong to no member.
	/// </summary>
	public enum WorkstationSdiMsgType
	{
		/// <summary>
		/// default(WorkstationSdiMsgType) is GetComputerInfo (0), not this -1 member. An unset
		/// field therefore reads as a real request type.
		/// </summary>
		NotAMessageDoNotUse = -1,
		GetComputerInfo = 0,              /* No params expected currently */
		GetCareAboutDeviceList = 1,       /* No params */
		GetXMLMasterSymbolTable = 2,      /* No params */
		GetXMLAlarmConfigPCode = 3,       /* No attributes */
		GetXMLWorkstationDeviceConfigPCode = 4,  /* No attributes */
		GetHistoricalAlarmData = 5,		/* One attribute char* lastDate expected */
		GetFeaturesStatus = 6,
		TagVarsRead = 7, // One attribute the list of symbol names in a single string separated by /
		TagVarsWrite = 8, // One attribute the list of symbol names in a single string separated by / and an array of DATA_and_TIME structures
		FeatureControl = 9,
		GetLocalTimeDifference = 10,
		GetCollectionPaths = 11,

		GetHistoricalVariables = 12,
		GetArchivedData = 13,
		GetArchivedValue = 14,
		GetDesignatedTalker = 15,
		GetHistorianDataSources = 16,
		GetHistorianVariableInfo = 17,
		GetHistorianArchivedData = 18,

		StartCollectRawPackets = 19,
		StopAndGetRawPacketsCollection = 20,
		NumberOfRawPackets = 21,
		GetWorkstationLogs = 22,
		GetWorkstationSTVersion = 23,
		GetFeaturesAdditionalErrorsStatusRqst = 24,
		SendIntercomSdi = 25,
		WriteFileFullyQualified = 26,
		ReadFileFullyQualified = 27,
		GetSingleFileStatus = 28,
		SetSingleFileStatus = 29,
		DeleteFileFullyQualified = 30,
		BrowseDirectory = 31,
		CreateDirectory = 32,
		AuthenticateUser = 33,
	
		TagListAdd = 100,
		TagListDelete = 102,
		TagListRead = 103,
		TagListData = 104,
		TagChgDetectListAdd = 105,
		TagChgDetectListData = 106,
		TagVarsForce = 107, // This is different than the Classic Sdi command -  there is no subfunc for clear/remove the value is 0.  I don't want to have a conflict.
		TagVarsRemoveForce = 108,

		//Component Status List Messages start in the 110s
		ComponentStatusListAdd = 110,
		ComponentStatusListData = 111,
		ComponentStatusListDelete = 112,
		VariablesConfiguredRqst = 115,
		GetVariablesRqst = 116,
	};
}
