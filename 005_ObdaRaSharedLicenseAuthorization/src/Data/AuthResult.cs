/*
 * Immutable outcome of an authorization check: a result code, an optional detail, an expiry status
 * and, when built from one, the exception. Depending on the constructor used, the code and the
 * expiry status are derived from each other through AuthStatusHelpers. GetFailureMessage renders
 * failures through AuthMessageHelpers.
 */
namespace ObdaRa.Shared.License.Authorization.Data
{
    using System;

    internal class AuthResult 
    {
        #region [iVars]

        private static readonly AuthResult okResult;
        private static readonly AuthResult noLicenseResult;

        private readonly AuthResultCode code;
        private readonly AuthResultDetail detail;
        private readonly ExpiryStatus expiryStatus;
        private readonly Exception exception;

        #endregion

        #region [Construction]

        /// <summary>
        /// Shared OK and NoLicense instances are created once here and returned by the static
        /// properties.
        /// </summary>
        static AuthResult()
        {
            okResult = new AuthResult();
            noLicenseResult = new AuthResult(AuthResultCode.NoLicense);
        }

        /// <summary>
        /// Used only for the OK singleton: OK code, no detail, no expiry status and no exception.
        /// </summary>
        private AuthResult()
        {
            this.code = AuthResultCode.OK;
            this.detail = AuthResultDetail.Unknown;
            this.expiryStatus = ExpiryStatus.None;
        }

        public AuthResult(AuthResultCode code)
        {
            this.code = code;
            this.detail = AuthResultDetail.Unknown;
            this.expiryStatus = AuthStatusHelpers.ExpiryStatusFromResultCode(code);
        }

        public AuthResult(AuthResultCode code, AuthResultDetail detail)
        {
            this.code = code;
            this.detail = detail;
            this.expiryStatus = AuthStatusHelpers.ExpiryStatusFromResultCode(code);
        }

        /// <summary>
        /// Here the expiry status is the input and the code is derived from it, the reverse of the
        /// code-based constructors.
        /// </summary>
        public AuthResult(ExpiryStatus expiryStatus)
        {
            this.expiryStatus = expiryStatus;
            this.code = AuthStatusHelpers.ResultCodeFromExpiryStatus(expiryStatus);
            this.detail = AuthResultDetail.Unknown;
        }

        /// <summary>
        /// A null exception gives an OK result, an AuthException supplies its own code and detail,
        /// and any other exception gives Failed with an Unknown detail.
        /// </summary>
        public AuthResult(Exception ex)
        {
            this.code = ResultCodeFromException(ex);
            this.detail = ResultDetailFromException(ex);
            this.expiryStatus = AuthStatusHelpers.ExpiryStatusFromResultCode(code);
            this.exception = ex;
        }

        private static AuthResultCode ResultCodeFromException(Exception ex)
        {
            if (ex == null)
                return AuthResultCode.OK;

            if (ex is AuthException)
                return ((AuthException)ex).ResultCode;

            return AuthResultCode.Failed;
        }

        private static AuthResultDetail ResultDetailFromException(Exception ex)
        {
            if (ex is AuthException)
                return ((AuthException)ex).ResultDetail;

            return AuthResultDetail.Unknown;
        }

        #endregion

        #region [Public] {Properties}

        public static AuthResult OK { get { return okResult; } }

        public static AuthResult NoLicense { get { return noLicenseResult; } }

        public AuthResultCode Code { get { return this.code; } }

        public AuthResultDetail Detail { get { return this.detail; } }

        public ExpiryStatus ExpiryStatus { get { return this.expiryStatus; } }

        public bool Succeeded { get { return code == AuthResultCode.OK; } }

        public bool Failed { get { return code != AuthResultCode.OK; } }

        public bool IsExpiring { get { return (expiryStatus == ExpiryStatus.Expiring); } }

        /// <summary>
        /// Stricter than Succeeded: an OK code whose expiry status is Expiring counts as succeeded
        /// but not as OK.
        /// </summary>
        public bool IsOK { get { return ((code == AuthResultCode.OK) && (expiryStatus != ExpiryStatus.Expiring)); } }

        #endregion

        #region [Methods] {Public}

        /// <summary>
        /// Null on success. Otherwise returns the exception's message chain when one was captured,
        /// or else the text for the code alone, ignoring the detail.
        /// </summary>
        public string GetFailureMessage()
        {
            if (Failed)
            {
                if (exception != null)
                    return AuthMessageHelpers.GetErrorMessage(exception, null);

                return AuthMessageHelpers.MessageFromCode(code);
            }
            return null;
        }

        #endregion
    }
}
