using System;
using System.Threading;
using System.Diagnostics;

namespace Syslog {
	/// <summary>
	/// 非同期呼出しを行うクラス
	/// </summary>
	public class AsyncInvoke {
		/// <summary>
		/// 非同期呼出しの対象となるメソッドの情報を持ったクラス
		/// </summary>
		private class TargetInfo{
			/// <summary>呼出し対象</summary>
			internal readonly Delegate	Target;
			/// <summary>引数</summary>
			internal readonly object[]	Args;
			
			/// <summary>
			/// 初期化を行う．
			/// </summary>
			/// <param name="d">代理</param>
			/// <param name="args">引数</param>
			internal TargetInfo(Delegate d, object[] args){
				// The argument array is kept by reference, so changes made to it before the queued
				// call runs are seen by that call.
				Target = d;
				Args = args;
			}
		}

		/// <summary>
		/// 非同期呼出し
		/// </summary>
		public static void AsyncDynamicInvoke(Delegate d, params object[] args){
			//ThreadPoolを使ってキューに呼出しを詰める
			ThreadPool.QueueUserWorkItem( dynamicInvoke, new TargetInfo(d, args) );
		}
		
		/// <summary>
		/// One callback instance is shared by every queued call. Calls run on pool threads with no
		/// guaranteed order.
		/// </summary>
		static WaitCallback	dynamicInvoke = new WaitCallback(DynamicInvoke);

		/// <summary>
		/// デリゲートを非同期で呼出した時の処理
		/// </summary>
		/// <param name="args"></param>
		private static void DynamicInvoke(object args){
			// Any exception from the target is written to debug output and dropped, so it never
			// leaves the pool thread and the caller never sees it.
			try{
				TargetInfo d = (TargetInfo)args;
				d.Target.DynamicInvoke(d.Args);
			}catch(Exception e){
				Debug.WriteLine(e);
			}
		}
	}
}
