/*
 * Remembers the last auth method and payload it was told about, and raises
 * CurrentAuthMethodChanged or PayloadChanged only when a new call differs, so repeated checks with
 * the same license stay silent. It starts at None and 0, so a first call with those values raises
 * nothing. NotifyClosingApplication invokes its handlers and discards any exception, but a handler
 * that throws stops the handlers after it.
 */
namespace ObdaRa.Shared.License.Authorization.Management
{
    using ObdaRa.Shared.License.Authorization.Contract;
    using System;

    internal class AuthNotifier
    {
        private AuthMethod lastAuthMethod;
        private uint lastPayload;

        public AuthNotifier()
        {
            lastAuthMethod = AuthMethod.None;
            lastPayload = 0;
        }

        public event Action<AuthMethod> CurrentAuthMethodChanged;
        public event Action<uint> PayloadChanged;

        public void CheckLicenseInfoChanged(AuthMethod authMethod, uint payload)
        {
            if (authMethod != lastAuthMethod)
            {
                lastAuthMethod = authMethod;
                if (CurrentAuthMethodChanged != null) CurrentAuthMethodChanged(authMethod);
            }

            if (payload != lastPayload)
            {
                lastPayload = payload;
                if (PayloadChanged != null) PayloadChanged(payload);
            }
        }

        public event Action ClosingApplication;

        public void NotifyClosingApplication()
        {
            if (ClosingApplication != null)
            {
                try { ClosingApplication(); } catch { }
            }
        }
    }
}
