/*
 * Result of a registration-server call that is read-only to callers: the constructor and setters
 * are private, so objects are built only through the factory methods. An error response can never
 * carry Success, and a register response carries the token. A confirmation response needs a real
 * date: DateTime.MinValue marks "no date", is turned into a RegistrationNotConfirmed error, and is
 * what HasConfirmationDate tests against.
 */
using System;

namespace ObdaRa.Shared.License.Service
{
    public class AuthRegisterResponse
    {
        private AuthRegisterResponse() { }

        public static AuthRegisterResponse CreateErrorResponse(AuthRegisterResponseStatus status)
        {
            if (status == AuthRegisterResponseStatus.Success)
                throw new ArgumentException("Error status expected");

            return new AuthRegisterResponse() { Status = status };
        }

        public static AuthRegisterResponse CreateRegisterResponse(Guid registrationToken)
        {
            return new AuthRegisterResponse() { Status = AuthRegisterResponseStatus.Success, RegistrationToken = registrationToken };
        }

        public static AuthRegisterResponse CreateConfirmationResponse(DateTime confirmationDate)
        {
            if (confirmationDate == DateTime.MinValue)
                return CreateErrorResponse(AuthRegisterResponseStatus.RegistrationNotConfirmed);

            return new AuthRegisterResponse() { Status = AuthRegisterResponseStatus.Success, ConfirmationDate = confirmationDate };
        }

        public AuthRegisterResponseStatus Status { get; private set; }
        public Guid RegistrationToken { get; private set; }

        public DateTime ConfirmationDate { get; private set; }
        public bool HasConfirmationDate { get { return ConfirmationDate != DateTime.MinValue; } }
    }
}
