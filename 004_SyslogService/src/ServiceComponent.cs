/*
 * Runs the syslog receive-and-relay loop on its own thread and lets the service host start, pause,
 * continue and stop it. Control goes through the static ServiceRunState: the public methods write
 * Status and set Signal, and ProcessingLoop reads Status on every pass. Start must run first,
 * since it creates the thread and sets Status to OnStart. A failure in the loop is stored so
 * WaitStateChange can rethrow it on the caller's thread.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace Syslog.Service
{
	/// <summary>
	/// Syslog サービスのコンポーネントです。
	/// </summary>
	public class ServiceComponent : IDisposable
	{
		private Thread ServiceThread;
		/// <summary>
		/// Timeout for each GetPacket call, one second, so an idle loop still rechecks Status at
		/// least that often.
		/// </summary>
		private TimeSpan BlockingTime = new TimeSpan(0,0,1);
		private System.Exception exception;

		#region プライベート メソッド

		protected internal void ProcessingLoop()
		{
			Trace.WriteLine("Initializing RelayController...", "Syslog.Service.ServiceComponent");
			try // 'try'ブロックでの'catch(Exception e)'節からすべてのエラーを捕捉します
			{
				// The relay controller is created before the listener and disposed after it, so
				// packets drained at shutdown can still be relayed.
				using(Relay.RelayController relayController = new Relay.RelayController())
				{
					Trace.WriteLine("Initializing ListenerController...", "Syslog.Service.ServiceComponent");
					using(Listener.ListenerController listenerController = new Listener.ListenerController())
					{
						// Publishes the listener's event as the shared Signal, which Pause,
						// Continue and Dispose set to wake the pause wait below.
						ServiceRunState.Signal = listenerController.WaitSignal;
						while(ServiceRunState.Status != ServiceStatus.OnStop)
						{
							// OnPause pauses the listener and blocks on Signal; OnContinue resumes
							// it and sets Status back to OnStart; any other value, including
							// OnConfigurationChanged, receives and relays at most one packet.
							switch(ServiceRunState.Status)
							{
								case ServiceStatus.OnPause:
									listenerController.Pause();
									Trace.WriteLine("Paused.", "Syslog.Service.ServiceComponent");
									ServiceRunState.Signal.WaitOne();
									break;

								case ServiceStatus.OnContinue:
									listenerController.Continue();
									ServiceRunState.Status = ServiceStatus.OnStart;
									Trace.WriteLine("Continued.", "Syslog.Service.ServiceComponent");
									break;

								default:
									// 受信処理
									SyslogPacket packet = listenerController.GetPacket(this.BlockingTime);

									// 中継処理
									if(packet != null)
										relayController.Relay(packet);

									// CPU 時間を手放す
									Thread.Sleep(0);
									break;
							}
						}

						// 受信停止処理: ソケットを閉じ, 受信キューから繋留分を排出する
						listenerController.Close();

						// Drains packets still queued after the socket closed, calling GetPacket
						// with a zero timeout until it returns null.
						while(true)
						{
							SyslogPacket packet = listenerController.GetPacket(0);
							if(packet == null)
								break;
							else
								relayController.Relay(packet);
						}
					}
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLine("Main Processing Loop Error.", "Syslog.Service.ServiceComponent");
				lock(this)
				{
					this.exception = ex;
				}
			}
			Trace.WriteLine("Shutdowned.", "Syslog.Service.ServiceComponent");
		}

		#endregion

		#region パブリック メソッド

		public void Start()
		{
			#region Trace
			Trace.WriteLine("Starting...", "Syslog.Service.ServiceComponent");
			#endregion

			// メイン処理スレッド生成
			this.ServiceThread = new Thread(new ThreadStart(this.ProcessingLoop));
			this.ServiceThread.IsBackground = false;
			this.ServiceThread.Name = "Syslog Server Main Service Thread";
			this.ServiceThread.Priority = System.Threading.ThreadPriority.Highest;
			// Must be set before the thread starts: Status defaults to OnStop, so otherwise the
			// loop would exit at once.
			ServiceRunState.Status = ServiceStatus.OnStart;
			// メイン処理開始
			try
			{
				this.ServiceThread.Start();
				#region Trace
				Trace.WriteLine("Starting Main Processing Loop...", "Syslog.Service.ServiceComponent");
				#endregion
			}
			catch (Exception ex)
			{
				#region Debug
				Debug.Assert(false, "メイン処理スレッドの生成に失敗しました", ex.ToString());
				#endregion
				#region Trace
				Trace.WriteLine("メイン処理スレッドの生成に失敗しました!", "Syslog.Service.ServiceComponent");
				Trace.Indent();
				Trace.WriteLine(ex, "Syslog.Service.ServiceComponent");
				Trace.Unindent();
				#endregion
				throw ex;
			}
			// Blocks the caller until the thread reaches a wait, e.g. inside GetPacket, or
			// rethrows the loop's exception if the thread has already ended.
			this.WaitStateChange();
			#region Trace
			Trace.WriteLine("Main Processing Loop Started.", "Syslog.Service.ServiceComponent");
			#endregion
		}

		public void Stop()
		{
			this.Dispose();
		}
		public void Continue()
		{
			#region Trace
			Trace.WriteLine("Continuing...", "Syslog.Service.ServiceComponent");
			#endregion
			ServiceRunState.Status = ServiceStatus.OnContinue;
			ServiceRunState.Signal.Set();
			this.WaitStateChange();
		}

		public void Pause()
		{
			#region Trace
			Trace.WriteLine("Pausing...", "Syslog.Service.ServiceComponent");
			#endregion
			ServiceRunState.Status = ServiceStatus.OnPause;
			ServiceRunState.Signal.Set();
			this.WaitStateChange();
		}

		public void Dispose()
		{
			#region Trace
			Trace.WriteLine("Shutdowning...", "Syslog.Service.ServiceComponent");
			#endregion
			ServiceRunState.Status = ServiceStatus.OnStop;
			if(this.ServiceThread == null)
			{
				#region Debug
				Debug.Assert(false, "メイン処理スレッドが存在しません");
				#endregion
			}
			else
			{
				if(this.ServiceThread.IsAlive)
				{
					ServiceRunState.Signal.Set();
					// OnStop, set above, makes the loop exit and drain, and Signal.Set wakes it if
					// paused; draining gets 15 seconds, then the thread is aborted and given 5
					// more.
					if(!this.ServiceThread.Join(new TimeSpan(0,0,15))) // 15 秒経つまで
					{
						this.ServiceThread.Abort();
						Thread.Sleep(0);
						this.ServiceThread.Join(new TimeSpan(0,0,5));
						#region Trace
						Trace.WriteLine("受信キューに残っているメッセージを処理し切れませんでした。", "Syslog.Service.ServiceComponent");
						#endregion
					}
				}
				else
				{
					this.ServiceThread.Abort();
					Thread.Sleep(0);
					this.ServiceThread.Join(new TimeSpan(0,0,10));
				}
			}
		}

		#endregion

		#region プロパティ

		/// <summary>
		/// Polls once a second for up to 20 seconds: true as soon as the thread is waiting,
		/// sleeping or joining, false if it never is, and it throws the stored exception if the
		/// thread has ended.
		/// </summary>
		private bool WaitStateChange()
		{
			for(int i = 0; i < 20; i++)
			{
				Thread.Sleep(1000);
				if(!this.ServiceThread.IsAlive)
				{
					#region Debug
					Debug.Assert(false, "メイン処理スレッドが異常終了しました", exception.ToString());
					#endregion
					#region Trace
					Trace.WriteLine("メイン処理スレッドが異常終了しました!", "Syslog.Service.ServiceComponent");
					Trace.Indent();
					Trace.WriteLine(this.exception, "Syslog.Service.ServiceComponent");
					Trace.Unindent();
					#endregion
					throw this.exception;
				}
				if((this.ServiceThread.ThreadState & System.Threading.ThreadState.WaitSleepJoin) != 0)
					return true;
			}
			return false;
		}
		#endregion
	}
}
