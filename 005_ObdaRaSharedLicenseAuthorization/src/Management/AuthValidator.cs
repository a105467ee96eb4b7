/*
 * Decides whether the product may run by asking license providers to validate, first at start-up
 * and then on periodic or idle calls. It shows the license dialog when a check fails, when a trial
 * or expiring license succeeds, or when the user asks. PerformCheck sends the first call to
 * CheckInit and later calls to CheckPeriodic or CheckIdle, and every path ends in CheckOnProvider,
 * which loops through provider changes the dialog asks for. The chosen provider, the last result
 * and the last check time are shared state that steer later checks. Each stored result goes to the
 * notifier, which raises events when the method or payload changes.
 */
namespace ObdaRa.Shared.License.Authorization.Management
{
    using ObdaRa.Shared.License.Authorization.Contract;
    using ObdaRa.Shared.License.Authorization.Data;
    using ObdaRa.Shared.License.Authorization.Utils;
    using System;

    internal class AuthValidator : IAuthValidator
    {
        private readonly IAuthProviderRepository providerRepository;
        private readonly IAuthFrontend frontend;
        private readonly AuthNotifier notifier;
        private readonly bool isReadOnly;
        private CheckState checkState;
        /// <summary>
        /// Environment.TickCount in milliseconds at the last registered check; zero means no check
        /// yet, which makes MustCheckPeriodicAgain return true.
        /// </summary>
        private int lastPeriodicCheckTicks;
        private IAuthProvider currentProvider;
        /// <summary>
        /// Starts as NoLicense; ShowFatalError returns its Succeeded value, so an error keeps the
        /// outcome of the previous check.
        /// </summary>
        private AuthResult lastResult;

        public AuthValidator(IAuthProviderRepository providerRepository, IAuthFrontend frontend, AuthNotifier notifier, bool isReadOnly)
        {
            this.providerRepository = providerRepository;
            this.frontend = frontend;
            this.notifier = notifier;
            this.isReadOnly = isReadOnly;

            this.checkState = CheckState.NotChecked;
            this.lastResult = AuthResult.NoLicense;
        }

        public bool PerformCheck(bool idle)
        {
            // Calls that arrive while a check is running, or while ShowLicense has suspended
            // checking, report success without doing anything.
            if (checkState == CheckState.Checking || checkState == CheckState.Suspended)
                return true;

            // True on every call after the first: only the NotChecked state leads to CheckInit,
            // which is where the provider gets picked.
            bool firstCall = (checkState == CheckState.Checked);
            checkState = CheckState.Checking;
            bool result = false;
            try
            {
                if (firstCall)
                {
                    if (idle)
                        result = CheckIdle();
                    else
                        result = CheckPeriodic();
                }
                else
                {
                    result = CheckInit();
                }
            }
            catch (Exception ex)
            {
                // The catch runs while the state is still Checking, so a check triggered from
                // inside the error dialog is skipped.
                return ShowFatalError(ex, AuthErrorContext.CheckLicense);
            }
            finally
            {
                // Also runs after an exception, so a failed start-up check still counts as done
                // and later calls take the periodic path.
                checkState = CheckState.Checked;
            }
            return result;
        }

        private bool CheckInit()
        {
            var provider = GetCurrentProvider();
            return CheckOnProvider(provider, false);
        }

        private bool CheckPeriodic()
        {
            if (currentProvider == null)
                return CheckInit(); // should not occur

            if (currentProvider.MustCheckPeriodic)
                return CheckOnProvider(currentProvider, false);

            // current provider does not require periodic check; just update state 
            RegisterLastCheck();
            return true;
        }

        private bool CheckIdle()
        {
            // Idle calls re-check only after the interval in MustCheckPeriodicAgain has passed;
            // non-idle calls check every time.
            if (!MustCheckPeriodicAgain)
                return true;

            return CheckPeriodic();
        }

        /// <summary>
        /// Validates with the provider and lets HandleCheckResult show a dialog when needed,
        /// looping while the dialog asks to repeat with another or the same provider. Setting
        /// repeat to true on later rounds stops a plain success from opening the dialog again.
        /// Whatever provider the loop ends on becomes current, even after a close, and the result
        /// is stored together with the check time.
        /// </summary>
        private bool CheckOnProvider(IAuthProvider provider, bool repeat)
        {
            AuthResult result;

            // may iterate for repeat
            while (true)
            {
                result = provider.CheckValid(!isReadOnly);
                var response = HandleCheckResult(provider, ref result, repeat);

                if (response.MustClose)
                {
                    // Closing the dialog counts as no license, whatever the provider returned.
                    result = AuthResult.NoLicense;
                    break;
                }

                if (!response.MustRepeat)
                    break;

                // repeat with next provider (set from this dialog run)
                provider = SelectNextProvider(provider, response);
                repeat = true;
            }

            currentProvider = provider;
            RegisterLastResult(result);
            return result.Succeeded;
        }

        private IDisposable SuspendCheck()
        {
            var oldCheckState = checkState;
            checkState = CheckState.Suspended;
            return new Disposer(() => checkState = oldCheckState);
        }

