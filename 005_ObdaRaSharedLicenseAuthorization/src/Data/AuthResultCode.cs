namespace ObdaRa.Shared.License.Authorization.Data
{
	/// <summary>
	/// OK must stay 0: AuthStatusHelpers maps every expiry status without an entry of its own to
	/// the default value, which has to mean success.
	/// </summary>
	internal enum AuthResultCode
	{
		OK = 0,
		Failed,
		NoLicense,
		Expired,
		CorruptedSysDate
	}
}
