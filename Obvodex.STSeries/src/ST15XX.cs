using System;
using System.Drawing;


namespace Obvodex.STSeries
{
    /// <summary>
    /// This is an abstract class that is used to group common devices 
    /// that do support image rendering
    /// </summary>
    public abstract class ST15XX : STSeriesDevice
    {
        /// <summary>
        /// Image-capable models also report a 16-bit input range on both axes.
        /// </summary>
        public override int NativeInputWidth    // override base getter
        {
            get { return 65535; }
        }

        public override int NativeInputHeight    // override base getter
        {
            get { return 65535; }
        }

        /// <summary>
        /// All sizes are in display pixels. Throws before anything is sent, so a rejected image
        /// leaves the screen unchanged.
        /// </summary>
        private void CheckImageParameters(int width, int height, ushort xPosition, ushort yPosition)
        {
            if (width < 1 || height < 1)
            {
                throw new STRenderImageException("Image width or height invalid");
            }

            if (width > DisplayWidthInPixels)
            {
                throw new STRenderImageException("Image is wider than display");
            }

            if (height > DisplayHeightInPixels)
            {
                throw new STRenderImageException("Image is taller than display");
            }

            // xPosition is promoted to int here, so the sum cannot wrap around before the
            // comparison.
            if (xPosition + width > DisplayWidthInPixels)
            {
                throw new STRenderImageException("Image would draw off the right of the screen");
            }

            if (yPosition + height > DisplayHeightInPixels)
            {
                throw new STRenderImageException("Image would draw off the bottom of the screen");
            }
        }

        /// <summary>
        /// Fills the 10-byte header. Position and size are big-endian 16-bit values, so width and
        /// height above 65535 lose their upper bits.
        /// </summary>
        private void GetRenderImageHeader(byte[] reportData, byte bitDepth, int width, int height, ushort x, ushort y)
        {
            reportData[0] = 103; //render image report
            reportData[1] = (byte)((x >> 8) & 0xFF); //extract upper 8 bits of x position
            reportData[2] = (byte)(x & 0xFF); //extract lower 8 bits of x position
            reportData[3] = (byte)((y >> 8) & 0xFF); //extract upper 8 bits of y position
            reportData[4] = (byte)(y & 0xFF); //extract lower 8 bits of y position
            reportData[5] = (byte)((width >> 8) & 0xFF); //extract upper 8 bits of width
            reportData[6] = (byte)(width & 0xFF); //extract lower 8 bits of width
            reportData[7] = (byte)((height >> 8) & 0xFF); //extract upper 8 bits of height
            reportData[8] = (byte)(height & 0xFF); //extract lower 8 bits of height
            reportData[9] = (byte)(bitDepth & 0xFF); //extract pixelDepth
        }

        /// <summary>
        /// Sends the whole image as one report at 1 bit per pixel.
        /// </summary>
        public override void RenderImageAsBW(string imageFileName,ushort xPosition, ushort yPosition) {
            // The file and the bitmap are released when the image is sent or refused.
            using (Image image = Image.FromFile(imageFileName))
            using (Bitmap bitmap = new Bitmap(image))
            {
                // The file is decoded before validation, so a missing or unreadable file fails here
                // rather than with STRenderImageException.
                CheckImageParameters(bitmap.Width, bitmap.Height, xPosition, yPosition);

                int byteIndex = 10; //10 is the byte position where the pixel data begins
                int bitIndex = 0; //0 is the bit position for the next pixel

                //convert all pixels into black or white for 1 bit pixels

                //this can hold 2039 bytes for a pixel depth of 1 bit plus 10 for the header.
                byte[] reportData = new byte[2039 + byteIndex];

                GetRenderImageHeader(reportData, 1, bitmap.Width, bitmap.Height,xPosition, yPosition);

                //iterate throught the columns
                for (int x = 0; x < bitmap.Width; x++)
                {
                    for (int y = 0; y < bitmap.Height; y++)
                    {
                        Color pixel = bitmap.GetPixel(x, y);
                        // A pixel is black when the average of its channels is below 128. Alpha is
                        // ignored.
                        bool isBlack = (((pixel.R + pixel.G + pixel.B) / 3) < 128);

                        if (isBlack)
                        {
                            reportData[byteIndex] |= (byte)(1 << (7 - bitIndex));
                        }
                        bitIndex++;

                        if (bitIndex == 8)
                        {
                            byteIndex++;
                            bitIndex = 0;
                        }
                    }
                }
                Sthid.Instance.SetFeatureReport(reportData, this.DeviceWriteHandle);
            }
        }

