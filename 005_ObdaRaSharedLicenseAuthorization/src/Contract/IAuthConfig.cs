using System;
using System.Collections.Generic;

namespace ObdaRa.Shared.License.Authorization.Contract
{
	/// <summary>
	/// Trial settings of the host and the interpreter that names the features of a payload.
	/// </summary>
	internal interface IAuthConfig
	{
		int TrialDays { get; set; }
		int ExtendedTrialDays { get; set; }
		uint TrialPayload { get; set; }
		Func<uint, IEnumerable<string>> InterpretPayloadFeatures { get; set; }
	}
}
