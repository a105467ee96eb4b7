using System;
using ObdaRa.Shared.License.Authorization.Contract;

namespace ObdaRa.Shared.License.Authorization.Data
{
	/// <summary>
	/// The licence info of "no licence": nothing available, an empty serial number, no payload and
	/// no end date.
	/// </summary>
	internal class EmptyLicenseInfo : IAuthLicenseInfo
	{
		private static readonly EmptyLicenseInfo instance = new EmptyLicenseInfo();

		private EmptyLicenseInfo()
		{ }

		public static EmptyLicenseInfo Instance
		{ get { return instance; } }

		public bool IsLicenseAvailable
		{ get { return false; } }

		public bool IsPreliminaryLicense
		{ get { return false; } }

		public AuthSerialNumber SerialNumber
		{ get { return AuthSerialNumber.Empty; } }

		public uint Payload
		{ get { return 0; } }

		public DateTime? EndDate
		{ get { return null; } }
	}
}
