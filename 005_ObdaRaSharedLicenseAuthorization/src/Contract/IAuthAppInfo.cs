/*
 * The host application's name, version and icon as a WPF image.
 */
using System;
using System.Windows.Media;

namespace ObdaRa.Shared.License.Authorization.Contract
{
	internal interface IAuthAppInfo
	{
		string AppName { get; }
		Version AppVersion { get; }
		ImageSource AppIcon { get; }
	}
}
