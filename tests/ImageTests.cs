/*
 * Tests sending bitmap images to an ST1550 display as black-and-white or 4-bit gray reports. A
 * helper writes a BMP whose top row is black in the left half and white everywhere else, which
 * makes the first data bytes of a report predictable. Every image report is 2049 bytes long: id
 * 0x67, then x, y, width and height as big-endian pairs, a depth byte (1 for black-and-white, 4
 * for gray) and 2039 data bytes. Images that do not fit the 240 by 64 display must be refused
 * before anything is sent.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Obvodex.STSeries;
using Xunit;

namespace Obvodex.STSeries.Tests
{
    public class ImageTests
    {
        private static string MakeImage(PadList list, int width, int height)
        {
            string file = Path.Combine(list.Folder, width + "x" + height + ".bmp");
            using (Bitmap bitmap = new Bitmap(width, height))
            {
                for (int x = 0; x < width; x++)
                    for (int y = 0; y < height; y++)
                        bitmap.SetPixel(x, y, x < width / 2 && y == 0 ? Color.Black : Color.White);
                bitmap.Save(file, ImageFormat.Bmp);
            }
            return file;
        }

        [Fact]
        public void ABlackAndWhiteImageReachesThePadAtItsPosition()
        {
            using (PadList list = new PadList())
            {
                STPad.Pad pad = list.Add("ST1550");
                ISTSeriesDevice device = list.Open();

                device.RenderImageAsBW(MakeImage(list, 16, 8), 20, 10);

                byte[] report = pad.Stored(0x67);
                // The report length is fixed, so a small image still fills 2049 bytes.
                Assert.Equal(2049, report.Length);
                Assert.Equal(new byte[] { 0x67, 0, 20, 0, 10, 0, 16, 0, 8, 1 }, report.Take(10).ToArray());
                // One byte a column of 8 pixels, top pixel in the high bit: black in the left half.
                Assert.Equal(0x80, report[10]);
                // Columns 0 to 7 are data bytes 10 to 17 with the black top pixel, and columns 8
                // to 15 are bytes 18 to 25, all white.
                Assert.Equal(0x80, report[17]);
                Assert.Equal(0x00, report[18]);
                Assert.Equal(0x00, report[25]);
            }
        }

        [Fact]
        public void GraySlicesCoverTheImageAndEachFitsAReport()
        {
            using (PadList list = new PadList())
            {
                STPad.Pad pad = list.Add("ST1550");
                ISTSeriesDevice device = list.Open();

                device.RenderImageAsGray(MakeImage(list, 191, 64), 10, 0);

                byte[][] slices = pad.Received.Where(r => r[0] == 0x67).ToArray();
                int x = 10;
                foreach (byte[] slice in slices)
                {
                    int width = (slice[5] << 8) | slice[6];
                    Assert.Equal(2049, slice.Length);
                    Assert.Equal(x, (slice[1] << 8) | slice[2]);
                    Assert.Equal(64, slice[8]);
                    Assert.Equal(4, slice[9]);
                    // At two pixels a byte, one report holds at most 2039 * 2 = 4078 pixels. With
                    // a height of 64 that is at most 63 columns, so the 191 columns need at least
                    // four slices.
                    Assert.True(width * 64 <= 2039 * 2);
                    x += width;
                }
                // Each slice starts where the last one ended, so the widths must add up to 191
                // from x = 10.
                Assert.Equal(10 + 191, x);
                // The first pixel is black, the second (below it) white: low nibble 0, high nibble 15.
                Assert.Equal(0xF0, slices[0][10]);
            }
        }

        [Fact]
        public void AnImageThatDoesNotFitTheDisplayIsRefusedAndNothingIsSent()
        {
            using (PadList list = new PadList())
            {
                STPad.Pad pad = list.Add("ST1550");
                ISTSeriesDevice device = list.Open();
                int sent = pad.Received.Count;

                Assert.Throws<STRenderImageException>(() => device.RenderImageAsBW(MakeImage(list, 300, 10), 0, 0));
                Assert.Throws<STRenderImageException>(() => device.RenderImageAsGray(MakeImage(list, 10, 65), 0, 0));
                // A 100-pixel width at x 141 ends at 241, one past the 240-pixel display. Likewise
                // 10 rows at y 55 end at 65, past 64.
                Assert.Throws<STRenderImageException>(() => device.RenderImageAsBW(MakeImage(list, 100, 10), 141, 0));
                Assert.Throws<STRenderImageException>(() => device.RenderImageAsGray(MakeImage(list, 100, 10), 0, 55));
                Assert.Equal(sent, pad.Received.Count);
            }
        }
    }
}
