/*
 * Constructing it echoes each standard-input line to the console, with no newline added, in a loop
 * that has no exit condition.
 */
using	System;
using	System.IO;
using	System.Net.Sockets;

namespace Syslog.Test
{
	public class ThirdProxy
	{
		public ThirdProxy()
		{
			using( StreamReader		reader = new StreamReader(Console.OpenStandardInput()))
			{
				do
				{
					Console.Write( reader.ReadLine() );
				}while( true );
			}
		}
	}

}
