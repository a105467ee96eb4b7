/*
 * Design-time licence: available, with a sample serial number of the design product, a payload
 * and an end date 100 days ahead.
 */
using System;
using ObdaRa.Shared.License.Authorization.Contract;
using ObdaRa.Shared.License.Authorization.Data;

namespace ObdaRa.Shared.License.Authorization.Frontend.Design
{
    internal class AuthLicenseInfoDesign : IAuthLicenseInfo
    {
        public bool IsLicenseAvailable { get { return true; } }
        public bool IsPreliminaryLicense { get { return false; } }
        public AuthSerialNumber SerialNumber { get { return new AuthSerialNumber(AuthEnvDesign.IdProduct, 2, 1, 0, 4711); } }
        public uint Payload { get { return 0x0001; } }
        public DateTime? EndDate { get { return DateTime.Today.AddDays(100); } }
    }
}
