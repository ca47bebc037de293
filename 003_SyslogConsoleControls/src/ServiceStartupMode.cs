using System;
using System.ServiceProcess;

namespace Syslog.Console.Controls
{
	/// <summary>
	/// Manual and Disabled follow Automatic as 3 and 4, so member order matters.
	/// </summary>
	public enum ServiceStartupMode
	{
		Automatic = 2,
		Manual,
		Disabled
	}
}
