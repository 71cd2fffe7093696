using System;
using System.Threading;

namespace Obvodex.STSeries.Examples.Csharp
{
	/// <summary>
	/// Opens the first pad, prints its touches and card swipes until it is unplugged or Enter is
	/// pressed, then saves the signature to the desktop.
	/// </summary>
	public static class Program
	{
		public static int Main()
		{
			STSeriesExample example = new STSeriesExample();
			example.RegisterForCoordinateReceivedEvent(null, (sender, e) =>
				Console.WriteLine("region {0} x {1} y {2} {3}", e.RegionNumber, e.SigPoint.X, e.SigPoint.Y, e.SigPoint.SwitchStatus));
			example.RegisterForSwipeReceivedEvent(null, (sender, e) =>
				Console.WriteLine("swipe track1 [{0}] track2 [{1}] track3 [{2}]", e.CardSwipe.TrackOneContent, e.CardSwipe.TrackTwoContent, e.CardSwipe.TrackThreeContent));
			try
			{
				example.Start();
			}
			catch (ConnectionException ex)
			{
				Console.WriteLine(ex.Message);
				return 1;
			}

			bool enterPressed = false;
			new Thread(() => enterPressed = Console.ReadLine() != null) { IsBackground = true }.Start();
			while (example.DeviceIsOpened && !enterPressed)
				Thread.Sleep(100);

			example.Stop();
			example.SaveSignatureToDesktop();
			return 0;
		}
	}
}
