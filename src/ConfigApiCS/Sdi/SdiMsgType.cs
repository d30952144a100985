using System;

namespace QuataTro.Sdi
{
	/// <summary>
	/// SDI message type definition
	/// NOT version 1.0
	/// </summary>
	public enum SdiMsgType : int 
	{
		/// <summary>Message Type - Do not use </summary>
		NotAMessageDoNotUse = -1,
		/// <summary>Message Type Connect</summary>
		Connect=0,
		/// <summary>Message Type GetID</summary>
		GetId=1,
		/// <summary>Message Type GetVar</summary>
		GetVar=2,
		/// <summary>Message Type PutVar</summary>
		PutVar=3,
		/// <summary>Message Type GetIdle</summary>
		GetIdle=4,
		/// <summary>Message Type ForceVar</summary>
		ForceVar=5,
		/// <summary>Message Type RmForceVar</summary>
		RmForceVar=6,
		/// <summary>Message Type RmForceAllVars</summary>
		RmForceAllVars=7,
		/// <summary>Message Type ForcedVars</summary>
		ForcedVars=8,
		/// <summary>Message Type GetRev</summary>
		GetRev=9,
		/// <summary>Message Type Bye</summary>
		Bye=10,
		/// <summary>Message Type GetTmr</summary>
		GetTmr=11,
		/// <summary>Message Type ExecSystem</summary>
		ExecSystem=12,
		/// <summary>Message Type WriteFile</summary>
		WriteFile=13,
		/// <summary>Message Type GetMacAddr</summary>
		GetMacAddr=14,
		/// <summary>Message Type Reboot</summary>
		Reboot=15,			
		/// <summary>Message Type ErrorReply</summary>
		Error=16,			
		/// <summary>Message Type SetTotalizer</summary>
		SetTotalizer=17,
		/// <summary>Message Type GetTotalizer</summary>
		GetTotalizer=18,
		/// <summary>Message Type Ping</summary>
		Ping=20,			
		/// <summary>Message Type GetLog</summary>
		GetLog=21,
		/// <summary>Message Type GetNumVars</summary>
		GetNumVars=22,
		/// <summary>Message Type DownloadStart</summary>
		DownloadStart=24,	
		/// <summary>Message Type DownloadLoadCmplt</summary>
		DownloadLoadCmplt=25,
		/// <summary>Message Type OnlineLoadExec</summary>
		OnlineLoadExec=27,
		/// <summary>Message Type GetLoadLog</summary>
		GetLoadLog=28,
		/// <summary>Message Type GetAppRev</summary>
		GetAppRev=29,
		/// <summary>Message Type DiskSize</summary>
		DiskSize=34,		
		/// <summary>Message Type DeleteFile</summary>
		DeleteFile=36,		
		/// <summary>Message Type ReadFile</summary>
		ReadFile=37,		
		/// <summary>Message Type AdlForward</summary>
		AdlForward=38,		
		/// <summary>Message Type FlashProgramMode</summary>
		FlashProgramMode=41,
		/// <summary>Message Type FlashLoadExec</summary>
		FlashLoadExec=42,	
		/// <summary>Message Type SdiAuthenticate</summary>
		SdiAuthenticate=43,	
		/// <summary>Message Type GetIoModuleCRCs</summary>
		GetIoModuleCRCs=44,	
		/// <summary>Message Type GetPrevoteVar</summary>
		GetPrevoteVar=45,	
		/// <summary>Message Type GetUnidentifedModules</summary>
		GetUnidentifedModules=46,
		/// <summary>Message Type SetTime</summary>
		SetTime=47,
		/// <summary>Message Type GetProfilerConfig</summary>
		GetProfilerConfig=48,
		/// <summary>Message Type ProfilerReset</summary>
		ProfilerReset=49,
		/// <summary>Message Type GetConfigState</summary>
		GetConfigState=50,
		/// <summary>Message Type GetEgdDiags</summary>
		GetEgdDiags=51,
		/// <summary>Message Type GetEgdDiagsReset</summary>
		GetEgdDiagsReset=53,
		/// <summary>Message Type GetSilIOModuleLockState</summary>
		GetSilIOModuleLockState=54,
		/// <summary>Message Type GetControllerLockState</summary>
		GetControllerLockState=55,
		/// <summary>Message Type SilLock</summary>
		SilLock=56,
		/// <summary>Message Type SilUnlockStart</summary>
		SilUnlockStart=57,
		/// <summary>Message Type SilUnlockExec</summary>
		SilUnlockExec=58,
		/// <summary>Message Type SilBrandStart</summary>
		SilBrandStart=59,
		/// <summary>Message Type SilBrandExec</summary>
		SilBrandExec=60,
		/// <summary>Message Type SilBrandAbort</summary>
		SilBrandAbort=61,
		/// <summary>Message Type AddRedirectionRoute</summary>
		AddRedirectionRoute=62,
		/// <summary>Message Type DeleteRedirectionRoute </summary>
		DeleteRedirectionRoute=63,
		/// <summary>Message Type ExecuteInstallCommand  </summary>
		ExecuteInstallCommand =64,
		/// <summary>Message Type IsInstallCommandComplete  </summary>
		IsInstallCommandComplete=65,
		/// <summary>Message Type ParameterLoadExec</summary>
		ParameterLoadExec=66,
		/// <summary>Message Type GetParameterRev</summary>
		GetParameterRev=67,
		/// <summary>Message Type SetUserID  </summary>
		SetUserID=70,
		/// <summary>Message Type PutVarWithName  </summary>
		PutVarWithName=71,
		/// <summary>Message Type ForceVarWithName  </summary>
		ForceVarWithName=72,
		/// <summary>Message Type RemoveForcedVarWithName  </summary>
		RemoveForcedVarWithName=73,
		/// <summary>Message Type DownloadWebCmplt</summary>
		DownloadWebCmplt=75,
		/// <summary>Message Type GetDesignatedControllerHealth</summary>
		GetDesignatedControllerHealth=76,
		/// <summary>Message Type SetDesignatedController</summary>
		SetDesignatedController =77,
		/// <summary>Message Type GetIOModuleMasters</summary>
		GetIOModuleMasters =78,
		/// <summary>Message Type DualDownloadComplete</summary>
		DualDownloadComplete=79,
		/// <summary>Message Type GetSupportedMsgs</summary>
		GetSupportedMsgs=80,
		/// <summary>Message type GetAcfgConfig (get auto configuration state)</summary>
		GetAcfgConfig=84,
		/// <summary>Message type AcfgFileCleanUp (cleanup .acfg app and file)</summary>
		AcfgFileCleanUp=85,
		/// <summary>Message type AcfgLoadStart (auto configuration load start)</summary>
		AcfgLoadStart=86,
		/// <summary>Message type AcgfLoadCmpt (auto configuration load complete)</summary>
		AcgfLoadCmpt=87,
		/// <summary>Message type AcfgLoadExec (autoconfiguration load exec)</summary>
		AcfgLoadExec=88,
		/// Message type GetFlashInfo
		GetFlashInfo=91,
		// Message type OnlineIncrementalLoadExec
		OnlineIncrementalLoadExec=92,
		// Message type SetAcfgDiag
		SetAcfgDiag=93,
		// Message type DeviceBackupLoadExec
		DeviceBackupLoadExec=94,
		// Message type AcfgGetCleanupStatus
		AcfgGetCleanupStatus=95,
		// Message type Reboot2
		Reboot2=96,
		/// <summary>Message Type GetCbufList (CBUF)</summary>
		GetCbufList=501,
		/// <summary>Message Type GetCbufCfg (CBUF)</summary>
		GetCbufCfg=502,
		/// <summary>Message Type GetCbufStatus (CBUF)</summary>
		GetCbufStatus=503,
		/// <summary>Message Type LockCbuf (CBUF)</summary>
		LockCbuf=504,
		/// <summary>Message Type UnlockCbuf (CBUF)</summary>
		UnlockCbuf=505,
		/// <summary>Message Type UploadCbuf(CBUF)</summary>
		UploadCbuf=506,
		/// <summary>Message Type DdrLoadExec(DDR Block Update)</summary>
		DdrLoadExec=507,
		/// <summary>Message Type GetDdrRev(DDR Block Update)</summary>
		GetDdrRev=508,

