/*
 * Checks STSignature's storage, file round trips, alignment, cropping and image output on a fixed
 * two-stroke signature. Each test instance gets its own temporary folder, made in the constructor
 * and deleted with its contents in Dispose; xUnit builds a fresh instance for every test, so tests
 * never share files. Points walks a signature through its first/next cursor and renders each point
 * as "x,y,status", so whole signatures can be compared as string lists. Coordinates run from 0 to
 * 65535, as the alignment results show.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Obvodex.STSeries;
using Xunit;

namespace Obvodex.STSeries.Tests
{
    public class SignatureTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps parallel or leftover runs from sharing a folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "stsig-" + Guid.NewGuid().ToString("N"));

        public SignatureTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Only X, Y and the pen state are set; down picks between finger down and finger up.
        /// </summary>
        private static STSignaturePoint Point(int x, int y, bool down)
        {
            STSignaturePoint point = new STSignaturePoint();
            point.X = x;
            point.Y = y;
            point.SwitchStatus = down ? STSignaturePoint.InputDeviceStatus.PenTipSwitchFingerDown : STSignaturePoint.InputDeviceStatus.PenTipSwitchFingerUp;
            return point;
        }

        /// <summary>
        /// Two strokes: (10000,10000) to (30000,50000), then (40000,20000) to (60000,20000).
        /// </summary>
        private static STSignature TwoStrokes()
        {
            STSignature signature = new STSignature();
            // Pen-down points draw a stroke, and the pen-up point at the same place ends it,
            // giving two strokes of three points each.
            signature.AddPoint(Point(10000, 10000, true));
            signature.AddPoint(Point(30000, 50000, true));
            signature.AddPoint(Point(30000, 50000, false));
            signature.AddPoint(Point(40000, 20000, true));
            signature.AddPoint(Point(60000, 20000, true));
            signature.AddPoint(Point(60000, 20000, false));
            return signature;
        }

        private static List<string> Points(STSignature signature)
        {
            List<string> points = new List<string>();
            // Each call restarts the signature's shared cursor with GetFirstSignaturePoint and
            // stops at the first null, so any position a caller held in that cursor is lost.
            for (STSignaturePoint p = signature.GetFirstSignaturePoint(); p != null; p = signature.GetNextSignaturePoint())
                points.Add(p.X + "," + p.Y + "," + p.SwitchStatus);
            return points;
        }

        [Fact]
        public void ASignatureIsSavedLoadedBackAndDrawn()
        {
            STSignature signature = TwoStrokes();
            string file = Path.Combine(folder, "sig.txt");
            string csv = Path.Combine(folder, "sig.csv");
            // The plain file and the CSV are written from the same signature and must load back to
            // the same list.
            signature.SaveAsFile(file);
            signature.SaveAsCSV(csv);

            // A pen-up point is saved as a blank line, which loads as a pen-up marker at 0,0.
            string[] expected = { "10000,10000,PenTipSwitchFingerDown", "30000,50000,PenTipSwitchFingerDown", "0,0,PenTipSwitchFingerUp",
                "40000,20000,PenTipSwitchFingerDown", "60000,20000,PenTipSwitchFingerDown", "0,0,PenTipSwitchFingerUp" };
            STSignature fromFile = new STSignature();
            fromFile.GetSignatureFromFile(file);
            Assert.Equal(expected, Points(fromFile));
            STSignature fromCsv = new STSignature();
            fromCsv.GetSignatureFromCSVFile(csv);
            Assert.Equal(expected, Points(fromCsv));

            // Aligned, the pen-up markers move below 0; the file still loads back.
            fromFile.AlignSignature(STSignature.Align.TopLeft);
            fromFile.SaveAsFile(file);
            fromFile.GetSignatureFromFile(file);
            // Point 3 was (40000,20000); TopLeft subtracts the pen-down minimum of 10000 on each
            // axis, giving 30000,10000, and the reload keeps it.
            Assert.Equal("30000,10000,PenTipSwitchFingerDown", Points(fromFile)[3]);

            // An empty file loads as a signature with no points, replacing what fromFile held.
            File.WriteAllText(file, "");
            fromFile.GetSignatureFromFile(file);
            Assert.Null(fromFile.GetFirstSignaturePoint());

            string png = Path.Combine(folder, "sig.png");
            signature.SaveAsImage(STSignature.ImageType.PNG, 200, 100, png);
            using (Bitmap image = new Bitmap(png))
            {
                Assert.Equal(200, image.Width);
                // With 0..65535 scaled to 200 by 100, x 10000 maps to about 31 and y 10000 to
                // about 15, the start of the first stroke. Likewise x 50000 maps to about 152 and
                // y 20000 to about 31, on the second stroke, while the far corner stays white.
                Assert.Equal(Color.White.ToArgb(), image.GetPixel(190, 90).ToArgb());
                Assert.True(image.GetPixel(31, 15).GetBrightness() < 0.5);
                Assert.True(image.GetPixel(152, 31).GetBrightness() < 0.5);
            }
        }

        [Fact]
        public void AlignAndCropMoveTheBounds()
        {
            STSignature signature = TwoStrokes();
            // TopLeft moves the pen-down bounds to start at 0: (10000,10000) becomes 0,0 and
            // (60000,20000) becomes 50000,10000.
            signature.AlignSignature(STSignature.Align.TopLeft);
            Assert.Equal("0,0,PenTipSwitchFingerDown", Points(signature)[0]);
            Assert.Equal("50000,10000,PenTipSwitchFingerDown", Points(signature)[4]);

            // The aligned bounds are now 0..50000 by 0..40000, so BottomRight shifts x by
            // 65535-50000=15535 and y by 65535-40000=25535. That turns (0,0) into 15535,25535 and
            // (20000,40000) into 35535,65535.
            signature.AlignSignature(STSignature.Align.BottomRight);
            Assert.Equal("15535,25535,PenTipSwitchFingerDown", Points(signature)[0]);
            Assert.Equal("35535,65535,PenTipSwitchFingerDown", Points(signature)[1]);

            STSignature cropped = TwoStrokes();
            // Crop.All stretches the 50000 by 40000 bounds to 0..65535. (30000,50000) gives
            // 20000/50000*65535=26214 and 40000/40000*65535=65535; (60000,20000) gives 65535 and
            // 10000/40000*65535=16383.75, which comes out as 16384.
            cropped.CropSignature(STSignature.Crop.All);
            Assert.Equal("0,0,PenTipSwitchFingerDown", Points(cropped)[0]);
            Assert.Equal("26214,65535,PenTipSwitchFingerDown", Points(cropped)[1]);
            Assert.Equal("65535,16384,PenTipSwitchFingerDown", Points(cropped)[4]);

            // A vertical line has no width: it moves to the left edge and is stretched in height.
            STSignature line = new STSignature();
            line.AddPoint(Point(20000, 10000, true));
            line.AddPoint(Point(20000, 30000, true));
            line.CropSignature(STSignature.Crop.All);
            Assert.Equal(new[] { "0,0,PenTipSwitchFingerDown", "0,65535,PenTipSwitchFingerDown" }, Points(line));
        }

        [Fact]
        public void ReplaceAndRemoveTakeStoredPointsAndRefuseOthers()
        {
            STSignature signature = TwoStrokes();
            STSignaturePoint replacement = Point(1, 2, true);

            // Each stroke holds its pen-down points and the pen-up point that ends it.
            Assert.Equal(STSignaturePoint.InputDeviceStatus.PenTipSwitchFingerUp, signature.GetSignaturePoint(1, 3).SwitchStatus);
            // Strokes and points are counted from 1, so stroke 2 point 1 is the (40000,20000)
            // point.
            Assert.Equal(40000, signature.GetSignaturePoint(2, 1).X);

            // Replace stores the given instance itself, which Assert.Same checks by reference.
            signature.Replace(replacement, 2, 3);
            Assert.Same(replacement, signature.GetSignaturePoint(2, 3));
            // Stroke 0, point 4 of a three-point stroke and stroke 4 of a two-stroke signature all
            // fall outside the 1-based ranges.
            Assert.Throws<STValueOutOfRangeException>(() => signature.Replace(replacement, 0, 1));
            Assert.Throws<STValueOutOfRangeException>(() => signature.Replace(replacement, 1, 4));
            Assert.Throws<STValueOutOfRangeException>(() => signature.Replace(replacement, 4, 1));

            // Removing point 1 of stroke 1 moves the (30000,50000) point into first place.
            signature.RemovePoint(1, 1);
            Assert.Equal(30000, signature.GetSignaturePoint(1, 1).X);
            // Index 0 stays invalid, and after the removal there is still no stroke 3.
            Assert.Throws<STValueOutOfRangeException>(() => signature.RemovePoint(0, 1));
            Assert.Throws<STValueOutOfRangeException>(() => signature.RemovePoint(2, 0));
            Assert.Throws<STValueOutOfRangeException>(() => signature.RemovePoint(3, 1));
        }

        [Fact]
        public void AnImageIsSavedUnderItsTypesExtensionAndNeedsASize()
        {
            STSignature signature = TwoStrokes();
            // The extension comes from the image type, not the path: a JPEG asked for at sig.png
            // is written to sig.jpeg, and no sig.png appears.
            signature.SaveAsImage(STSignature.ImageType.JPEG, 100, 50, Path.Combine(folder, "sig.png"));

            Assert.True(File.Exists(Path.Combine(folder, "sig.jpeg")));
            Assert.False(File.Exists(Path.Combine(folder, "sig.png")));
            // A width or height of zero or less is refused by SaveAsImage, CopyToClipboard and
            // SaveToClipboard alike.
            Assert.Throws<STValueOutOfRangeException>(() => signature.SaveAsImage(STSignature.ImageType.PNG, 0, 50, Path.Combine(folder, "x.png")));
            Assert.Throws<STValueOutOfRangeException>(() => signature.CopyToClipboard(STSignature.ImageType.PNG, 10, 0));
            Assert.Throws<STValueOutOfRangeException>(() => signature.SaveToClipboard(STSignature.ImageType.PNG, -1, 10));
        }

        [Fact]
        public void CopyToClipboardPutsAnImageOnTheClipboard()
        {
            // before starts true and after false, so if the thread body never ran, both asserts
            // fail.
            bool before = true, after = false;
            // The Windows Forms clipboard needs a single-threaded apartment, so the work runs on
            // its own STA thread, and the test joins it before asserting.
            Thread sta = new Thread(() =>
            {
                Clipboard.Clear();
                before = Clipboard.ContainsImage();
                TwoStrokes().CopyToClipboard(STSignature.ImageType.BMP, 120, 40);
                // Mono's X11 clipboard tells that it holds an image but does not hand it back
                // to the same process.
                after = Clipboard.ContainsImage();
            });
            sta.SetApartmentState(ApartmentState.STA);
            sta.Start();
            sta.Join();

            Assert.False(before);
            Assert.True(after);
        }

        [Fact]
        public unsafe void SaveToClipboardHandsBackTheEncodedImage()
        {
            // The image comes back as a pointer and a size in unmanaged memory, which is why the
            // method is unsafe.
            STSignature.ImageInMemory image = TwoStrokes().SaveToClipboard(STSignature.ImageType.PNG, 80, 30);
            try
            {
                byte[] bytes = new byte[image.imageSize];
                // The block is copied into a managed array so Bitmap can decode it from a
                // MemoryStream; a decoded width of 80 shows the bytes hold a whole PNG of the
                // asked size.
                Marshal.Copy((IntPtr)image.startingLocation, bytes, 0, bytes.Length);
                Assert.Equal(STSignature.ImageType.PNG, image.fileType);
                using (Bitmap decoded = new Bitmap(new MemoryStream(bytes)))
                    Assert.Equal(80, decoded.Width);
            }
            finally
            {
                // Freeing in finally releases the unmanaged block even when an assert above fails.
                Marshal.FreeHGlobal((IntPtr)image.startingLocation);
            }
        }
    }
}
