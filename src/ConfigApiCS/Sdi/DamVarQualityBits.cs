namespace QuataTro.Sdi
{
	/// <summary>
	/// Quality bit definitions for DAM variables
	/// </summary>
	public enum DamVarQualityBits : int
	{
		/// <summary>var is forced</summary>
		Forced = 0, 
		/// <summary>var health</summary>
		Health = 1, 
		/// <summary>var alarm state</summary>
		AlarmState = 2, 
		/// <summary>var alarm acknowledged state</summary>
		AlarmAckState = 3,
		/// <summary>var alarm initialized</summary>
		Initialized = 4, 
		/// <summary>var alarm enabled</summary>
		AlarmEnabled = 5, 
		/// <summary>var event reporting enabled</summary>
		EventEnabled = 6, 
		/// <summary>var hold enabled</summary>
		HoldEnabled = 7, 
		/// <summary>var voting disabled</summary>
		VotingDisabled = 8, 
		/// <summary>(bool) is this a non-volatile var</summary>
		NvRam = 9
	};

}
