using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

// The event log tests point MONO_EVENTLOG_TYPE, a variable of the whole process, at folders of their own.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Syslog.Tests
{
	/// <summary>
	/// Runs the program the way users run it (mono mlog_ctl.exe ...) from a temporary copy of the
	/// build output with a config of the test's own, or runs code in an AppDomain that reads it.
	/// </summary>
	static class Server
	{
		public static readonly string BinDir = AppDomain.CurrentDomain.BaseDirectory;

		public static string RepoRoot {
			get {
				string dir = BinDir;
				while(!File.Exists(Path.Combine(dir, "mlog.slnx")))
					dir = Path.GetDirectoryName(dir.TrimEnd('/'));
				return dir;
			}
		}

		/// <summary>The shipped mlog_ctl.exe.config with its syslogConfig element replaced.</summary>
		public static string Config(string syslogConfig)
		{
			string shipped = File.ReadAllText(Path.Combine(RepoRoot, "004_SyslogService/App.config"));
			return syslogConfig == null ? shipped
				: Regex.Replace(shipped, "<syslogConfig>.*</syslogConfig>", syslogConfig.Replace("$", "$$"), RegexOptions.Singleline);
		}

		public static int FreePort()
		{
			using(UdpClient probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
				return ((IPEndPoint)probe.Client.LocalEndPoint).Port;
		}

		/// <summary>A socket that holds the loopback port so that no other socket can bind it.</summary>
		public static Socket Take(int port)
		{
			Socket taken = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			taken.ExclusiveAddressUse = true;
			taken.Bind(new IPEndPoint(IPAddress.Loopback, port));
			return taken;
		}

		public static void Send(int port, string text) { Send(port, Encoding.UTF8.GetBytes(text)); }

		public static void Send(int port, byte[] data)
		{
			using(UdpClient client = new UdpClient())
				client.Send(data, data.Length, "127.0.0.1", port);
		}

		/// <summary>A new folder holding the program and its libraries, with this config.</summary>
		public static string Prepare(string config)
		{
			string dir = Path.Combine(Path.GetTempPath(), "mlog-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			foreach(string file in Directory.GetFiles(BinDir))
				if(Regex.IsMatch(Path.GetFileName(file), @"^(mlog_\w+|SyslogTest)\.(dll|exe)$"))
					File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
			File.WriteAllText(Path.Combine(dir, "mlog_ctl.exe.config"), config);
			return dir;
		}

		/// <summary>Runs a static method in an AppDomain whose config file is the given one.</summary>
		public static void InDomain(string config, CrossAppDomainDelegate action, params object[] data)
		{
			string file = Path.Combine(Path.GetTempPath(), "mlog-" + Guid.NewGuid().ToString("N") + ".config");
			File.WriteAllText(file, config);
			AppDomainSetup setup = new AppDomainSetup();
			setup.ApplicationBase = BinDir;
			setup.ConfigurationFile = file;
			AppDomain domain = AppDomain.CreateDomain("config-" + Guid.NewGuid().ToString("N"), null, setup);
			try {
				for(int i = 0; i < data.Length; i++)
					domain.SetData("arg" + i, data[i]);
				domain.DoCallBack(action);
			} finally {
				AppDomain.Unload(domain);
			}
		}

		public static T Arg<T>(int i) { return (T)AppDomain.CurrentDomain.GetData("arg" + i); }

		/// <summary>Waits until the file exists and holds the text; returns its content.</summary>
		public static string WaitForFile(string dir, string pattern, string text)
		{
			string content = "";
			for(int i = 0; i < 100; i++) {
				if(Directory.Exists(dir))
					foreach(string file in Directory.GetFiles(dir, pattern)) {
						using(StreamReader reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
							content = reader.ReadToEnd();
						if(content.Contains(text))
							return content;
					}
				Thread.Sleep(100);
			}
			return content;
		}
	}

	/// <summary>mono PROGRAM ARGS in a folder made by Server.Prepare, its output collected.</summary>
	class Running : IDisposable
	{
		public readonly Process Process;
		readonly StringBuilder output = new StringBuilder();

		public Running(string dir, string program, string args, string env = null)
		{
			ProcessStartInfo info = new ProcessStartInfo("mono", "--debug " + program + " " + args);
			info.WorkingDirectory = dir;
			info.UseShellExecute = false;
			info.RedirectStandardInput = true;
			info.RedirectStandardOutput = true;
			info.RedirectStandardError = true;
			if(env != null)
				info.EnvironmentVariables["MONO_EVENTLOG_TYPE"] = env;
			Process = new Process();
			Process.StartInfo = info;
			Process.OutputDataReceived += (s, e) => { lock(output) output.AppendLine(e.Data); };
			Process.ErrorDataReceived += (s, e) => { lock(output) output.AppendLine(e.Data); };
			Process.Start();
			Process.BeginOutputReadLine();
			Process.BeginErrorReadLine();
		}

		public string Output { get { lock(output) return output.ToString(); } }

		public bool WaitFor(string text, int seconds = 30)
		{
			for(int i = 0; i < seconds * 10 && !Output.Contains(text); i++) {
				if(Process.HasExited && !Output.Contains(text)) {
					Process.WaitForExit();
					return Output.Contains(text);
				}
				Thread.Sleep(100);
			}
			return Output.Contains(text);
		}

		/// <summary>Stops a console-mode server with q + ENTER.</summary>
		public string Quit()
		{
			Process.StandardInput.WriteLine("q");
			Process.WaitForExit(30000);
			return Output;
		}

		public void Dispose()
		{
			if(!Process.HasExited)
				Process.Kill();
		}
	}
}

namespace Syslog.Tests
{
	using System.Collections;
	using Syslog.Relay;

	/// <summary>A relay plugin that keeps what it is given, to see where the relay routes.</summary>
	public class RecordingPlugin : ISyslogRelayPlugin
	{
		public static readonly ArrayList Received = new ArrayList();
		readonly string config;
		public RecordingPlugin(string config) { this.config = config; }
		public void Process(SyslogInfo syslog)
		{
			if(config == "slow")
				Thread.Sleep(300);
			lock(Received) Received.Add(config + ":" + syslog.Message.CONTENT);
		}
		public string Name { get { return "recording"; } }
		public void Dispose() { }
	}

	static class Relaying
	{
		public const string Settings = "<defaultEncoding name=\"utf-8\" /><errorPacket rule=\"Drop\" />";
		public const string PassAll = "<assembly id=\"all\" type=\"Syslog.Relay.Filter.PriorityFilter\" name=\"mlog_relay\"><priority severity=\"Debug\" /></assembly>";

		public static string Config(string plugins = "", string filters = PassAll, string writers = "", string settings = Settings, string listener = "")
		{
			return Server.Config("<syslogConfig><settings>" + settings + "</settings><listener>" + listener + "</listener><relay><plugin>" + plugins
				+ "</plugin><filters>" + filters + "</filters></relay><collector><modules>" + writers + "</modules></collector></syslogConfig>");
		}

		/// <summary>A packet as the UDP listener makes it.</summary>
		public static SyslogPacket Packet(string text, string from = "127.0.0.1", int port = 5000, DateTime received = default(DateTime))
		{
			SyslogPacket packet = new SyslogPacket();
			packet.SetPacketString(text, Encoding.UTF8);
			packet.LocalEndPoint = new IPEndPoint(IPAddress.Loopback, 514);
			packet.RemoteEndPoint = new IPEndPoint(IPAddress.Parse(from), port);
			if(received != default(DateTime))
				packet.ReceivedDateTime = received;
			return packet;
		}
	}
}
