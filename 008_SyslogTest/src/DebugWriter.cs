/*
 * A relay plugin that ignores its config string and every SyslogInfo it receives, writing only a
 * fixed marker line to the debug output.
 */
using	System;
using	System.Diagnostics;
using	Syslog.Relay;

namespace Syslog.Test
{
	public class DebugWriter : ISyslogRelayPlugin, IDisposable
	{
		#region Constructor
		public DebugWriter(string config)
		{

		}
		#endregion

		#region Methods
		public void	Process( SyslogInfo syslog)
		{
			Debug.WriteLine("Debug!");
		}

		public void Dispose()
		{

		}
		#endregion

		#region Properties
		public string	Name
		{
			get { return "Debug Writer"; }
		}
		#endregion
	}
}
