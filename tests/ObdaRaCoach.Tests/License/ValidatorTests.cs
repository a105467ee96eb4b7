/*
 * Drives the start-up licence check by building an AuthValidator and calling PerformCheck on a
 * trial from TrialEnv. A test frontend replaces the licence window: it answers with a fixed
 * AuthResponse and records each AuthResult it was shown. Each test can then check both what the
 * window saw and the trial state left in env.ExpiryManager. The last test checks that
 * AuthManager.Default cannot be created in the test process.
 */
using System;
using System.Collections.Generic;
using ObdaRa.Shared.License.Authorization;
using ObdaRa.Shared.License.Authorization.Contract;
using ObdaRa.Shared.License.Authorization.Data;
using ObdaRa.Shared.License.Authorization.Management;
using Xunit;

namespace ObdaRa.Coach.Tests.License
{
    // The start-up check (AuthManager.Check -> AuthValidator.PerformCheck) on a trial, with the
    // licence window's answer given by the test.
    public class ValidatorTests
    {
        /// <summary>
        /// Test frontend whose ShowLicenseDialog always returns the response given to its
        /// constructor, whatever result it is shown.
        /// </summary>
        class AnsweringFrontend : IAuthFrontend
        {
            readonly AuthResponse answer;
            /// <summary>
            /// Results in the order the dialog was shown; tests read Shown[0], so a check that
            /// never shows the dialog fails with an index error.
            /// </summary>
            public readonly List<AuthResult> Shown = new List<AuthResult>();

            public AnsweringFrontend(AuthResponse answer) { this.answer = answer; }

            public AuthResponse ShowLicenseDialog(IAuthProvider provider, AuthResult result)
            {
                Shown.Add(result);
                return answer;
            }

            /// <summary>
            /// Rethrows instead of reporting, so any error path in the validator fails the test.
            /// </summary>
            public void ShowError(Exception exception, string message) { throw exception; }
        }

        static bool Check(TrialEnv env, AnsweringFrontend frontend)
        {
            // A new validator per call, so no validator state passes from one test to the next.
            return new AuthValidator(env.ProviderRepository, frontend, new AuthNotifier(), false).PerformCheck(false);
        }

        [Fact]
        public void CancelOnAFreshTrialRefusesAndLeavesItUnstarted()
        {
            TrialEnv env = new TrialEnv();
            AnsweringFrontend frontend = new AnsweringFrontend(AuthResponse.Close);

            Assert.False(Check(env, frontend));
            Assert.Equal(ExpiryStatus.Init, frontend.Shown[0].ExpiryStatus);
            // Closing the dialog must not move the trial out of Init, or a later start would find
            // it already running.
            Assert.Equal(ExpiryStatus.Init, env.ExpiryManager.GetTrialStatus());
        }

        [Fact]
        public void OkOnAFreshTrialStartsIt()
        {
            TrialEnv env = new TrialEnv();
            AuthValidator validator = new AuthValidator(env.ProviderRepository, new AnsweringFrontend(AuthResponse.OK), new AuthNotifier(), false);

            Assert.True(validator.PerformCheck(false));
            Assert.Equal(AuthMethod.Trial, validator.CurrentAuthMethod);
            // After OK the trial reads Proceed, so the same env now counts as started.
            Assert.Equal(ExpiryStatus.Proceed, env.ExpiryManager.GetTrialStatus());
        }

        [Fact]
        public void ExpiredTrialStaysRefusedWhateverTheAnswer()
        {
            TrialEnv env = new TrialEnv();
            // Records the trial times before the clock moves, so moving Now 11 days past Start
            // makes the trial expired.
            env.ExpiryManager.UpdateTimes();
            env.Now = TrialEnv.Start.AddDays(11);
            AnsweringFrontend frontend = new AnsweringFrontend(AuthResponse.OK);

            Assert.False(Check(env, frontend));
            // The dialog is still shown with Expired, but its OK answer does not turn the check
            // into a pass.
            Assert.Equal(AuthResultCode.Expired, frontend.Shown[0].Code);
        }

        [Fact]
        public void LicenceManagerCannotBeCreatedWithoutWpfSoNothingPasses()
        {
            Assert.ThrowsAny<Exception>(() => AuthManager.Default.Create(400, 3, new Guid("{2449AD82-E441-495E-AA2E-1F0388A6BEAA}")));
            // The failed Create must leave Default uncreated.
            Assert.False(AuthManager.Default.IsCreated);
        }
    }
}
