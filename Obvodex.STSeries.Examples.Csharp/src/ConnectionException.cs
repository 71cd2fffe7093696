/*
 * Exception that Start raises when no pad is found or opening fails.
 */
using System;

namespace Obvodex.STSeries.Examples.Csharp
{
	public class ConnectionException:Exception
	{
			//constructors
		public ConnectionException()
		{
	
		}
		/// <summary>
		/// Hands the text to Exception so Message returns it.
		/// </summary>
		public ConnectionException(string s):base(s)
		{
		}
	}
}
