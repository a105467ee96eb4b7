namespace ObdaRa.Shared.License.Authorization.Dongles
{
    /// <summary>
    /// The slot of a dongle that holds a product.
    /// </summary>
    internal sealed class DongleApp
    {
        private readonly DongleAppSlot appSlot;

        public DongleApp(DongleAppSlot appSlot)
        {
            this.appSlot = appSlot;
        }

        public DongleAppSlot AppSlot { get { return appSlot; } }

        public DongleInfo RetrieveInfo(DongleInfoMask mask) { return appSlot.RetrieveInfo(mask); }
    }
}
