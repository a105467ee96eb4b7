using System;

namespace ObdaRa.Shared.License.Authorization.Data
{
	/// <summary>
	/// Tells a licence updater where an update code came from; Offline is a code the user typed in.
	/// </summary>
	[Flags]
	internal enum AuthUpdateCodeFlags
	{
		None = 0,
		Offline = 1
	}
}
