using System;
using ObdaRa.Shared.License.Authorization.Data;

namespace ObdaRa.Shared.License.Authorization.Contract
{
	/// <summary>
	/// Keeps the times that decide trial and end-date expiry: when the product was first used and
	/// when it was last used (a clock set back behind that gives CorruptedSysDate), and whether
	/// the extended trial was registered.
	/// </summary>
	internal interface IExpiryManager
	{
		ExpiryStatus GetTrialStatus();
		int GetTrialDaysLeft();
		ExpiryStatus GetExpiryStatus(DateTime? endDate);
		void UpdateTimes();
		bool IsExtendedTrialRegistered();
		void RegisterExtendedTrial(DateTime? confirmationDate);
		void ResetExpiryStatus();
	}
}
