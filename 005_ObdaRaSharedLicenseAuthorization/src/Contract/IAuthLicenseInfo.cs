/*
 * The licence a provider holds, as EmptyLicenseInfo and DongleInfo report it: availability, serial
 * number, payload and end date.
 */
using System;
using ObdaRa.Shared.License.Authorization.Data;

namespace ObdaRa.Shared.License.Authorization.Contract
{
	internal interface IAuthLicenseInfo
	{
		bool IsLicenseAvailable { get; }
		bool IsPreliminaryLicense { get; }
		AuthSerialNumber SerialNumber { get; }
		uint Payload { get; }
		DateTime? EndDate { get; }
	}
}
