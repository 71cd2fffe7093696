/*
 * Tests the workflow parser and the workflow phases that drive a simulated pad. Helpers write a
 * small bitmap and build Button elements. They also wrap phase markup in a Workflow root saved as
 * workflow.xml, which STSeriesWorkflowParser reads into phase objects. A phase is started with a
 * device and a completion callback and writes its image and regions to the pad; when one of its
 * buttons is lifted, it reports the next phase id, or -1 for none. Pad writes are picked out of
 * pad.Received and pad.Stored by their leading byte.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Obvodex.STSeries;
using Xunit;

namespace Obvodex.STSeries.Tests
{
    public class WorkflowTests
    {
        private static string Image(PadList list, string name)
        {
            string file = Path.Combine(list.Folder, name);
            // A white 40 by 16 bitmap with one black pixel at 0,0, saved as BMP; its size shows up
            // in the image write checked below.
            using (Bitmap bitmap = new Bitmap(40, 16))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                    g.Clear(Color.White);
                bitmap.SetPixel(0, 0, Color.Black);
                bitmap.Save(file, ImageFormat.Bmp);
            }
            return file;
        }

        private static string Button(string type, int left = 180)
        {
            // Every button shares right, top and bottom, and only left varies, 180 by default, so
            // a second button in a phase is given another left such as 10.
            return "<Button left='" + left + "' right='229' top='46' bottom='62' buttonType='" + type + "'/>";
        }

        private static List<ISTSeriesWorkflowPhase> Parse(PadList list, string phases)
        {
            string file = Path.Combine(list.Folder, "workflow.xml");
            // Each call overwrites the same workflow.xml, so only the latest markup is parsed.
            File.WriteAllText(file, "<Workflow>" + phases + "</Workflow>");
            return new STSeriesWorkflowParser().Parse(file);
        }

        [Fact]
        public void ATwoPhaseWorkflowRunsOnThePad()
        {
            using (PadList list = new PadList())
            {
                // Phase one's only button is region 3, so its lift reports 2. In phase two, region
                // 3 is AcceptSignature and region 4 ClearSignature, so the final region 3 lift
                // reports -1.
                STPad.Pad pad = list.Add("ST1550", "wait 400", "touch 3 1 1 down", "touch 3 1 1 up", "wait 400", "touch 4 1 1 up", "touch 3 1 1 up");
                List<ISTSeriesWorkflowPhase> phases = Parse(list,
                    "<Phase phaseId='1' nextPhaseId='2' previousPhaseId=''><Image file='" + Image(list, "one.bmp") + "' x='0' y='0'/>" + Button("NextScreen") + "</Phase>" +
                    "<Phase phaseId='2' nextPhaseId='' previousPhaseId='1'><Image file='" + Image(list, "two.bmp") + "' x='100' y='20'/>" + Button("AcceptSignature") + Button("ClearSignature", 10) + "</Phase>");
                // Phases come back in document order, so here phases[id - 1] is the phase with
                // that id.
                Assert.Equal(new[] { 1, 2 }, phases.Select(p => p.GetPhaseId()));
                STSeriesDevice device = list.Open();
                List<int> reported = new List<int>();
                // Declared as null first so the lambda can refer to itself when starting the next
                // phase.
                STSeriesWorkflowPhase.PhaseCompleteDelegate callback = null;
                callback = (sender, next) =>
                {
                    reported.Add(next);
                    // A positive id starts that phase with the same callback, and -1 ends the
                    // chain, leaving two reports.
                    if (next > 0)
                        phases[next - 1].StartPhase(device, callback);
                };

                phases[0].StartPhase(device, callback);
                device.StartReading();
                PadList.WaitFor(() => reported.Count == 2);

                Assert.Equal(new[] { 2, -1 }, reported);
                // Three writes start with byte 0x67. The stored one matches phase two's image: x
                // 100, y 20, width 40 and height 16, each as two bytes high byte first, followed
                // by 1.
                Assert.Equal(3, pad.Received.Count(r => r[0] == 0x67));
                Assert.Equal(new byte[] { 0x67, 0, 100, 0, 20, 0, 40, 0, 16, 1 }, pad.Stored(0x67).Take(10));
                byte[][] regionWrites = pad.Received.Where(r => r[0] == 0x72).ToArray();
                // Byte 1 of each write starting with 0x72 is a region number. Phase one writes 2
                // and its button 3, phase two writes 2, 3 and 4, so buttons are numbered from 3 in
                // document order. Byte 25 of the region 2 write is 0 in phase one and 1 in phase
                // two.
                Assert.Equal(new[] { 2, 3, 2, 3, 4 }, regionWrites.Select(r => (int)r[1]));
                Assert.Equal(0, regionWrites[0][25]);
                Assert.Equal(1, regionWrites[2][25]);
                // Finishing the last phase leaves no button handler registered on the device.
                Assert.Equal(0, device.IsRegisteredForButtonSelectedEvent);
                device.Close();
            }
        }

        [Fact]
        public void TheDefaultRegionsPhaseOpensThePadAndWritesItsRegions()
        {
            using (PadList list = new PadList())
            {
                STPad.Pad pad = list.Add("ST1550");
                // The manager hands the device back unopened, and the phase itself opens it.
                STSeriesDevice device = (STSeriesDevice)new STSeriesDevicesManager().GetSTSeriesDevice(0);
                int reported = 0;

                // This phase reports -1 before StartPhase returns, so no wait is needed.
                new STSeriesDefaultRegionsWorkflowPhase().StartPhase(device, (sender, next) => reported = next);

                Assert.True(device.IsOpened);
                Assert.Equal(-1, reported);
                // It writes regions 2 through 5 in writes starting with 0x72, plus five writes
                // starting with 0x71.
                Assert.Equal(new[] { 2, 3, 4, 5 }, pad.Received.Where(r => r[0] == 0x72).Select(r => (int)r[1]));
                Assert.Equal(5, pad.Received.Count(r => r[0] == 0x71));
            }
        }

        [Fact]
        public void TheParserRefusesAWorkflowMissingAPart()
        {
            // Each case leaves out exactly one required piece of a valid phase and maps to the
            // message the parser must throw.
            string image = "<Image file='a.bmp' x='0' y='0'/>";
            string links = " nextPhaseId='' previousPhaseId=''";
            Dictionary<string, string> cases = new Dictionary<string, string>
            {
                { "<Phase" + links + ">" + image + Button("NextScreen") + "</Phase>", "There must be 1 phaseId for each Phase" },
                { "<Phase phaseId='1'" + links + ">" + Button("NextScreen") + "</Phase>", "There must be 1 Image for each Phase" },
                { "<Phase phaseId='1'" + links + ">" + image + "</Phase>", "There must be at least 1 Button per Phase" },
                { "<Phase phaseId='1'" + links + "><Image x='0' y='0'/>" + Button("NextScreen") + "</Phase>", "There must be 1 file for each Image" },
                { "<Phase phaseId='1'" + links + "><Image file='a' y='0'/>" + Button("NextScreen") + "</Phase>", "There must be 1 X location for each Image" },
                { "<Phase phaseId='1'" + links + "><Image file='a' x='0'/>" + Button("NextScreen") + "</Phase>", "There must be 1 Y location for each Image" },
                { "<Phase phaseId='1' previousPhaseId=''>" + image + Button("NextScreen") + "</Phase>", "There must be 1 nextPhaseId for each Phase" },
                { "<Phase phaseId='1' nextPhaseId=''>" + image + Button("NextScreen") + "</Phase>", "There must be 1 previousPhaseId for each Phase" },
                { "<Phase phaseId='1'" + links + ">" + image + "<Button right='1' top='1' bottom='1' buttonType='NextScreen'/></Phase>", "There must be 1 left attribute for each Button" },
                { "<Phase phaseId='1'" + links + ">" + image + "<Button left='1' top='1' bottom='1' buttonType='NextScreen'/></Phase>", "There must be 1 right attribute for each Button" },
                { "<Phase phaseId='1'" + links + ">" + image + "<Button left='1' right='1' bottom='1' buttonType='NextScreen'/></Phase>", "There must be 1 top attribute for each Button" },
                { "<Phase phaseId='1'" + links + ">" + image + "<Button left='1' right='1' top='1' buttonType='NextScreen'/></Phase>", "There must be 1 bottom attribute for each Button" },
                { "<Phase phaseId='1'" + links + ">" + image + "<Button left='1' right='1' top='1' bottom='1'/></Phase>", "There must be 1 buttonType attribute for each Button" },
                { "<Phase phaseId='1'" + links + ">" + image + Button("Jump") + "</Phase>", "Unrecognized ButtonType: Jump" },
            };
            using (PadList list = new PadList())
            {
                // Every case goes through the same workflow.xml, each overwriting the last.
                foreach (KeyValuePair<string, string> c in cases)
                    Assert.Equal(c.Value, Assert.Throws<STSeriesWorkflowException>(() => Parse(list, c.Key)).Message);
            }
        }

        [Fact]
        public void TheParserTakesEmptyLinksAndButtonTypesInAnyCase()
        {
            using (PadList list = new PadList())
            {
                ISTSeriesWorkflowPhase phase = Assert.Single(Parse(list,
                    "<Phase phaseId='4' nextPhaseId='' previousPhaseId=''><Image file='a.bmp' x='0' y='0'/>" + Button("nextscreen") + Button("HOMESCREEN") + "</Phase>"));

                Assert.Equal(4, phase.GetPhaseId());
                // Empty nextPhaseId and previousPhaseId attributes parse as -1, and button types
                // match in any letter case.
                Assert.Equal(-1, phase.GetNextPhaseId());
                Assert.Equal(-1, ((STSeriesWorkflowPhase)phase).GetPreviousPhaseId());
                // A missing workflow file parses to an empty list instead of throwing.
                Assert.Empty(new STSeriesWorkflowParser().Parse(Path.Combine(list.Folder, "missing.xml")));
            }
        }

        [Fact]
        public void APhaseActsOnceOnALiftedTouchOfItsOwnButtons()
        {
            using (PadList list = new PadList())
            {
                list.Add("ST1550");
                STSeriesWorkflowPhase phase = (STSeriesWorkflowPhase)Parse(list,
                    "<Phase phaseId='2' nextPhaseId='3' previousPhaseId='7'><Image file='" + Image(list, "p.bmp") + "' x='0' y='0'/>" + Button("PreviousScreen") + Button("HomeScreen", 10) + "</Phase>")[0];
                STSeriesDevice device = list.Open();
                List<int> reported = new List<int>();
                phase.StartPhase(device, (sender, next) => reported.Add(next));
                // Starting the phase registers one button handler on the device.
                Assert.Equal(1, device.IsRegisteredForButtonSelectedEvent);

                // ButtonSelected is called directly with built event args, so no pad input is
                // needed. A pen-down on its own button and a lift on region 5, which the phase
                // does not own, both report nothing.
                phase.ButtonSelected(device, Touch(3, STSignaturePoint.InputDeviceStatus.PenTipSwitchFingerDown));
                phase.ButtonSelected(device, Touch(5, STSignaturePoint.InputDeviceStatus.PenTipSwitchFingerUp));
                Assert.Empty(reported);

                // The lift on region 3, PreviousScreen, reports previousPhaseId 7 and unregisters
                // the handler, so the region 4 lift after it reports nothing more.
                phase.ButtonSelected(device, Touch(3, STSignaturePoint.InputDeviceStatus.PenTipSwitchFingerUp));
                phase.ButtonSelected(device, Touch(4, STSignaturePoint.InputDeviceStatus.PenTipSwitchFingerUp));
                Assert.Equal(new[] { 7 }, reported);
                Assert.Equal(0, device.IsRegisteredForButtonSelectedEvent);

                // Restarting registers the handler again, and a region 4 lift now hits HomeScreen,
                // which reports 1.
                phase.StartPhase(device, (sender, next) => reported.Add(next));
                phase.ButtonSelected(device, Touch(4, STSignaturePoint.InputDeviceStatus.PenTipSwitchFingerUp));
                Assert.Equal(new[] { 7, 1 }, reported);
            }
        }

        /// <summary>
        /// Only the region and the pen state are set; X and Y keep the new point's defaults.
        /// </summary>
        private static STNullDevice.RegionSelectedEventArgs Touch(int region, STSignaturePoint.InputDeviceStatus status)
        {
            STNullDevice.RegionSelectedEventArgs args = new STNullDevice.RegionSelectedEventArgs();
            args.RegionNumber = region;
            args.SigPoint = new STSignaturePoint();
            args.SigPoint.SwitchStatus = status;
            return args;
        }
    }
}
