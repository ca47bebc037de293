/*
 * Pairs a service startup mode with a fixed display string, and DisplayName maps the stored mode
 * through the static ToString each time it is read.
 */
using System;
using System.ServiceProcess;

namespace Syslog.Console.Controls
{
	public enum ServiceStartupMode
	{
		/// <summary>
		/// Manual and Disabled take 3 and 4 by implicit increment, so the values run 2 to 4 and 0
		/// or 1 have no member.
		/// </summary>
		Automatic = 2,
		Manual,
		Disabled
	}
}

namespace Syslog.Console.Controls
{
	/// <summary>
	/// スタートアップの種類と、その表示名の組です。
	/// </summary>
	public class ServiceStartupModeType
	{
		private ServiceStartupMode mode;

		public ServiceStartupModeType(ServiceStartupMode mode)
		{
			this.mode = mode;
		}

		public ServiceStartupMode Mode
		{
			get { return mode; }
		}

		public string DisplayName
		{
			get { return ToString(mode); }
		}

		/// <summary>
		/// サービス マネージャと同じ表示名を返します。
		/// </summary>
		public static string ToString(ServiceStartupMode mode)
		{
			switch(mode)
			{
				case ServiceStartupMode.Automatic:
					return "自動";
				case ServiceStartupMode.Manual:
					return "手動";
				case ServiceStartupMode.Disabled:
					return "無効";
			}
			// A value outside the three members, such as a cast 0, falls back to the enum's own
			// ToString, which gives "0".
			return mode.ToString();
		}
	}
}
