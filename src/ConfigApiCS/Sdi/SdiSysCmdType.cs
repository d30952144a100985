namespace QuataTro.Sdi.Classic
{
	/// <summary>
	/// SDI system command definition 
	/// </summary>
	public enum SysCmdType : ushort 
	{
		/// <summary>
		/// Only UNDEFINED has an explicit value. Every later member takes the previous value plus
		/// one, so its position is its code: GET_ID is 1, GET_FORCED_VARS is 29 and GET_SIGNAL_DATA
		/// is 57. Add new commands only at the end.
		/// </summary>
		UNDEFINED=0, 
		GET_ID,						// offical point names & disk images 
		LOAD_CFG, 
		LOAD,        
		EXPANDC, 
		GET_VAR,         // single value 
		GET_VAR_INFO,    // single value; exact point names 
		PUT_VAR, 
		GET_IDLE, 
		GO, 
		STOP, 
		FORCE_VAR, 
		RMFORCE_VAR, 
		RMFORCE_ALL_VAR, 
		GET_OBJ,                // get object code\state 
		DIS_SIM, 
		ENA_SIM, 
		SIM_INPUT, 
		SIM_OUTPUT, 
		FORCE_INPUT, 
		FORCE_OUTPUT, 
		RMSIM_PT, 
		RMFORCE_PT, 
		RMFORCE_ALL_PTS, 
		GENIUS, 
		PUT_OBJ,                // alter object code\state 
		LOAD_ONLINE, 
		EXPANDO, 
		GET_FORCED_PTS,         // unidentified physical I/O points forced 
		GET_FORCED_VARS,

		GET_CBUF_LIST,
		GET_CBUF_CFG,
		GET_CBUF_STATUS,
		LOCK_CBUF,
		UNLOCK_CBUF,
		UPLOAD_CBUF,
		CFG_GENIHSC,

		EXPANDO_NO_RE_INIT,
		SET_TIME,
		DEL_GETOBJ_CONTXT,
		GET_REV,
		GET_TMR,
		EXEC_SYS,
		PUT_EGD,
		EXEC_FRAME,
		ENT_SINGL,
		EXIT_SINGL,
		SIMMON_STATUS,
		GET_MAC_ADDR,
		SET_TOTALIZER,
		PUT_EGD_RMW,
		GET_TOTALIZERS,

		EXPANDO_FLASH,
		GET_PCODE_REV,
		GET_CBUF_FILE,
		EXPAND_DCB,
		CLEANUP_DDR_CONTEXT,
		GET_SIGNAL_DATA

	}
}
