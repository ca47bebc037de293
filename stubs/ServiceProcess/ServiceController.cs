// Stand-in for System.ServiceProcess.ServiceController: the Windows Service Control Manager is a
// host this machine lacks (Mono's ServiceController throws NotImplementedException on Linux).
// The console builds with it in place of System.ServiceProcess where it builds on Linux. As on
// Windows, a service is installed when HKLM\SYSTEM\CurrentControlSet\Services\<name> exists; its
// ImagePath is started under Debian's mono-service, and pause, continue and stop are mono-service's
// signals (SIGUSR1, SIGUSR2, SIGTERM). Only the members SyslogServiceProcess uses are here.
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.Win32;

namespace System.ServiceProcess
{
	public enum ServiceControllerStatus
	{
		Stopped = 1,
		StartPending = 2,
		StopPending = 3,
		Running = 4,
		ContinuePending = 5,
		PausePending = 6,
		Paused = 7
	}

	public class ServiceController
	{
		private const string ServicesKey = @"SYSTEM\CurrentControlSet\Services\";
		private readonly string name;
		private ServiceControllerStatus status = 0;

		public ServiceController(string name, string machineName)
		{
			this.name = name;
		}

		/// <summary>Throws InvalidOperationException when the service is not installed.</summary>
		public string ServiceName
		{
			get { ImagePath(); return name; }
		}

		/// <summary>Cached until Refresh, as on Windows.</summary>
		public ServiceControllerStatus Status
		{
			get
			{
				if (status == 0)
				{
					ImagePath();
					status = Pid() == 0 ? ServiceControllerStatus.Stopped
						: File.Exists(PausedFile) ? ServiceControllerStatus.Paused : ServiceControllerStatus.Running;
				}
				return status;
			}
		}

		public void Refresh()
		{
			status = 0;
		}

		public void Start()
		{
			Start(new string[0]);
		}

		/// <summary>mono-service -l:LOCK -n:NAME -d:FOLDER IMAGE ARGS; empty arguments are left out.</summary>
		public void Start(string[] args)
		{
			string image = ImagePath();
			if (Pid() != 0)
				throw new InvalidOperationException(string.Format("Service {0} is already running.", name));
			File.Delete(PausedFile);
			string arguments = string.Format("-l:{0} -n:{1} -d:{2} {3}", LockFile, name, Path.GetDirectoryName(Path.GetFullPath(image)), image);
			foreach (string arg in args)
				if (arg != string.Empty)
					arguments += " " + arg;
			ProcessStartInfo info = new ProcessStartInfo("mono-service", arguments);
			info.UseShellExecute = false;
			Process.Start(info).WaitForExit();
			for (int i = 0; i < 100 && Pid() == 0; i++)
				Thread.Sleep(100);
		}

		public void Stop()
		{
			Signal("TERM");
		}

		public void Pause()
		{
			Signal("USR1");
			File.WriteAllText(PausedFile, string.Empty);
		}

		public void Continue()
		{
			Signal("USR2");
			File.Delete(PausedFile);
		}

		private string LockFile
		{
			get { return Path.Combine(Path.GetTempPath(), name + ".lock"); }
		}

		private string PausedFile
		{
			get { return LockFile + ".paused"; }
		}

		private string ImagePath()
		{
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ServicesKey + name))
			{
				if (key == null)
					throw new InvalidOperationException(string.Format("Service {0} was not found on computer '.'.", name));
				return ((string)key.GetValue("ImagePath", string.Empty)).Trim('"');
			}
		}

		/// <summary>The process in mono-service's lock file, or 0 when none is running.</summary>
		private int Pid()
		{
			int pid;
			if (File.Exists(LockFile) && int.TryParse(File.ReadAllText(LockFile).Trim(), out pid) && Directory.Exists("/proc/" + pid))
				return pid;
			return 0;
		}

		private void Signal(string signal)
		{
			int pid = Pid();
			if (pid == 0)
				throw new InvalidOperationException(string.Format("Service {0} is not running.", name));
			Process.Start("kill", "-" + signal + " " + pid).WaitForExit();
		}
	}
}
