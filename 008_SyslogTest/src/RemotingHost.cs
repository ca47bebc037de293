/*
 * Registers a TCP channel on port 5050 and publishes SyslogInfo at the "Realtime" URI in
 * SingleCall mode, so each remote call gets a new instance.
 */
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting;

namespace Syslog.Test
{
	public class RemotingHost
	{
		public RemotingHost()
		{
			// サーバに接続しようとしているオブジェクトに対応するWKNTを登録します 
			TcpChannel	RemotingChannel = new TcpChannel(5050);
			ChannelServices.RegisterChannel(RemotingChannel);
			RemotingConfiguration.RegisterWellKnownServiceType ( typeof(SyslogInfo),
																"Realtime",
																WellKnownObjectMode.SingleCall
																);
		}
	}
}
