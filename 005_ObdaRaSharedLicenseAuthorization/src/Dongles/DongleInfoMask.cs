using System;

namespace ObdaRa.Shared.License.Authorization.Dongles
{
    /// <summary>
    /// Marks the fields of a dongle record that are read or written, one bit per field in the
    /// order of the native record.
    /// </summary>
    [Flags]
    internal enum DongleInfoMask
    {
        None = 0,
        DongleType = 0x0001,
        IdProduct = 0x0002,
        VerLic = 0x0004,
        VerAuth = 0x0008,
        SernoAppRange = 0x0010,
        SernoApp = 0x0020,
        SernoDongle = 0x0040,
        EndDate = 0x0080,
        Payload = 0x0100,
        LicCount = 0x0200
    }
}
