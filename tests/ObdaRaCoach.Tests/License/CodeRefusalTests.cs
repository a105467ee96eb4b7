/*
 * Feeds malformed or foreign codes to the licence classes and checks how each one fails: a
 * specific AuthException detail, a false result from Decode, or the kind of exception raised when
 * the dongle library cannot be loaded. The tests share no state.
 */
using System;
using System.Linq;
using ObdaRa.Shared.License.Authorization.Activation;
using ObdaRa.Shared.License.Authorization.Data;
using ObdaRa.Shared.License.Authorization.Dongles;
using ObdaRa.Shared.License.Authorization.Utils;
using Xunit;

namespace ObdaRa.Coach.Tests.License
{
    // Codes that must not pass: activation codes, hardware codes and dongle update codes.
    public class CodeRefusalTests
    {
        /// <summary>
        /// One code is too short and the other too long; Init refuses both with the same detail.
        /// </summary>
        [Theory]
        [InlineData("ABCD-EFGH")]
        [InlineData("ABCD-EFGH-JKLM-NPQR-STUV-WXYZ-2345-6789")]
        public void InvalidActivationCodeIsRefused(string code)
        {
            AuthException refusal = Assert.Throws<AuthException>(() => new ActivationCode(400, 3).Init(code));

            Assert.Equal(AuthResultDetail.InvalidActivationCode, refusal.ResultDetail);
        }

        [Fact]
        public void ForeignHardwareCodeIsRefused()
        {
            HardwareCode foreign = new HardwareCode();
            // A well-formed code passes Init but fails MatchHardware. Changing its last group
            // makes Init itself refuse it.
            foreign.Init("1234-5678-9ABC");

            Assert.Equal(AuthResultDetail.HardwareCodeMismatch, Assert.Throws<AuthException>(() => foreign.MatchHardware()).ResultDetail);
            Assert.Equal(AuthResultDetail.InvalidHardwareCode, Assert.Throws<AuthException>(() => foreign.Init("1234-5678-WXYZ")).ResultDetail);
        }

        [Fact]
        public void BadDongleCodeIsRefused()
        {
            // Decode reports a bad code by returning false instead of throwing.
            Assert.False(new DongleCode().Decode("0123-4567-89AB-CDEF-0123-4567-89AB-CDEF", 4711));
        }

        [Fact]
        public void NoDongleLibraryMeansNoDongle()
        {
            // ToList forces the sequence to be enumerated, so a failure raised lazily still lands
            // inside Record.Exception.
            Exception missing = Record.Exception(() => DongleServices.Instance.FindAllDongles().ToList());

            Assert.IsType<DllNotFoundException>(missing);
            // Not fatal, so the dongle provider reports itself unavailable instead of failing the check.
            Assert.False(ExceptionHelpers.IsFatalException(missing));
        }
    }
}
