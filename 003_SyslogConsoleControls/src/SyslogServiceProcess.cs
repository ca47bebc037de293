using System;
using System.ServiceProcess;
using Microsoft.Win32;

namespace Syslog.Console.Controls
{
	/// <summary>
	/// Managed Syslog Server サービスを表現するクラスを提供します。
	/// </summary>
	public class SyslogServiceProcess
	{
		/// <summary>
		/// "." names the local computer for ServiceController.
		/// </summary>
		private const string LocalMachineName = ".";
		private const string ServiceID = "mLogServer";
		private const string ServiceRegistryKey =
			@"SYSTEM\CurrentControlSet\Services\mLogServer";
		/// <summary>
		/// This DWORD under the service key holds the start type, for example 2 for automatic, 3
		/// for manual and 4 for disabled.
		/// </summary>
		private const string StartupModeRegistryKey = "Start";

		/// <summary>
		/// Managed Syslog Server サービスを制御するための
		/// ServiceController クラスのインスタンスを参照します。
		/// </summary>
		private ServiceController ServiceProcess = null;

		/// <summary>
		/// 操作対象のコンピュータの HKEY_LOCAL_MACHINE を参照します。
		/// </summary>
		private RegistryKey MachineRegistry = Registry.LocalMachine;

		/// <summary>
		/// ローカルコンピュータの Managed Syslog Server サービスの
		/// プロセス情報を取得する SyslogServiceProcess クラスの
		/// 新しいインスタンスを初期化します。
		/// </summary>
		public SyslogServiceProcess()
		{
			GetServiceProcess(LocalMachineName);
		}

		/// <summary>
		/// 指定されたコンピュータの Managed Syslog Server サービスの
		/// プロセス情報を取得する SyslogServiceProcess クラスの
		/// 新しいインスタンスを初期化します。 
		/// </summary>
		/// <param name="machineName">
		/// 操作対象のサーバーのコンピュータ名（例："SRV1"）。
		/// ローカルコンピュータの場合は"."を指定してください。
		/// </param>
		public SyslogServiceProcess(string machineName)
		{
			GetServiceProcess(machineName);
		}

		/// <summary>
		/// サービスの現在の状態を表す値を取得します。
		/// </summary>
		public ServiceControllerStatus Status
		{
			get { return this.ServiceProcess.Status; }
		}

		/// <summary>
		/// Managed Syslog Server サービスのスタートアップの種類を
		/// 表す ServiceStartupMode 値を取得または設定します。
		/// </summary>
		public ServiceStartupMode StartupMode
		{
			get
			{
				// Reads the registry of the machine the instance was built for. A missing key
				// means the service is not installed there.
				using (RegistryKey key = 
					this.MachineRegistry.OpenSubKey(ServiceRegistryKey))
				{
					if (key == null)
						throw new InvalidOperationException("サービスがインストールされていません。");
					// Unboxing works only because the stored value is an int and
					// ServiceStartupMode converts to and from int, as the setter shows.
					return (ServiceStartupMode)
						key.GetValue(StartupModeRegistryKey);
				}
			}
			set
			{
				using (RegistryKey key =
					this.MachineRegistry.OpenSubKey(ServiceRegistryKey, true))
				{
					// The int is written as a DWORD, matching what the getter unboxes.
					key.SetValue(StartupModeRegistryKey, (int)value);
					key.Flush();
				}
			}
		}

		/// <summary>
		/// サービスを開始します。
		/// </summary>
		public void Start()
		{
			this.ServiceProcess.Start();
			// ServiceController caches its status, so each control call refreshes it to report at
			// least the pending state at once.
			this.Refresh();
		}

		/// <summary>
		/// 引数を指定してサービスを開始します。
		/// </summary>
		/// <param name="args">
		/// サービスの起動時に渡すパラメータを格納する String 配列を指定します。
		/// </param>
		public void Start(string[] args)
		{
			this.ServiceProcess.Start(args);
			this.Refresh();
		}

		/// <summary>
		/// サービスを停止します。
		/// </summary>
		public void Stop()
		{
			this.ServiceProcess.Stop();
			this.Refresh();
		}

		/// <summary>
		/// 一時停止できるサービスを一時停止します。
		/// </summary>
		public void Pause()
		{
			this.ServiceProcess.Pause();
			this.Refresh();
		}

		/// <summary>
		/// 一時停止しているサービスをそのサービスが一時停止する前の通常動作に戻します。
		/// </summary>
		public void Continue()
		{
			this.ServiceProcess.Continue();
			this.Refresh();
		}

		/// <summary>
		/// サービスの最新情報を取得します。
		/// </summary>
		public void Refresh()
		{
			this.ServiceProcess.Refresh();
		}

		private void GetServiceProcess(string machineName)
		{
			// The constructor does not check that the service exists. A missing service shows up
			// as InvalidOperationException when Status is first read.
			this.ServiceProcess = new ServiceController(ServiceID, machineName);
			if (this.ServiceProcess.ServiceName == ServiceID)
			{
			}
			if (machineName != LocalMachineName)
				this.MachineRegistry = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, machineName);
		}

	}

}
