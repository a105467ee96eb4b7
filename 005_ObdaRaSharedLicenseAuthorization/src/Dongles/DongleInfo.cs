/*
 * The licence record of a dongle slot. A field that was not read, or is not to be written, is
 * null; the end date needs its own flag because null is also a valid "no end date".
 */
using System;
using ObdaRa.Shared.License.Authorization.Contract;
using ObdaRa.Shared.License.Authorization.Data;

namespace ObdaRa.Shared.License.Authorization.Dongles
{
    internal class DongleInfo : IAuthLicenseInfo
    {
        private DateTime? endDate;

        public DongleType DongleType { get; set; }
        public byte? VerAuth { get; set; }
        public byte? SernoAppRange { get; set; }
        public ushort? SernoApp { get; set; }
        public ushort? SernoDongle { get; set; }
        public ushort? IdProduct { get; set; }
        public byte? VerLic { get; set; }
        public uint? Payload { get; set; }
        public ushort? LicCount { get; set; }

        public DateTime? EndDate
        {
            get { return endDate; }
            set
            {
                endDate = value;
                IsEndDateSet = true;
            }
        }

        public bool IsEndDateSet { get; private set; }

        #region IAuthLicenseInfo

        /// <summary>
        /// A slot holds a licence once it carries an application serial number.
        /// </summary>
        bool IAuthLicenseInfo.IsLicenseAvailable
        {
            get { return SernoApp.HasValue && SernoApp.Value != 0; }
        }

        bool IAuthLicenseInfo.IsPreliminaryLicense
        {
            get { return false; }
        }

        AuthSerialNumber IAuthLicenseInfo.SerialNumber
        {
            get
            {
                return new AuthSerialNumber(
                    IdProduct.GetValueOrDefault(), VerAuth.GetValueOrDefault(), SernoAppRange.GetValueOrDefault(),
                    SernoDongle.GetValueOrDefault(), SernoApp.GetValueOrDefault());
            }
        }

        uint IAuthLicenseInfo.Payload
        {
            get { return Payload.GetValueOrDefault(); }
        }

        #endregion
    }
}
