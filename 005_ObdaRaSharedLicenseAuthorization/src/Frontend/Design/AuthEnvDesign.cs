/*
 * Supplies a fixed sample environment as a single Default instance, created once by the static
 * constructor. It holds a sample product with its name, version and generated icon, plus design
 * implementations of config, expiry, public storage, provider repository and communication
 * service. All members are set in the private constructor and never change afterwards. AppState
 * has no such implementation and throws NotSupportedException, so code using this environment must
 * not read it.
 */
using ObdaRa.Shared.License.Authorization.Contract;
using ObdaRa.Shared.License.Authorization.Data;
using System;
using System.Windows;
using System.Windows.Media;

namespace ObdaRa.Shared.License.Authorization.Frontend.Design
{
    internal class AuthEnvDesign : IAuthEnv
    {
        public const ushort IdProduct = 550;

        static AuthEnvDesign()
        {
            Default = new AuthEnvDesign();
        }

        private AuthEnvDesign()
        {
            Product = new AuthProduct(IdProduct, 1, new Guid("{12E8FBF9-268D-4F24-890A-8388F58247C5}"));

            Product.AppInfoConfig.SetAppName("utilius fairplay");
            Product.AppInfoConfig.SetAppVersion(new Version("5.0.2.1"));
            // The icon is a 48 by 48 square filled with a 45-degree gradient from white to a dark
            // red, with a one-unit black outline.
            Product.AppInfoConfig.SetAppIcon(new DrawingImage(new GeometryDrawing(
                new LinearGradientBrush(Colors.White, Color.FromRgb(0x99, 0x00, 0x33), 45),
                new Pen(Brushes.Black, 1),
                new RectangleGeometry(new Rect(0, 0, 48, 48)))));

            Config = new AuthConfigDesign();
            ExpiryManager = new ExpiryManagerDesign();
            PublicStorage = new AuthPublicStorageDesign();
            ProviderRepository = new AuthProviderRepositoryDesign();
            CommunicationService = new AuthCommunicationServiceDesign();
        }

        public static AuthEnvDesign Default { get; private set; }

        public AuthProduct Product { get; private set; }
        public IAuthAppState AppState { get { throw new NotSupportedException(); } }
        public IAuthConfig Config { get; private set; }
        public IExpiryManager ExpiryManager { get; private set; }
        public IAuthPublicStorage PublicStorage { get; private set; }
        public IAuthProviderRepository ProviderRepository { get; private set; }
        public IAuthCommunicationService CommunicationService { get; private set; }
    }
}
