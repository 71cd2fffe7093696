/*
 * Drives the ST series device and the example wrapper against scripted simulated pads, and checks
 * the events they raise. Each test fills a PadList with a model name and a script of steps: waits,
 * touches given as region, x, y and pen state, a swipe whose tracks are split on "|", and an
 * unplug. It then opens or starts a device and uses PadList.WaitFor to block until an event
 * handler sets the awaited condition. Last, it asserts on what the handlers collected, and the
 * PadList is disposed when its using block ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Obvodex.STSeries;
using Obvodex.STSeries.Examples.Csharp;
using Xunit;

namespace Obvodex.STSeries.Tests
{
    public class InputTests
    {
        [Fact]
        public void TheExampleGetsTouchesAndASwipeAndSavesTheSignatureAfterTheUnplug()
        {
            using (PadList list = new PadList())
            {
                // The touch steps are reported in script order, so touches[1] is the second one,
                // at 30000,40000, and touches[3] and touches[4] are the region 3 down and up.
                list.Add("ST1550", "wait 300", "touch 2 10000 20000 down", "touch 2 30000 40000 down", "touch 2 30000 40000 up",
                    "touch 3 60000 60000 down", "touch 3 60000 60000 up", "swipe %B41^DOE^25?|;41=25?|", "wait 200", "unplug");
                string jpeg = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\Signature.jpeg";
                // Deleting any earlier file first means the File.Exists check at the end can only
                // pass if SaveSignatureToDesktop wrote it.
                File.Delete(jpeg);
                List<STSeriesExample.CoordinateReceivedEventArg> touches = new List<STSeriesExample.CoordinateReceivedEventArg>();
                List<STCardReader.CardSwipedEventArgs> swipes = new List<STCardReader.CardSwipedEventArgs>();
                STSeriesExample example = new STSeriesExample();
                example.RegisterForCoordinateReceivedEvent(this, (s, e) => touches.Add(e));
                example.RegisterForSwipeReceivedEvent(this, (s, e) => swipes.Add(e.CardSwipe));

                example.Start();
                // The scripted unplug closes the device, so once DeviceIsOpened turns false the
                // touches and the swipe before it have been played.
                PadList.WaitFor(() => !example.DeviceIsOpened);
                example.Stop();
                example.SaveSignatureToDesktop();

                Assert.False(example.DeviceIsOpened);
                Assert.Equal(new[] { 2, 2, 2, 3, 3 }, touches.ConvertAll(t => t.RegionNumber));
                Assert.Equal(30000, touches[1].SigPoint.X);
                Assert.Equal(40000, touches[1].SigPoint.Y);
                Assert.Equal(STSignaturePoint.InputDeviceStatus.PenTipSwitchFingerDown, touches[3].SigPoint.SwitchStatus);
                Assert.Equal(STSignaturePoint.InputDeviceStatus.PenTipSwitchFingerUp, touches[4].SigPoint.SwitchStatus);
                STCardReader.CardSwipedEventArgs swipe = Assert.Single(swipes);
                // The swipe text is split on "|" into tracks one and two; nothing follows the last
                // "|", so track three comes back as an empty string.
                Assert.Equal("%B41^DOE^25?", swipe.TrackOneContent);
                Assert.Equal(";41=25?", swipe.TrackTwoContent);
                Assert.Equal("", swipe.TrackThreeContent);
                Assert.Equal(STCardReader.CardFormat.Financial, swipe.CurrentCardFormat);
                Assert.True(File.Exists(jpeg));
            }
        }

        [Fact]
        public void StartWithNoPadFindsNoDigitizers()
        {
            // With OBVODEX_DEVICE_LIST cleared no pad is listed, so Start fails with a
            // ConnectionException instead of opening a device.
            Environment.SetEnvironmentVariable("OBVODEX_DEVICE_LIST", null);
            ConnectionException e = Assert.Throws<ConnectionException>(() => new STSeriesExample().Start());
            Assert.Equal("No digitizers found", e.Message);
        }

        [Fact]
        public void NoEventsArriveAfterStopReading()
        {
            using (PadList list = new PadList())
            {
                // The first touch comes before the 500 ms wait, and reading is stopped inside that
                // gap, so the later touches and the unplug must raise no events.
                list.Add("ST1550", "touch 2 1 1 down", "wait 500", "touch 2 2 2 down", "touch 3 3 3 up", "unplug");
                STSeriesDevice device = list.Open();
                int events = 0;
                device.RegisterForContainerSelectedEvent(this, (s, e) => events++);
                device.RegisterForButtonSelectedEvent(this, (s, e) => events++);
                device.RegisterForDeviceUnpluggedEvent(this, (s, e) => events++);

                device.StartReading();
                PadList.WaitFor(() => events == 1);
                device.StopReading();
                // Sleeping 800 ms outlasts the 500 ms scripted wait, so any event delivered after
                // StopReading would have pushed the count past 1 by now.
                Thread.Sleep(800);

                Assert.Equal(1, events);
                // The unplug step was never read, so the device is still open.
                Assert.True(device.IsOpened);
            }
        }

        [Fact]
        public void CoordinatePacketsComeBackOldestFirstWhileAListenerIsAdded()
        {
            using (PadList list = new PadList())
            {
                list.Add("ST1550", "touch 2 100 200 down", "touch 3 300 400 up", "touch 4 500 600 up", "touch 2 700 800 up");
                STSeriesDevice device = list.Open();
                int seen = 0;
                device.RegisterForContainerSelectedEvent(this, (s, e) => seen++);
                // The handler removes the button listener on its first call. Button events keep
                // coming, so seen still reaches 4 (two region 2 touches, region 3, region 4). The
                // region 4 packet, however, is missing from the queue read below.
                device.RegisterForButtonSelectedEvent(this, (s, e) => { seen++; device.RemoveButtonSelectedEventListener(); });
                device.AddContainerSelectedEventListener();
                device.AddButtonSelectedEventListener();
                Assert.Equal(1, device.IsRegisteredForContainerSelectedListener);

                device.StartReading();
                PadList.WaitFor(() => seen == 4);

                List<int> regions = new List<int>();
                List<int> xs = new List<int>();
                int region = 0;
                ISTSignaturePoint point = null;
                // GetCoordinatePacket returns queued packets oldest first through its ref
                // arguments: region 2 at x 100, region 3 at x 300, then region 2 at x 700.
                for (int i = 0; i < 3; i++)
                {
                    device.GetCoordinatePacket(ref region, ref point);
                    regions.Add(region);
                    xs.Add(point.X);
                }
                Assert.Equal(new[] { 2, 3, 2 }, regions);
                Assert.Equal(new[] { 100, 300, 700 }, xs);

                // The queue is empty after three reads; -5 is a sentinel, and seeing it unchanged
                // shows an empty read leaves the ref arguments as they were.
                region = -5;
                device.GetCoordinatePacket(ref region, ref point);
                Assert.Equal(-5, region);
                device.Close();
            }
        }

        [Fact]
        public void UnregisteredListenersGetNothing()
        {
            using (PadList list = new PadList())
            {
                list.Add("ST1550", "wait 300", "touch 2 1 1 down", "touch 3 1 1 up", "swipe A|B|C", "unplug");
                STSeriesDevice device = list.Open();
                int events = 0;
                // Handlers are kept in variables because unregistering takes the same delegate
                // instance that was registered.
                STNullDevice.ContainerSelectedEventHandler container = (s, e) => events++;
                STNullDevice.ButtonSelectedEventHandler button = (s, e) => events++;
                EventHandler unplugged = (s, e) => events++;
                STCardReader.CardSwipedEventHandler swiped = (s, e) => events++;
                bool closed = false;
                device.RegisterForContainerSelectedEvent(this, container);
                device.RegisterForButtonSelectedEvent(this, button);
                device.RegisterForDeviceUnpluggedEvent(this, unplugged);
                // This second unplug handler is never unregistered; it closes the device and sets
                // the flag the wait below watches.
                device.RegisterForDeviceUnpluggedEvent(this, (s, e) => { device.Close(); closed = true; });
                device.CardReader.RegisterForCardSwipedEvent(this, swiped);

                device.UnregisterForContainerSelectedEvent(this, container);
                device.UnregisterForButtonSelectedEvent(this, button);
                device.UnregisterForDeviceUnpluggedEvent(this, unplugged);
                device.CardReader.UnregisterForCardSwipedEvent(this, swiped);
                Assert.Equal(0, device.IsRegisteredForContainerSelectedEvent);
                Assert.Equal(0, device.IsRegisteredForButtonSelectedEvent);
                // Only the closing handler remains, so the unplug count is 1 while the other
                // counts drop to 0.
                Assert.Equal(1, device.IsRegisteredForDeviceUnpluggedEvent);

                device.StartReading();
                PadList.WaitFor(() => closed);

                Assert.True(closed);
                Assert.False(device.IsOpened);
                // The touches, the swipe and the unplug were all played, yet no unregistered
                // handler ran.
                Assert.Equal(0, events);
            }
        }
    }
}
