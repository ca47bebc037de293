/*
 * A serializable object that records its construction time as a local-time string, returned by
 * GetTimestamp.
 */
using	System;

namespace Syslog.Test
{
	[Serializable]
	public class MessageBody
	{
		public MessageBody()
		{
			Timestamp = DateTime.Now.ToString();
		}

		string Timestamp = null;

		public string GetTimestamp()
		{
			return Timestamp;
		}
	}
}
