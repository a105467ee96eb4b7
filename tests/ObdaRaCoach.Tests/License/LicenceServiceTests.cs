/*
 * Runs the licence and registration clients against a local server process that refuses
 * everything. The class fixture starts that process once for all tests of the class and exposes
 * its port. The constructor, run before each test, writes the clients' static addresses, so every
 * call below goes to that server. Those addresses stay set for later code in the same process.
 */
using System;
using ObdaRa.Shared.License.Service;
using Xunit;

namespace ObdaRa.Coach.Tests.License
{
    /// <summary>The licence server stand-in of stubs/LicenseServer, which refuses every request.</summary>
    public sealed class LicenseServerFixture : StandInServer
    {
        /// <summary>
        /// The base class receives the executable name and a function that builds the base address
        /// from the port it picks.
        /// </summary>
        public LicenseServerFixture() : base("LicenseServer.exe", port => "http://127.0.0.1:" + port + "/lic/") { }
    }

    // Online activation, licence return, tickets and the extended-trial registration, against a
    // server that refuses them.
    public class LicenceServiceTests : IClassFixture<LicenseServerFixture>
    {
        /// <summary>
        /// All three addresses share one base prefix and differ only in the script path.
        /// </summary>
        public LicenceServiceTests(LicenseServerFixture server)
        {
            string lic = "http://127.0.0.1:" + server.Port + "/lic/";
            AuthServiceClient.AuthServiceAddress = lic + "AuthService.php?v=1";
            AuthRegisterClient.AuthRegisterAddress = lic + "demo/register_demo_contact.php";
            AuthRegisterClient.AuthCheckConfirmationAddress = lic + "demo/check_demo_contact.php";
        }

        [Fact]
        public void EveryServiceCallIsRefused()
        {
            // The four calls share one signature, so a single loop checks each of them.
            Func<AuthServiceRequest, AuthServiceResponse>[] calls = { AuthServiceClient.CheckLicense, AuthServiceClient.ReturnLicense, AuthServiceClient.GetTicket, AuthServiceClient.ReturnTicket };
            foreach (var call in calls)
            {
                // The request is filled in completely so that it passes the client's own checks
                // and really reaches the server.
                AuthServiceResponse response = call(new AuthServiceRequest { ProductKey = "NOT-A-KEY", HardwareCode = "1234-5678-9ABC", UserName = "coach" });

                Assert.Equal(AuthServiceResponseStatus.Refused, response.Status);
                Assert.Null(response.ActivationCode);
                Assert.Contains("refuses every request", response.Message);
            }
        }

        [Fact]
        public void RequestWithoutProductKeyOrUserIsNotSent()
        {
            // The first request lacks both product key and user name, the second only the user
            // name. Both fail with ArgumentNullException before anything is sent.
            Assert.Throws<ArgumentNullException>(() => AuthServiceClient.CheckLicense(new AuthServiceRequest { HardwareCode = "1234-5678-9ABC" }));
            Assert.Throws<ArgumentNullException>(() => AuthServiceClient.GetTicket(new AuthServiceRequest { ProductKey = "NOT-A-KEY", HardwareCode = "1234-5678-9ABC" }));
        }

        [Fact]
        public void RegistrationAndItsConfirmationAreRefused()
        {
            // Registration is answered with InvalidMailAddress, and a random token is answered
            // with InvalidRegistrationToken.
            Assert.Equal(AuthRegisterResponseStatus.InvalidMailAddress, AuthRegisterClient.Register(new AuthRegisterRequest { EMail = "coach@example.org", IdProduct = 400 }).Status);
            Assert.Equal(AuthRegisterResponseStatus.InvalidRegistrationToken, AuthRegisterClient.CheckConfirmation(Guid.NewGuid()).Status);
        }
    }
}
