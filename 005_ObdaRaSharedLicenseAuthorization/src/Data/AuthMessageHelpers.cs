/*
 * Turns authorization result codes, details and exceptions into user-facing text taken from the
 * localized string resources. MessageFromCode and MessageFromDetail each map an enum value to one
 * resource string. MessageFromCodeAndDetail joins the two on separate lines, and GetErrorMessage
 * flattens exception chains into one line per exception.
 */
namespace ObdaRa.Shared.License.Authorization.Data
{
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using Reg = ObdaRa.Shared.License.Authorization.Properties.Resources;

    internal static class AuthMessageHelpers
    {
        /// <summary>
        /// Only NoLicense, Expired and CorruptedSysDate have their own text; every other code, OK
        /// included, falls back to the generic failure message.
        /// </summary>
        public static string MessageFromCode(AuthResultCode code)
        {
            switch (code)
            {
                case AuthResultCode.NoLicense: return Reg.MsgAuthResultNoLicense;
                case AuthResultCode.Expired: return Reg.MsgAuthResultExpired;
                case AuthResultCode.CorruptedSysDate: return Reg.MsgAuthResultCorruptedSysDate;
            }
            return Reg.MsgAuthResultFailed;
        }

        public static string MessageFromCodeAndDetail(AuthResultCode code, AuthResultDetail detail)
        {
            string msg = null;
            // For Failed with a known detail, the generic failure text is dropped and only the
            // detail is shown. (Failed, DongleNotFound) gives the dongle text alone; (Expired,
            // DongleNotFound) gives the expiry text, a newline, then the dongle text; (Failed,
            // Unknown) gives the generic text.
            if (code != AuthResultCode.Failed || detail == AuthResultDetail.Unknown)
                msg = AuthMessageHelpers.MessageFromCode(code);

            if (detail != AuthResultDetail.Unknown)
            {
                if (!string.IsNullOrEmpty(msg))
                    msg += Environment.NewLine;
                msg += AuthMessageHelpers.MessageFromDetail(detail);
            }

            return msg;
        }

        private static string MessageFromDetail(AuthResultDetail detail)
        {
            switch (detail)
            {
                case AuthResultDetail.ProductMismatch:
                    return Reg.MsgAuthResultDetailProductMismatch;
                case AuthResultDetail.VerLicMismatch:
                    return Reg.MsgAuthResultDetailVerLicMismatch;
                case AuthResultDetail.HardwareCodeMismatch:
                    return Reg.MsgAuthResultDetailHardwareCodeMismatch;
                case AuthResultDetail.InvalidActivationCode:
                    return Reg.MsgAuthResultDetailInvalidActivationCode;
                case AuthResultDetail.InvalidHardwareCode:
                    return Reg.MsgAuthResultDetailInvalidHardwareCode;
                case AuthResultDetail.DongleNotFound:
                    return Reg.MsgAuthResultDetailDongleNotFound;
                case AuthResultDetail.ProductMissingOnDongle:
                    return Reg.MsgAuthResultDetailProductMissingOnDongle;
                case AuthResultDetail.DongleFull:
                    return Reg.MsgAuthResultDetailDongleFull;
                case AuthResultDetail.InvalidDongleCode:
                    return Reg.MsgAuthResultDetailInvalidDongleCode;
                case AuthResultDetail.UpdateDongleFailure:
                    return Reg.MsgAuthResultDetailUpdateDongleFailure;
            }
            // A detail without a mapping contributes an empty string, so the combined message then
            // ends with the newline added before it.
            return string.Empty;
        }

        public static string GetErrorContextMessage(Exception exception, AuthErrorContext context)
        {
            // Returns no context message when there is no context, or when the error is an
            // AuthException carrying Failed; any other exception, or null, gets the context text.
            if (context == AuthErrorContext.None)
                return null;

            AuthException authEx = exception as AuthException;
            if (authEx != null && authEx.ResultCode == AuthResultCode.Failed)
                return null;

            switch (context)
            {
                case AuthErrorContext.CheckLicense:
                    return Reg.MsgCtxCheckLicense;
                case AuthErrorContext.ShowLicense:
                    return Reg.MsgCtxShowLicense;
                default:
                    return null;
            }
        }

        public static string GetErrorMessage(Exception exception, string additionalMsg = null)
        {
            // A null exception yields only the extra message, or an empty string if that is also
            // null.
            if (exception == null)
                return additionalMsg ?? string.Empty;

            StringBuilder message = new StringBuilder();
            if (!string.IsNullOrEmpty(additionalMsg))
                message.Append(additionalMsg);

            // For an AggregateException, the wrapper's own message is skipped and each inner
            // exception's chain is appended in turn.
            AggregateException aggrEx = exception as AggregateException;
            if (aggrEx != null)
            {
                foreach (var ex in aggrEx.InnerExceptions)
                    BuildErrorMessage(ex, message);
            }
            else
            {
                BuildErrorMessage(exception, message);
            }
            return message.ToString();
        }

        private static void BuildErrorMessage(Exception exception, StringBuilder message)
        {
            // Walks from the outer exception inward and writes one line per exception.
            for (Exception ex = exception; ex != null; ex = ex.InnerException)
            {
                // A TargetInvocationException is skipped when it wraps another exception or text
                // already exists, so the target's message shows instead; it appears only if it
                // would be the first text and has no inner exception.
                if ((ex is TargetInvocationException) &&
                    ((ex.InnerException != null) || (message.Length > 0)))
                    continue;

                string exMessage = ex.Message;
                // Falls back to ToString when Message is empty.
                if (string.IsNullOrEmpty(exMessage))
                    exMessage = ex.ToString();

                if (message.Length > 0)
                    message.AppendLine();
                message.Append(exMessage);
            }
        }
    }
}