        private bool MustCheckPeriodicAgain
        {
            get
            {
                if (lastPeriodicCheckTicks == 0)
                    return true;

                // Both values come from Environment.TickCount, so the difference is the elapsed
                // milliseconds; for example, a last check at 100000 and now 125000 gives 25000.
                int ticksSinceLastCheck = Environment.TickCount - lastPeriodicCheckTicks;
                // After a failed result the re-check comes every 20 s, otherwise every 40 s: the
                // 25000 above triggers a check after a failure but not after a success.
                int intervalError = (lastResult.Failed) ? 20000 : 40000;
                return (ticksSinceLastCheck >= intervalError);
            }
        }

        private IAuthProvider GetAvailableProvider()
        {
            // The first provider in repository order that reports itself available wins; if none
            // does, the no-license provider is checked instead.
            foreach (var p in providerRepository.Providers)
                if (p.CheckAvailable())
                    return p;

            return providerRepository.NoLicenseProvider;
        }

        private IAuthProvider GetCurrentProvider()
        {
            // Once a provider is stored it is reused, and availability is not searched again.
            return currentProvider ?? GetAvailableProvider();
        }

        private IAuthProvider GetNextProvider(AuthMethod method)
        {
            if (method == AuthMethod.None)
                return GetAvailableProvider();

            return providerRepository.GetProvider(method);
        }

        private IAuthProvider SelectNextProvider(IAuthProvider provider, AuthResponse response)
        {
            var method = response.NextMethod;
            // Keeps the current provider only when the dialog names that provider's own method;
            // None means searching again for the first available provider.
            if (method == AuthMethod.None || method != provider.Method)
                provider = GetNextProvider(method);

            return provider;
        }

        private AuthResponse HandleCheckResult(IAuthProvider provider, ref AuthResult result, bool repeat)
        {
            AuthResponse response;
            if (result.Succeeded)
            {
                // A success needs no dialog on a repeat round, or for a non-trial license that is
                // not expiring; trial and expiring licenses show the dialog on start-up and
                // periodic checks.
                if (repeat || (provider.Method != AuthMethod.Trial && !result.IsExpiring))
                    // normal periodic request only
                    response = AuthResponse.OK;
                else
                    // general license dialog
                    response = frontend.ShowLicenseDialog(provider, result);
            }
            else
            {
                // general license dialog
                response = frontend.ShowLicenseDialog(provider, result);
            }

            // Confirmation only follows a successful result that the dialog accepted; result is
            // passed by ref, so the provider can change what is stored and returned.
            if (response.IsOK && result.Succeeded)
                provider.ConfirmLicense(ref result);

            return response;
        }

        private void RegisterLastResult(AuthResult result)
        {
            lastResult = result;
            RegisterLastCheck();

            CheckLicenseInfoChanged();
        }

        private void RegisterLastCheck()
        {
            lastPeriodicCheckTicks = Environment.TickCount;
        }

        public bool ShowLicense()
        {
            // Suspends automatic checks for the whole dialog; the Disposer restores the previous
            // state on every return or throw, and the catch below still runs while suspended.
            using (SuspendCheck())
            {
                try
                {
                    var provider = GetCurrentProvider();
                    AuthResult result = null;

                    // Reuses the stored result only when a license was found and the provider is
                    // not re-checked periodically; otherwise the dialog gets null.
                    if (lastResult.Code != AuthResultCode.NoLicense && !provider.MustCheckPeriodic)
                        result = lastResult;

                    var response = frontend.ShowLicenseDialog(provider, result);

                    // Returning false here leaves the provider, the result and the check time
                    // unchanged.
                    if (response.MustClose)
                    {
                        return false;
                    }

                    if (response.MustRepeat)
                    {
                        provider = SelectNextProvider(provider, response);
                        // Passing repeat as true means a successful check on the newly chosen
                        // provider does not open the dialog a second time.
                        return CheckOnProvider(provider, true);
                    }

                    // just update state
                    CheckLicenseInfoChanged();

                    return true;
                }
                catch (Exception ex)
                {
                    return ShowFatalError(ex, AuthErrorContext.ShowLicense);
                }
            }
        }

        private bool ShowFatalError(Exception ex, AuthErrorContext context)
        {
            // Recording the check time makes idle checks wait a full interval before they retry
            // after an error.
            RegisterLastCheck();

            var message = AuthMessageHelpers.GetErrorContextMessage(ex, context);
            frontend.ShowError(ex, message);
            return lastResult.Succeeded;
        }

        public IAuthLicenseInfo LicenseInfo
        {
            get
            {
                // Before the first check there is no provider, so the shared empty info object is
                // returned.
                if (currentProvider == null)
                    return EmptyLicenseInfo.Instance;

                return currentProvider.LicenseInfo;
            }
        }

        public AuthMethod CurrentAuthMethod
        {
            get
            {
                if (currentProvider == null)
                    return AuthMethod.None;

                return currentProvider.Method;
            }
        }

        private void CheckLicenseInfoChanged()
        {
            notifier.CheckLicenseInfoChanged(CurrentAuthMethod, LicenseInfo.Payload);
        }

        /// <summary>
        /// NotChecked holds only before the first PerformCheck; Checking and Suspended make
        /// PerformCheck return true at once.
        /// </summary>
        private enum CheckState
        {
            NotChecked,
            Checking,
            Checked,
            Suspended
        }
    }
}