		/// <summary>
		/// Every member has an explicit number because replies from the device carry these values
		/// back, as ErrorRply.RequestMessageType does. Renumbering a member would mislabel those
		/// replies. Gaps such as 19, 23, 26 and 30 to 33 are unassigned. The values fall in blocks:
		/// 0-96, 501-512, 1001-1012, 1501-1723 and 8000. NotAMessageDoNotUse (-1) is a sentinel:
		/// SdiErrorReplyException treats a reply that carries it as an unknown request. Many names
		/// repeat in QuataTro.Sdi.Classic.SdiMsgType, some with other numbers (SetTime is 47 here
		/// and 33 there). The namespace decides which numbering applies.
		/// </summary>
		GetSEDisagreeHistory=509,
		GetSEDisagreeActive=510,
		GetOutputDisagreeHistory=511,
		GetOutputDisagreeActive=512,
		/// <summary>Message Type Noop was  DamNoOp</summary>
		Noop=1001,
		/// <summary>Message Type DamListAdd (DAM)</summary>
		DamVarListAdd=1002, 
		/// <summary>Message Type DamListDelete (DAM)</summary>
		DamVarListDelete=1003,
		/// <summary>Message Type DamListData (DAM)</summary>
		DamVarListData=1004,
		/// <summary>Message Type DamIONetEGDListAdd (DAM)</summary>
		DamIONetEGDListAdd=1005,
		/// <summary>Message Type DamEGDListData (DAM)</summary>
		DamEGDListData=1006, 
		/// <summary>Message Type DamIONetEGDListDelete (DAM)</summary>
		DamIONetEGDListDelete=1007,
		/// <summary>Message Type DamEGDListAdd (DAM) </summary>
		DamEGDListAdd=1008,
		/// <summary>Message Type DamEGDListDelete (DAM) </summary>
		DamEGDListDelete=1009,
		/// <summary>Message Type DamProfilerListAdd (DAM) </summary>
		DamProfilerListAdd=1010,
		/// <summary>Message Type DamProfilerListDelete (DAM) </summary>
		DamProfilerListDelete=1011,
		/// <summary>Message Type DamProfilerListData (DAM) </summary>
		DamProfilerListData=1012,
		/// <summary>Message Type SDI_DIAG_NOTIFICATION </summary>
		AlarmAndEventNotification=1501,	
		/// <summary>Message Type EventMsg </summary>
		EventMsg=1527,
		/// <summary>Message Type SOEMsg </summary>
		SOEMsg=1528,		
		/// <summary>Message Type DiagnosticMsg </summary>
		DiagnosticMsg=1529,	
		/// <summary>Message Type ProcessAlarmMsg</summary>
		ProcessAlarmMsg=1625,
		/// <summary>Message Type HoldMsg </summary>
		HoldMsg=1626,	
		/// <summary>Message Type AnalogAlarmAndEventNotification </summary>
		AnalogAlarmAndEventNotification=1701,
		///<summary>Message Type AnalogAlarmMsgProcessAlarm </summary>
		AnalogAlarmMsgProcessAlarm = 1723,
		/// <summary>
		/// 8000 lies well above the 1501-1723 notification block, so codes added in between do not
		/// collide with it.
		/// </summary>
		WorkstationMessage = 8000,

	}
}
