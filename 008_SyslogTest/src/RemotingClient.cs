using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting;

namespace Syslog.Test
{
	public class RemotingClient
	{
		/// <summary>
		/// Listens on TCP 5051 and routes every new SyslogInfo to the host's "Realtime" on 5050; a
		/// second instance in one process fails because the channel is already registered.
		/// </summary>
		public RemotingClient()
		{
			// サーバに接続しようとしているオブジェクトに対応するWKNTを登録します 
			TcpChannel	RemotingChannel = new TcpChannel(5051);
			ChannelServices.RegisterChannel(RemotingChannel);
			RemotingConfiguration.RegisterWellKnownClientType ( typeof(SyslogInfo), "tcp://localhost:5050/Realtime" );
		}
	}
}
