/*
 * Serves as the process entry point and the Windows service host for the syslog server. Main
 * either runs the service from a console, calling OnStart and OnStop itself around a wait for a
 * quit line, or hands a new instance to ServiceBase.Run so the service control manager drives it.
 * The OnStart, OnStop, OnPause, OnContinue and OnShutdown overrides forward to one
 * ServiceComponent, which OnStart creates, so OnStart has to come first. A --trace argument adds a
 * console trace listener for the life of the service.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceProcess;
using System.Runtime.InteropServices;

namespace Syslog.Service
{
	/// <summary>
	/// Syslog サービスの制御機構を提供します。
	/// </summary>
	/// <remarks>
	/// 
	/// Syslog サービスは以下の要件を満たさねばならない:
	/// 1. 少なくとも 1 分ごとに (WaitHint = Service Host Timeout = 1 minute)
	///		再開ポイントの変更, サービスの現在のステータス変更, or 「処理中」の End-to-end メッセージをサービスが制御プログラムへ送る。
	///	2. InitialDelay (a multiple of 1 minute) やサービス コンストラクタの周期的な呼び出しのためにサービスを隔離する。
	///
	/// テストケース:
	/// 1. サービス開始 (nmlogctl.exe --console?)
	/// 2. syslogd の送信を制御
	/// 3. サービス停止
	///
	/// </remarks>
	/// <see cref="http://support.microsoft.com/default.aspx?scid=kb;EN-US;q326199"/>
	/// <see cref="ms-xhelp?id='fx'&amp;namespace=vsnetfx&amp;lcid=1033&amp;TopicVersion=v1.1.4322&amp;topic=/cpref/html/T_System_Diagnostics_Debugger.htm"/>
	public class ServiceController : System.ServiceProcess.ServiceBase
	{
		#region アプリケーション定義の定数
		/// <summary>
		/// Shared with ProjectInstaller so the installed service name matches the ServiceName set
		/// here.
		/// </summary>
		internal static readonly string SyslogServiceName = "mLogServer";
		private const string ConsoleHelpSwitch1 = @"/?";
		private const string ConsoleHelpSwitch2 = @"-?";
		private const string ConsoleHelpSwitch3 = @"--?";
		private const string ConsoleModeSwitch = @"--console";
		private const string ConsoleTraceModeSwitch = @"--trace";
		/// <summary>
		/// Typing this, in any case, and then ENTER ends console mode.
		/// </summary>
		private const string ConsoleExitKey = @"q";
		#endregion

		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;
		// Syslog サービスのメイン処理スレッド
		private ServiceComponent service = null;
		// Syslog サービスの ServiceController コンストラクタで設定する ConsoleListener の参照
		private TextWriterTraceListener ConsoleListener = null;

		public ServiceController()
		{
			// この呼び出しは、コンポーネント デザイナで必要です。
			InitializeComponent();
		}

		/// <summary>
		/// コンソールまたはサービスとしてのエントリポイントです。
		/// </summary>
		/// <param name="args">エントリポイントを呼び出したシェルから渡される引数</param>
		static void Main( string[] args )
		{
			string Notice = String.Format("Managed Syslog Server, {0}", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());
			Console.WriteLine();
			Console.WriteLine(Notice);
			Console.WriteLine();
			Console.WriteLine("Copyright (C) 2004 Sample Authors. All rights reserved.");
			Console.WriteLine("この作品は、クリエイティブ・コモンズの帰属 - 非営利ライセンスの下でライセンスされています。この使用許諾条件を見るには、http://creativecommons.org/licenses/by-nc/1.0/ をチェックするか、クリエイティブ･コモンズに郵便にてお問い合わせください。住所は：559 Nathan Abbott Way, Stanford, California 94305, USA です。");
			Console.WriteLine();

			bool ConsoleMode = false;

			// Switches are compared in lower case. A help switch prints usage and returns at once,
			// even after --console; other arguments are ignored here, but the whole array still
			// reaches OnStart.
			foreach(string param in args)
			{
				switch(param.ToLower())
				{
					case ConsoleModeSwitch:
						ConsoleMode = true;
						break;
					case ConsoleHelpSwitch1:
					case ConsoleHelpSwitch2:
					case ConsoleHelpSwitch3:
						Console.WriteLine();
						Console.WriteLine(@"mlog_ctl.exe --console --trace -?");
						Console.WriteLine();
						Console.WriteLine("\t--console:\tサービスをコンソールから起動します");
						Console.WriteLine("\t--trace:\tコンソールにトレースメッセージを表示します");
						Console.WriteLine("\t-?\tコマンドライン ヘルプを表示します");
						return;
				}
			}

			if(ConsoleMode)
			{
				try
				{
					ServiceController instance = new ServiceController();
					// Called directly with the command-line arguments, so in console mode
					// ParseArgument sees --trace.
					instance.OnStart(args);

					Console.WriteLine();
					Console.WriteLine("Managed Syslog Server Started.");
					// The wait loop below ends on a line equal to q in any case, or when ReadLine
					// returns null because standard input has closed.
					Console.WriteLine(string.Format("Press the \"{0}\" + ENTER key for stopping this service.", ConsoleExitKey));

					// 標準入力が終わったときも停止する
					while((Console.ReadLine() ?? ConsoleExitKey).ToLower() != ConsoleExitKey)
					{
					}
					Console.WriteLine();
					instance.OnStop();

					Console.WriteLine();
					Console.WriteLine("Managed Syslog Server Stopped.");
				}
				catch(Exception ex)
				{
					// Any failure in start or stop, including an exception rethrown from
					// ServiceComponent, is printed instead of escaping Main.
					Console.WriteLine(ex.ToString());
				}
			}
			else
			{
				// In service mode the service control manager calls the overrides, and OnStart
				// gets the service's start parameters rather than this command line.
				System.ServiceProcess.ServiceBase[] ServicesToRun;
			
				// 単一プロセスで、ユーザサービスは複数実行可能です。
				// 独自のコードを追加して、必要ならサービスでスレッドを開始できます。
				ServicesToRun = new System.ServiceProcess.ServiceBase[] { new ServiceController() };

				// サービスの開始
				ServiceBase.Run(ServicesToRun);
			}
		}

		/// <summary> 
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.CanHandlePowerEvent = false;
			this.CanPauseAndContinue = true;
			this.CanShutdown = true;
			this.ServiceName = ServiceController.SyslogServiceName;
		}

		/// <summary> 
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				// Disposing the component stops its thread, with the drain-or-abort timeouts of
				// ServiceComponent.Dispose.
				if(this.service != null)
				{
					this.service.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region サービス処理

		/// <summary>
		/// サービスの開始
		/// </summary>
		protected override void OnStart(string[] args)
		{
			#region Tracing Parameters
			// Parsed before any tracing, so that a --trace listener gets the first messages below.
			ParseArgument(args);
			#endregion
			#region Tracing Listener Opening
			if(this.ConsoleListener != null)
				Trace.Listeners.Add(this.ConsoleListener);
			#endregion
			#region Trace
			Trace.WriteLine(String.Format("Trace started in {0}.", System.DateTime.Now.ToString()));
			Trace.WriteLine("Managed Syslog Server Begin OnStart()", "Syslog.Service.ServiceController");
			#endregion

			// サービスのメインロジック
			this.service = new ServiceComponent();
			// Returns once the main thread is waiting, or after about 20 seconds; it throws if the
			// thread has failed, and that fails the start.
			this.service.Start();

			#region Trace
			Trace.WriteLine("Managed Syslog Server End OnStart()", "Syslog.Service.ServiceController");
			#endregion
		}

		/// <summary>
		/// サービスの停止
		/// </summary>
		protected override void OnStop()
		{
			#region Trace
			// The Stop call below can block for about 20 seconds while the main thread drains and
			// ends.
			Trace.WriteLine("Managed Syslog Server Begin OnStop()", "Syslog.Service.ServiceController");
			#endregion

			// サービスのメインロジック
			this.service.Stop();

			#region Trace
			Trace.WriteLine("Managed Syslog Server End OnStop()", "Syslog.Service.ServiceController");
			Trace.WriteLine(String.Format("Trace stopped in {0}.", System.DateTime.Now.ToString()));
			#endregion
			#region Tracing Listener Closing
			// Removes only the listener that OnStart added and leaves the other trace listeners in
			// place.
			if(this.ConsoleListener != null)
				Trace.Listeners.Remove(this.ConsoleListener);
			#endregion
		}

		/// <summary>
		/// オペレーティング システムのシャット ダウン時に実行される処理
		/// </summary>
		protected override void OnShutdown()
		{
			#region Trace
			Trace.WriteLine("Managed Syslog Server Begin OnShutdown()", "Syslog.Service.ServiceController");
			#endregion

			// Shutdown takes the full stop path, so the same drain and timeouts apply.
			this.OnStop();

			#region Trace
			Trace.WriteLine("Managed Syslog Server End OnShutdown()", "Syslog.Service.ServiceController");
			Trace.WriteLine(String.Format("Trace stopped in {0}.", System.DateTime.Now.ToString()));
			#endregion
		}

		protected override void OnContinue()
		{
			#region Trace
			Trace.WriteLine("Managed Syslog Server Begin OnContinue()", "Syslog.Service.ServiceController");
			#endregion

			// サービスのメインロジック
			this.service.Continue();

			#region Trace
			Trace.WriteLine("Managed Syslog Server End OnContinue()", "Syslog.Service.ServiceController");
			#endregion
		}

		protected override void OnPause()
		{
			#region Trace
			Trace.WriteLine("Managed Syslog Server Begin OnPause()", "Syslog.Service.ServiceController");
			#endregion

			// サービスのメインロジック
			this.service.Pause();

			#region Trace
			Trace.WriteLine("Managed Syslog Server End OnPause()", "Syslog.Service.ServiceController");
			#endregion
		}

		/// <summary>
		/// CanHandlePowerEvent is false in InitializeComponent, so the service control manager
		/// sends no power events; this only traces the status and returns the base result.
		/// </summary>
		protected override bool OnPowerEvent(System.ServiceProcess.PowerBroadcastStatus powerStatus)
		{
			#region Trace
			Trace.WriteLine("Managed Syslog Server OnPowerEvent()", "Syslog.Service.ServiceController");
			Trace.Indent();
			Trace.WriteLine(powerStatus.ToString());
			#endregion

			return base.OnPowerEvent (powerStatus);
		}

#endregion

		#region CommandLIneParameters

		/// <summary>
		/// Only --trace is recognised; each time it replaces ConsoleListener with a new listener on
		/// Console.Out, so repeating the switch still adds one listener.
		/// </summary>
		private void ParseArgument(string[] args)
		{
			foreach(string param in args)
			{
				switch(param.ToLower())
				{
					case ConsoleTraceModeSwitch:
						this.ConsoleListener = new TextWriterTraceListener(Console.Out);
						break;
				}
			}
		}

		#endregion
	}
}
