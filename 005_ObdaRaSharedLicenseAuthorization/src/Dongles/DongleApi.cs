/*
 * Reads and writes license records on hardware dongles through a native library, picking the 32-
 * or 64-bit entry points on each call from Environment.Is64BitProcess. Callers enumerate dongles
 * with FindNextDongle, locate a product's application slot with FindAppSlot or FindFreeAppSlot,
 * and then read or write that slot. Data moves between the managed DongleInfo and the marshalled
 * AuthMgrDongleInfo struct. A bit mask records which fields are present in each direction, so
 * unset fields are neither copied in nor written out.
 */
using ObdaRa.Shared.License.Authorization.Data;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace ObdaRa.Shared.License.Authorization.Dongles
{
    // NOTE
    // Only the native DLL matching the bitness of the host process can be loaded,
    // so either the AuthMgrDongle32.dll or the AuthMgrDongle64.dll interface is used.

    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    internal static class DongleApi
    {
        /// <summary>
        /// P/Invoke loads a library only when one of its functions is first called, so the DLL name
        /// for the other bitness is never resolved.
        /// </summary>
        private const string dongleDll32 = "AuthMgrDongle32.dll";
        private const string dongleDll64 = "AuthMgrDongle64.dll";

        /// <summary>
        /// Sequential layout follows the native field order and sizes: reordering fields or
        /// changing their types would shift every later field the native library sees. Mask says
        /// which of the other fields hold data.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct AuthMgrDongleInfo
        {
            public DongleInfoMask Mask;
            public DongleType DongleType;
            public ushort IdProduct;
            public byte VerLic;
            public byte VerAuth;
            public byte SernoAppRange;
            public ushort SernoApp;
            public ushort SernoDongle;
            public ushort DtEnd;
            public uint Payload;
            public ushort LicCount;
        }

        // API functions

        public static IntPtr FindNextDongle(ref IntPtr findHandle, string server)
        {
            // findHandle is passed by reference, so the native side can update the search position
            // between calls; the server string is marshalled as UTF-16.
            if (Environment.Is64BitProcess)
                return Win64.AuthMgrDongle_FindNextDongle(ref findHandle, server);
            else
                return Win32.AuthMgrDongle_FindNextDongle(ref findHandle, server);
        }

        /// <summary>
        /// Returns the slot as an int; WriteInfo treats slot 0 as the product being absent from the
        /// dongle.
        /// </summary>
        public static int FindAppSlot(IntPtr dongleHandle, ushort idProduct)
        {
            if (Environment.Is64BitProcess)
                return Win64.AuthMgrDongle_FindAppSlot(dongleHandle, idProduct);
            else
                return Win32.AuthMgrDongle_FindAppSlot(dongleHandle, idProduct);
        }

        /// <summary>
        /// Returns a slot number in the same int form as FindAppSlot, so the result can go straight
        /// to WriteInfo.
        /// </summary>
        public static int FindFreeAppSlot(IntPtr dongleHandle, ushort idProduct)
        {
            if (Environment.Is64BitProcess)
                return Win64.AuthMgrDongle_FindFreeAppSlot(dongleHandle, idProduct);
            else
                return Win32.AuthMgrDongle_FindFreeAppSlot(dongleHandle, idProduct);
        }

        public static DongleInfo RetrieveInfo(IntPtr dongleHandle, int appSlot, DongleInfoMask mask)
        {
            // Only Mask is set before the call; the struct goes by ref, and ConvertApiDongleInfo
            // copies just the fields whose bits are set in the mask as it stands after the call.
            var info = new AuthMgrDongleInfo() { Mask = mask };

            if (Environment.Is64BitProcess)
                Win64.AuthMgrDongle_RetrieveInfo(dongleHandle, appSlot, ref info);
            else
                Win32.AuthMgrDongle_RetrieveInfo(dongleHandle, appSlot, ref info);

            return ConvertApiDongleInfo(info);
        }

        public static void WriteInfo(IntPtr dongleHandle, int appSlot, DongleInfo info)
        {
            // Both checks run before any native call, so a missing dongle or slot surfaces as an
            // AuthException with its own detail.
            if (dongleHandle == IntPtr.Zero)
                throw new AuthException(AuthResultDetail.DongleNotFound);
            if (appSlot == 0)
                throw new AuthException(AuthResultDetail.ProductMissingOnDongle);

            var apiInfo = ConvertDongleInfo(info);
            bool res;

            if (Environment.Is64BitProcess)
                res = Win64.AuthMgrDongle_WriteInfo(dongleHandle, appSlot, ref apiInfo);
            else
                res = Win32.AuthMgrDongle_WriteInfo(dongleHandle, appSlot, ref apiInfo);

            // A false return from the native write becomes UpdateDongleFailure; the bool return
            // uses the default four-byte Win32 BOOL marshalling.
            if (!res)
                throw new AuthException(AuthResultDetail.UpdateDongleFailure);
        }

        /// <summary>
        /// Fields whose mask bit is clear keep the defaults of a new DongleInfo. For example, a
        /// mask of DongleType and SernoDongle copies only those two fields, even if the native side
        /// filled others.
        /// </summary>
        private static DongleInfo ConvertApiDongleInfo(AuthMgrDongleInfo info)
        {
            var res = new DongleInfo();

            if ((info.Mask & DongleInfoMask.DongleType) != 0)
                res.DongleType = info.DongleType;
            if ((info.Mask & DongleInfoMask.VerAuth) != 0)
                res.VerAuth = info.VerAuth;
            if ((info.Mask & DongleInfoMask.SernoAppRange) != 0)
                res.SernoAppRange = info.SernoAppRange;
            if ((info.Mask & DongleInfoMask.SernoApp) != 0)
                res.SernoApp = info.SernoApp;
            if ((info.Mask & DongleInfoMask.SernoDongle) != 0)
                res.SernoDongle = info.SernoDongle;
            if ((info.Mask & DongleInfoMask.IdProduct) != 0)
                res.IdProduct = info.IdProduct;
            if ((info.Mask & DongleInfoMask.VerLic) != 0)
                res.VerLic = info.VerLic;
            if ((info.Mask & DongleInfoMask.EndDate) != 0)
                res.EndDate = AuthDateConverter.ConvertDays(info.DtEnd);
            if ((info.Mask & DongleInfoMask.Payload) != 0)
                res.Payload = info.Payload;
            if ((info.Mask & DongleInfoMask.LicCount) != 0)
                res.LicCount = info.LicCount;

            return res;
        }

        /// <summary>
        /// Builds the mask from what the caller set, so only those fields are marked for writing.
        /// For example, a DongleInfo with only Payload set to 5 gives a mask of just Payload, with
        /// every other field zero and its bit clear. DongleType.None counts as not set, so None
        /// itself can never be written.
        /// </summary>
        private static AuthMgrDongleInfo ConvertDongleInfo(DongleInfo info)
        {
            var res = new AuthMgrDongleInfo();

            if (info.DongleType != DongleType.None) { res.DongleType = info.DongleType; res.Mask |= DongleInfoMask.DongleType; }
            if (info.VerAuth.HasValue) { res.VerAuth = info.VerAuth.Value; res.Mask |= DongleInfoMask.VerAuth; }
            if (info.SernoAppRange.HasValue) { res.SernoAppRange = info.SernoAppRange.Value; res.Mask |= DongleInfoMask.SernoAppRange; }
            if (info.SernoApp.HasValue) { res.SernoApp = info.SernoApp.Value; res.Mask |= DongleInfoMask.SernoApp; }
            if (info.SernoDongle.HasValue) { res.SernoDongle = info.SernoDongle.Value; res.Mask |= DongleInfoMask.SernoDongle; }
            if (info.IdProduct.HasValue) { res.IdProduct = info.IdProduct.Value; res.Mask |= DongleInfoMask.IdProduct; }
            if (info.VerLic.HasValue) { res.VerLic = info.VerLic.Value; res.Mask |= DongleInfoMask.VerLic; }
            if (info.IsEndDateSet) { res.DtEnd = AuthDateConverter.ConvertDateTime(info.EndDate); res.Mask |= DongleInfoMask.EndDate; }
            if (info.Payload.HasValue) { res.Payload = info.Payload.Value; res.Mask |= DongleInfoMask.Payload; }
            if (info.LicCount.HasValue) { res.LicCount = info.LicCount.Value; res.Mask |= DongleInfoMask.LicCount; }

            return res;
        }

        [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
        private static class Win32
        {
            /// <summary>
            /// Winapi selects the platform's default calling convention, which is stdcall in a
            /// 32-bit process.
            /// </summary>
            [DllImport(dongleDll32, CallingConvention = CallingConvention.Winapi)]
            public static extern IntPtr AuthMgrDongle_FindNextDongle(
                [In, Out] ref IntPtr findHandle,
                [MarshalAs(UnmanagedType.LPWStr)] string server);
            [DllImport(dongleDll32, CallingConvention = CallingConvention.Winapi)]
            public static extern int AuthMgrDongle_FindAppSlot(
                IntPtr dongleHandle,
                ushort idProduct);
            [DllImport(dongleDll32, CallingConvention = CallingConvention.Winapi)]
            public static extern int AuthMgrDongle_FindFreeAppSlot(
                IntPtr dongleHandle,
                ushort idProduct);
            [DllImport(dongleDll32, CallingConvention = CallingConvention.Winapi)]
            public static extern void AuthMgrDongle_RetrieveInfo(
                IntPtr dongleHandle,
                int appSlot,
                ref AuthMgrDongleInfo info);
            [DllImport(dongleDll32, CallingConvention = CallingConvention.Winapi)]
            public static extern bool AuthMgrDongle_WriteInfo(
                IntPtr dongleHandle,
                int appSlot,
                ref AuthMgrDongleInfo info);
        }

        [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
        private static class Win64
        {
            /// <summary>
            /// Same signatures as Win32, bound to the 64-bit library; a ref IntPtr is marshalled in
            /// both directions even without the [In, Out] attributes used in Win32.
            /// </summary>
            [DllImport(dongleDll64, CallingConvention = CallingConvention.Winapi)]
            public static extern IntPtr AuthMgrDongle_FindNextDongle(
                ref IntPtr findHandle,
                [MarshalAs(UnmanagedType.LPWStr)] string server);
            [DllImport(dongleDll64, CallingConvention = CallingConvention.Winapi)]
            public static extern int AuthMgrDongle_FindAppSlot(
                IntPtr dongleHandle,
                ushort idProduct);
            [DllImport(dongleDll64, CallingConvention = CallingConvention.Winapi)]
            public static extern int AuthMgrDongle_FindFreeAppSlot(
                IntPtr dongleHandle,
                ushort idProduct);
            [DllImport(dongleDll64, CallingConvention = CallingConvention.Winapi)]
            public static extern void AuthMgrDongle_RetrieveInfo(
                IntPtr dongleHandle,
                int appSlot,
                ref AuthMgrDongleInfo info);
            [DllImport(dongleDll64, CallingConvention = CallingConvention.Winapi)]
            public static extern bool AuthMgrDongle_WriteInfo(
                IntPtr dongleHandle,
                int appSlot,
                ref AuthMgrDongleInfo info);
        }
    }
}
