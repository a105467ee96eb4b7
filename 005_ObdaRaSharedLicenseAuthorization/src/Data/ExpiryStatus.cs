namespace ObdaRa.Shared.License.Authorization.Data
{
	/// <summary>
	/// None (0) means the licence has no end date. Init is a trial that has not been started yet,
	/// Proceed a running period, Expiring a period close to its end. None must stay 0, see
	/// AuthResultCode.
	/// </summary>
	internal enum ExpiryStatus
	{
		None = 0,
		Init,
		Proceed,
		Expiring,
		Expired,
		CorruptedSysDate
	}
}
