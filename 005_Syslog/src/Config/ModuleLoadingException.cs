using System;
using System.Runtime.Serialization;

namespace Syslog.Config {
	/// <summary>
	/// モジュールがロードできなかったときに発生する例外
	/// </summary>
	public class ModuleLoadingException : ApplicationException{

		/// <summary>
		/// 初期化を行う．
		/// </summary>
		public ModuleLoadingException() : base() {}

		/// <summary>
		/// 初期化を行う．
		/// </summary>
		/// <param name="message"></param>
		public ModuleLoadingException(String message) : base(message) {}

		/// <summary>
		/// 初期化を行う．
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public ModuleLoadingException(SerializationInfo info, StreamingContext context) : base(info, context){}

		/// <summary>
		/// 初期化を行う．
		/// </summary>
		/// <param name="message"></param>
		/// <param name="innerException"></param>
		public ModuleLoadingException(String message, Exception innerException) : base(message, innerException){}
	}
}