        /// <summary>
        /// Sends the image at 4 bits per pixel, as vertical slices that each fit one report.
        /// </summary>
        public override void RenderImageAsGray(string imageFileName, ushort xPosition, ushort yPosition)
        {
            // The file and the bitmap are released when the image is sent or refused.
            using (Image image = Image.FromFile(imageFileName))
            using (Bitmap bitmap = new Bitmap(image))
            {
                CheckImageParameters(bitmap.Width, bitmap.Height, xPosition, yPosition);

                int availableUsableDataLength = 2039;
                // 2039 bytes hold 4078 four-bit pixels.
                double pixelsPerReport = availableUsableDataLength * 2; // 2 pixels per byte
                // Each slice is as wide as a report can hold: with a height of 64, 4078 / 64 gives
                // 63 columns, so a 191-column image goes as 63, 63, 63 and 2 columns.
                int sliceWidth = (int)Math.Floor(pixelsPerReport / bitmap.Height);
                //to be safe we have to send multiple vertical slices
                int slices = (int)Math.Ceiling((double)bitmap.Width / sliceWidth);

                for (int sliceIndex = 0; sliceIndex < slices; sliceIndex++)
                {

                    int byteIndex = 10; //10 is the byte position the pixel data begins
                    int bitIndex = 0; //0 is the bit position for the next pixel, this aligns with least significant 4 bits

                    //this can hold 2039 bytes for a pixel depth of 4 bit plus the mandatory 10 for the header.
                    byte[] reportData = new byte[availableUsableDataLength + byteIndex];

                    // we lay out the x position of the slice and its width in pixels
                    ushort sliceX = (ushort)(sliceWidth * sliceIndex);
                    // The last slice always ends at the image width, so it holds the leftover columns,
                    // never more than sliceWidth.
                    int sliceEnd = (sliceIndex + 1) != slices ? sliceWidth * (sliceIndex + 1) : bitmap.Width;
                    int renderSliceWidth = sliceEnd - sliceX;

                    // The header position is the slice offset added to the requested x position.
                    GetRenderImageHeader(reportData, 4, renderSliceWidth, bitmap.Height, (ushort)(sliceX + xPosition), yPosition);

                    //iterate throught the columns
                    for (int x = sliceX; x < sliceEnd; x++)
                    {
                        for (int y = 0; y < bitmap.Height; y++)
                        {
                            Color pixel = bitmap.GetPixel(x, y);
                            // The channel average maps to 0 to 15. 255 gives 15, 128 gives 8 (7.53
                            // rounded), and 0 gives 0.
                            double average = (pixel.R + pixel.G + pixel.B) / 3.0;
                            double lightness = average / 255.0;
                            int grayCode = (int)Math.Round(lightness * 15.0);
                            // Two pixels share each byte. The first pixel goes in the low nibble, the
                            // second in the high nibble.
                            reportData[byteIndex] |= (byte)(grayCode << bitIndex);
                            if (bitIndex == 4)
                            {
                                bitIndex = 0;
                                byteIndex++;
                            }
                            else
                            {
                                bitIndex += 4;
                            }

                        }
                    }
                    Sthid.Instance.SetFeatureReport(reportData, this.DeviceWriteHandle);
                }
            }
        }


    }
}
