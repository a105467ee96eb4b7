using System;

namespace ObdaRa.Shared.License.Authorization.Contract
{
	/// <summary>
	/// Licence data that other products may read as well.
	/// </summary>
	internal interface IAuthPublicStorage
	{
		AuthMethod LastMethod { get; set; }
		string ProductKey { get; set; }
		string ActivationCode { get; set; }
		bool IsPreliminaryActivation { get; set; }
		Guid RegistrationToken { get; set; }
	}
}
