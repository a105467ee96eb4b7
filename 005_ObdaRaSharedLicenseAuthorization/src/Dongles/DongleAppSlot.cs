/*
 * Binds a dongle to one slot number so callers can read and write that slot's info without passing
 * the number; both calls forward to the dongle with the stored slot.
 */
namespace ObdaRa.Shared.License.Authorization.Dongles
{
    internal sealed class DongleAppSlot
    {
        private readonly Dongle dongle;
        private readonly int slotNumber;

        public DongleAppSlot(Dongle dongle, int slotNumber)
        {
            this.dongle = dongle;
            this.slotNumber = slotNumber;
        }

        public Dongle Dongle { get { return dongle; } }

        public DongleInfo RetrieveInfo(DongleInfoMask mask) { return dongle.RetrieveInfo(slotNumber, mask); }
        public void WriteInfo(DongleInfo info) { dongle.WriteInfo(slotNumber, info); }
    }
}
