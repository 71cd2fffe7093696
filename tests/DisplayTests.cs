/*
 * Tests the display model of an open pad: button captions and flags, region positions, required
 * region fields, saving and loading a display profile, deleting and refilling regions, display
 * settings, and the properties a model refuses. A write is checked on both sides. The value read
 * back from the device has to match, and the last report the pad stored under a report id has to
 * hold the expected bytes. In that region report, byte 0 is 0x72, byte 1 the region number and
 * byte 2 the region type, then big-endian positions. A button's flag sits at byte 25 and its
 * caption fills 14 zero-padded bytes from byte 27, for 41 bytes in all.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Obvodex.STSeries;
using Xunit;

namespace Obvodex.STSeries.Tests
{
    public class DisplayTests
    {
        [Fact]
        public void AButtonsCaptionAndFlagAreWrittenToThePadAndReadBack()
        {
            using (PadList list = new PadList())
            {
                STPad.Pad pad = list.Add("ST1550");
                ISTSeriesDevice device = list.Open();
                // On an ST1550 the default layout puts OK in region 3 and Cancel in region 4.
                Assert.Equal(3, device.GetOkButtonRegionNumber);
                Assert.Equal(4, device.GetCancelButtonRegionNumber);
                Assert.Equal("OK", device.GetTextButtonProperty(3, STSeriesDevice.ButtonProperty.Caption));

                device.SetTextButtonProperty(3, STSeriesDevice.ButtonProperty.Caption, "Sign");
                device.SetBoolButtonProperty(3, STSeriesDevice.ButtonProperty.HighlightOnSelect, true);

                Assert.Equal("Sign", device.GetTextButtonProperty(3, STSeriesDevice.ButtonProperty.Caption));
                Assert.True(device.GetBoolButtonProperty(3, STSeriesDevice.ButtonProperty.HighlightOnSelect));
                Assert.True(device.GetBoolButtonProperty(3, STSeriesDevice.ButtonProperty.Enabled));
                byte[] written = pad.Stored(0x72);
                // 41 bytes is the full region report: 27 bytes of header, positions and flags,
                // then 14 bytes of caption.
                Assert.Equal(41, written.Length);
                Assert.Equal(3, written[1]);
                Assert.Equal((byte)STSeriesDeviceDisplay.RegionType.Button, written[2]);
                // Byte 25 holds 1 for this button, while for a line region the same byte carries
                // the container number.
                Assert.Equal(1, written[25]);
                // With both Enabled and HighlightOnSelect true, the flag byte is 0x03.
                Assert.Equal(0x03, written[26]);
                // A caption shorter than 14 bytes is padded with zero bytes, which are trimmed
                // before comparing.
                Assert.Equal("Sign", Encoding.ASCII.GetString(written, 27, 14).TrimEnd('\0'));

                device.SetRegionDimensions(2, 5, 200, 3, 30);
                STSeriesRegion moved = device.GetRegion(2).Region;
                Assert.Equal(new[] { 5, 200, 3, 30 }, new[] { moved.Left, moved.Right, moved.Top, moved.Bottom });
                // Bytes 1 to 12 of the report, leaving out bytes 3 and 4, are region number 2,
                // type byte 0, then left 5, right 200, top 3 and bottom 30, each as two big-endian
                // bytes (0, 200 for 200).
                Assert.Equal(new byte[] { 2, 0, 0, 5, 0, 200, 0, 3, 0, 30 }, pad.Stored(0x72).Skip(1).Take(12).Where((b, i) => i != 2 && i != 3).ToArray());
            }
        }

        [Fact]
        public void ButtonPropertiesOfARegionThatIsNoButtonAreRefused()
        {
            using (PadList list = new PadList())
            {
                list.Add("ST1550");
                ISTSeriesDevice device = list.Open();

                // Region 2 is a container and region 5 a line in the default layout, so both
                // refuse button properties. Region 9 is past the five regions and is out of range.
                Assert.Throws<NotAButtonException>(() => device.GetBoolButtonProperty(2, STSeriesDevice.ButtonProperty.Enabled));
                Assert.Throws<NotAButtonException>(() => device.SetTextButtonProperty(5, STSeriesDevice.ButtonProperty.Caption, "x"));
                Assert.Throws<STValueOutOfRangeException>(() => device.GetRegion(9));
            }
        }

        [Fact]
        public void ARegionMissingARequiredFieldOrADeviceIsNotWritten()
        {
            using (PadList list = new PadList())
            {
                STPad.Pad pad = list.Add("ST1550");
                STSeriesDevice device = list.Open();
                STSeriesLineRegion line = new STSeriesLineRegion(device);
                line.RegionNumber = 6;

                // The error names the missing field, so the message must mention the container
                // number.
                RegionNotSetException e = Assert.Throws<RegionNotSetException>(() => line.WriteRegion());
                Assert.Contains("container number", e.Message);
                Assert.Throws<RegionNotSetException>(() => new STSeriesButtonRegion(device).WriteRegion());
                // A container created without a device cannot be written and reports the device as
                // not opened.
                Assert.Throws<STDeviceNotOpenedException>(() => new STSeriesContainerRegion().WriteRegion());
                // None of the refused writes may reach the pad, so no region report has been
                // stored yet.
                Assert.Null(pad.Stored(0x72));

                line.ContainerNumber = 2;
                line.WriteRegion();
                // Region 6 is written with type byte 2, and byte 25 carries container number 2.
                Assert.Equal(new byte[] { 0x72, 6, 2 }, pad.Stored(0x72).Take(3).ToArray());
                Assert.Equal(2, pad.Stored(0x72)[25]);
            }
        }

        [Fact]
        public void ASavedProfileLoadsBackTheSameRegions()
        {
            using (PadList list = new PadList())
            {
                list.Add("ST1550");
                STSeriesDevice device = list.Open();
                STSeriesDeviceDisplay display = device.CurrentDisplay;
                string profile = Path.Combine(list.Folder, "profile.txt");
                // A caption with a colon and a space checks that the profile format keeps such
                // text whole.
                device.SetTextButtonProperty(3, STSeriesDevice.ButtonProperty.Caption, "Sign: here");
                string before = Describe(display);

                display.SaveDisplayToFile(profile);
                device.SetTextButtonProperty(3, STSeriesDevice.ButtonProperty.Caption, "Changed");
                // Loading the saved profile must undo the caption change made after saving.
                display.LoadDisplayFromFile(profile);

                Assert.Equal(before, Describe(display));
                // The OK button's default box is left 180, right 229, top 46, bottom 62.
                Assert.Contains("Button 3 180 229 46 62 Sign: here", before);
            }
        }

        [Fact]
        public void DeletedRegionsAreSavedLoadedSentAndFilledAsEmptySlots()
        {
            using (PadList list = new PadList())
            {
                STPad.Pad pad = list.Add("ST1550");
                STSeriesDevice device = list.Open();
                STSeriesDeviceDisplay display = device.CurrentDisplay;
                string profile = Path.Combine(list.Folder, "profile.txt");

                display.DeleteRegion(4);
                // Deleting container 2 also deletes its line, region 5.
                display.DeleteRegion(2);
                Assert.Null(display.Regions[4]);
                display.SaveDisplayToFile(profile);

                STSeriesDeviceDisplay loaded = new STSeriesDeviceDisplay();
                // A new display, not bound to a device, can read a profile, and empty slots come
                // back as null.
                loaded.LoadDisplayFromFile(profile);
                Assert.Equal(new[] { "Container", "Container", "Button", null, null }, loaded.Regions.Select(r => r == null ? null : r.RegionType.ToString()));

                // Uploading an empty slot still sends a region report, with region number 4 and
                // type byte 0.
                display.UploadRegion(4);
                Assert.Equal(new byte[] { 0x72, 4, 0 }, pad.Stored(0x72).Take(3).ToArray());
                // Updating an empty slot sends report 0x71 in the same shape, with type byte 0.
                display.UpdateRegion(5);
                Assert.Equal(new byte[] { 0x71, 5, 0 }, pad.Stored(0x71).Take(3).ToArray());

                STSeriesButtonRegion button = new STSeriesButtonRegion(device);
                // A region added without a number takes the first empty slot, here 4.
                display.AddRegion(button);
                Assert.Equal(4, button.RegionNumber);
            }
        }

        /// <summary>
        /// Builds one line per region of type, number, the four edges and the one field of its
        /// subclass, so two displays can be compared as strings. Every slot must be filled, since
        /// an empty one throws on r.RegionType.
        /// </summary>
        private static string Describe(STSeriesDeviceDisplay display)
        {
            return string.Join("; ", display.Regions.Select(r => r.RegionType + " " + r.RegionNumber + " " + r.Left + " " + r.Right + " " + r.Top + " " + r.Bottom
                + (r is STSeriesButtonRegion ? " " + ((STSeriesButtonRegion)r).Caption : "")
                + (r is STSeriesContainerRegion ? " " + ((STSeriesContainerRegion)r).InkEnabled : "")
                + (r is STSeriesLineRegion ? " " + ((STSeriesLineRegion)r).ContainerNumber : "")));
        }

        [Fact]
        public void DisplaySettingsReadBackAfterASaturationIsSet()
        {
            using (PadList list = new PadList())
            {
                STPad.Pad pad = list.Add("ST1550");
                STSeriesDeviceDisplay display = list.Open().CurrentDisplay;

                display.Brightness = 40;
                display.Contrast = 60;
                display.SaturationR = 10;
                display.SaturationG = 20;

                Assert.Equal(40, display.Brightness);
                Assert.Equal(60, display.Contrast);
                Assert.Equal(10, display.SaturationR);
                Assert.Equal(20, display.SaturationG);

                display.ResetDisplaySettingsDefaults();
                // The stored settings report holds brightness 40, contrast 60, red 10 and green
                // 20, then 0 and 0x80. Resetting the defaults sends the values already set rather
                // than clearing them.
                Assert.Equal(new byte[] { 0x66, 40, 60, 10, 20, 0, 0x80 }, pad.Stored(0x66));
                Assert.Equal(40, display.Brightness);
                Assert.Equal(60, display.Contrast);
            }
        }

        [Fact]
        public void AddingARegionWithTheLastNumberReplacesIt()
        {
            using (PadList list = new PadList())
            {
                list.Add("ST1550");
                STSeriesDevice device = list.Open();
                STSeriesButtonRegion button = new STSeriesButtonRegion(device);
                button.RegionNumber = 5;
                button.Caption = "Last";

                // A region whose number is already used replaces that slot in place, so the array
                // stays at five.
                device.CurrentDisplay.AddRegion(button);

                Assert.Equal(5, device.CurrentDisplay.Regions.Length);
                Assert.Same(button, device.CurrentDisplay.Regions[4]);
                Assert.Equal(5, button.RegionNumber);
            }
        }

        [Fact]
        public void APropertyTheModelDoesNotSupportIsRefused()
        {
            using (PadList list = new PadList())
            {
                STPad.Pad pad = list.Add("ST1400");
                STSeriesDeviceDisplay display = list.Open().CurrentDisplay;

                Assert.False(display.BrightnessIsSupported);
                // The ST1400 has no brightness setting, so setting it is refused. Contrast 101 is
                // refused as out of range, and neither value is sent to the pad.
                Assert.Throws<STPropertyNotSupportedByDeviceException>(() => display.Brightness = 40);
                Assert.Throws<STValueOutOfRangeException>(() => display.Contrast = 101);
                Assert.Null(pad.Stored(0x66));
            }
        }
    }
}
