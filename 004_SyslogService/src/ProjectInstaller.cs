/*
 * Registers the syslog executable as an automatically started Windows service that runs as
 * LocalSystem and is named by ServiceController.SyslogServiceName. InitializeComponent adds the
 * process and service installers to Installers, so the base Install, Rollback and Uninstall drive
 * them. Each override then adds or removes a Description value in the service's registry key,
 * after the base call has created or removed the service.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Configuration.Install;
using System.ServiceProcess;
using Microsoft.Win32;

namespace Syslog.Service
{
	/// <summary>
	/// ProjectInstaller の概要の説明です。
	/// </summary>
	[RunInstaller(true)]
	public class ProjectInstaller : System.Configuration.Install.Installer
	{
		/// <summary>
		/// Formatted with the service name to give the service's key under HKEY_LOCAL_MACHINE, e.g.
		/// SYSTEM\CurrentControlSet\Services\mLogServer.
		/// </summary>
		private const string ServiceKeyPath = @"SYSTEM\CurrentControlSet\Services\{0}";
		private const string ServiceDescriptionKey = "Description";

		private System.ServiceProcess.ServiceProcessInstaller serviceProcessInstaller;
		private System.ServiceProcess.ServiceInstaller serviceInstaller;
		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ProjectInstaller()
		{
			// この呼び出しは、Component デザイナで必要です。
			InitializeComponent();
		}

		/// <summary> 
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region コンポーネント デザイナで生成されたコード 
		/// <summary> 
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.serviceProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
			this.serviceInstaller = new System.ServiceProcess.ServiceInstaller();
			// 
			// serviceProcessInstaller
			// 
			this.serviceProcessInstaller.Account = System.ServiceProcess.ServiceAccount.User;
			this.serviceProcessInstaller.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
			this.serviceProcessInstaller.Password = null;
			this.serviceProcessInstaller.Username = null;
			// 
			// serviceInstaller
			// 
			this.serviceInstaller.DisplayName = "Managed Syslog Server";
			this.serviceInstaller.ServiceName = ServiceController.SyslogServiceName;
			this.serviceInstaller.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
			// 
			// ProjectInstaller
			// 
			this.Installers.AddRange(new System.Configuration.Install.Installer[] {
																					   this.serviceProcessInstaller,
																					   this.serviceInstaller});

		}
		#endregion

		#region オーバーライド

		public override void Install(IDictionary stateSaver) 
		{
			base.Install(stateSaver);

			// Runs after base.Install, because the service key exists only once the service is
			// registered; an exception here is not caught, so it fails the install.
			using(RegistryKey key = Registry.LocalMachine.OpenSubKey(String.Format(ServiceKeyPath, this.serviceInstaller.ServiceName), true))
			{
				key.SetValue(ServiceDescriptionKey, "Syslog サービスを提供します。");
				key.Close();
			}
		}

		public override void Rollback(IDictionary savedState) 
		{
			base.Rollback(savedState);
			// DeleteValue is passed false so a missing value is not an error, and any other
			// failure is only logged so that rollback goes on.
			try
			{
				using(RegistryKey key = Registry.LocalMachine.OpenSubKey(String.Format(ServiceKeyPath, this.serviceInstaller.ServiceName), true))
				{
					key.DeleteValue(ServiceDescriptionKey, false);
					key.Close();
				}
			}
			catch(Exception ex)
			{
				this.Context.LogMessage(ex.ToString());
			}
		}

		public override void Uninstall(IDictionary savedState) 
		{
			base.Uninstall(savedState);
			try
			{
				using(RegistryKey key = Registry.LocalMachine.OpenSubKey(String.Format(ServiceKeyPath, this.serviceInstaller.ServiceName), true))
				{
					key.DeleteValue(ServiceDescriptionKey, false);
					key.Close();
				}
			}
			catch(Exception ex)
			{
				this.Context.LogMessage(ex.ToString());
			}
		}

		#endregion

	}
}
