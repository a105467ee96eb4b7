namespace ObdaRa.Shared.License.Authorization.Dongles
{
    using System;

    /// <summary>
    /// One dongle found by DongleServices. Slot numbers come from the native library; 0 means no
    /// slot and, for RetrieveInfo, the dongle's own record (such as its serial number).
    /// </summary>
    internal sealed class Dongle
    {
        private readonly IntPtr handle;

        public Dongle(IntPtr handle)
        {
            this.handle = handle;
        }

        public DongleApp FindApp(ushort idProduct)
        {
            int slot = DongleApi.FindAppSlot(handle, idProduct);
            if (slot <= 0)
                return null;

            return new DongleApp(new DongleAppSlot(this, slot));
        }

        public DongleAppSlot FindFreeAppSlot(ushort idProduct)
        {
            int slot = DongleApi.FindFreeAppSlot(handle, idProduct);
            if (slot <= 0)
                return null;

            return new DongleAppSlot(this, slot);
        }

        public DongleInfo RetrieveInfo(int slot, DongleInfoMask mask)
        {
            return DongleApi.RetrieveInfo(handle, slot, mask);
        }

        public void WriteInfo(int slot, DongleInfo info)
        {
            DongleApi.WriteInfo(handle, slot, info);
        }
    }
}
