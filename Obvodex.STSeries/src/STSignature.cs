using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Obvodex.STSeries
{
    /// <summary>
    /// Class that is used to access ST signatures
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("788322C7-4CCA-4D4E-BBD4-4668AE52D018")]
    [ComVisible(true)]
    public class STSignature
    {
        /// <summary>
        /// Used to determine the alignment of the signature
        /// </summary>
        public enum Align
        {
            /// <summary>
            /// There is no Alignment
            /// </summary>
            None,

            /// <summary>
            /// The signature will be aligned to the top and the left
            /// </summary>
            TopLeft,
            /// <summary>
            /// The signature will be aligned towards the top
            /// </summary>
            Top,
            /// <summary>
            /// The signature will be aligned towards the top and the right
            /// </summary>
            TopRight,
            /// <summary>
            /// The signature will be aligned towards the left
            /// </summary>
            Left,
            /// <summary>
            /// The signature will be aligned towards the center
            /// </summary>
            Center,
            /// <summary>
            /// The signature will be aligned towards the right
            /// </summary>
            Right,
            /// <summary>
            /// The signature will be aligned towards the bottom and the left
            /// </summary>
            BottomLeft,
            /// <summary>
            /// The signature will be aligned towards the bottom 
            /// </summary>
            Bottom,
            /// <summary>
            /// The signature will be aligned towards the bottom and right
            /// </summary>
            BottomRight
        };

        /// <summary>
        /// Used to determine where to crop the signature
        /// </summary>
        [FlagsAttribute]
        public enum Crop
        {
            /// <summary>
            /// There is no Crop
            /// </summary>
            None = 0x00000000,

            /// <summary>
            /// The signature will be cropped on the left side
            /// </summary>
            Left = 0x00000001,
            /// <summary>
            /// The signature will be cropped on the right side
            /// </summary>
            Right = 0x00000002,
            /// <summary>
            /// The signature will be cropped on the top
            /// </summary>
            Top = 0x00000004,
            /// <summary>
            /// The signature will be cropped on the bottom
            /// </summary>
            Bottom = 0x00000008,
            /// <summary>
            /// The signature will be cropped on all sides
            /// </summary>
            All = 0x0000000F
        };

        /// <summary>
        /// Class that holds the bounding box of a signature before any crop or alignment happens.
        /// </summary>
        private class SignatureBoundary
        {
            /// <summary>
            /// Bounds are kept in pad coordinates, 0 to 65535 on each axis.
            /// </summary>
            private int xMin;
            private int xMax;
            private int yMin;
            private int yMax;

            /// <summary>
            /// The current minimum x value of the signature
            /// </summary>
            public int XMin
            {
                get
                {
                    return this.xMin;
                }
                set
                {
                    this.xMin = value;
                }
            }

            /// <summary>
            /// The current maximum x value of the signature
            /// </summary>
            public int XMax
            {
                get
                {
                    return this.xMax;
                }
                set
                {
                    this.xMax = value;
                }
            }

            /// <summary>
            /// The current minimum y value of the signature
            /// </summary>
            public int YMin
            {
                get
                {
                    return this.yMin;
                }
                set
                {
                    this.yMin = value;
                }
            }

            /// <summary>
            /// The current maximum y value of the signature
            /// </summary>
            public int YMax
            {
                get
                {
                    return this.yMax;
                }
                set
                {
                    this.yMax = value;
                }
            }

            /// <summary>
            /// Constructor for the signature boundary
            /// </summary>
            /// <param name="signature">The signature that will be used to calculate the boundary</param>
            public SignatureBoundary(List<List<STSignaturePoint>> signature)
            {
                // Starting with the min at 65535 and the max at 0 lets any pen-down point replace
                // them. If there is no pen-down point, the bounds stay inverted (XMin 65535 and
                // XMax 0).
                this.xMin = MaximumPixelsWidth;
                this.xMax = MinimumPixelsWidth;
                this.yMin = MaximumPixelsHeight;
                this.yMax = MinimumPixelsHeight;

                for (int i = 0; i < signature.Count; ++i)
                {
                    for (int j = 0; j < signature[i].Count; ++j)
                    {
                        // Only pen-down points count, so pen-up markers, which the file readers
                        // place at 0,0, do not pull the box toward the origin.
                        if (signature[i][j].SwitchStatus == STSignaturePoint.InputDeviceStatus.PenTipSwitchFingerDown)
                        {
                            if (signature[i][j].X < this.xMin)
                            {
                                this.xMin = signature[i][j].X;
                            }

                            if (signature[i][j].X > this.xMax)
                            {
                                this.xMax = signature[i][j].X;
                            }

                            if (signature[i][j].Y < this.yMin)
                            {
                                this.yMin = signature[i][j].Y;
                            }

                            if (signature[i][j].Y > this.yMax)
                            {
                                this.yMax = signature[i][j].Y;
                            }
                        }
                    }
                }
            }
        }

        private const int MinimumPixelsWidth = 0;
        private const int MaximumPixelsWidth = 65535;
        private const int MinimumPixelsHeight = 0;
        private const int MaximumPixelsHeight = 65535;

        /// <summary>
        /// The type to save the image as.
        /// </summary>
        public enum ImageType
        {
            /// <summary>
            /// Saves the image in a BMP file format
            /// </summary>
            BMP,
            /// <summary>
            /// Saves the image in a JPEG file format
            /// </summary>
            JPEG,
            /// <summary>
            /// Saves the image in a GIF file format
            /// </summary>
            GIF,
            /// <summary>
            /// Saves the image in a TIFF file format
            /// </summary>
            TIFF,
            /// <summary>
            /// Saves the image in a PNG file format
            /// </summary>
            PNG
        };

        /// <summary>
        /// A structure that holds an image as an unsafe pointer and its file type.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct ImageInMemory
        {
            /// <summary>
            /// The starting location of an image in memory
            /// </summary>
            public unsafe Byte* startingLocation;
            /// <summary>
            /// The size of the image in bytes
            /// </summary>
            public int imageSize;
            /// <summary>
            /// The file type of the image
            /// </summary>
            public ImageType fileType;
        };

        /// <summary>
        /// The drawArea used for the graphical operations
        /// </summary>
        private Bitmap drawArea;

        /// <summary>
        /// The signature data list
        /// </summary>
        private List<List<STSignaturePoint>> signature;

        /// <summary>
        /// Auxillary count for iteration over the signature in the GetFirstSignaturePoint and GetNextSignaturePoint methods
        /// </summary>
        private int strokeIterator;
        /// <summary>
        /// Auxillary count for iteration over the signature in the GetFirstSignaturePoint and GetNextSignaturePoint methods
        /// </summary>
        private int pointIterator;

        /// <summary>
        /// The signature data list
        /// </summary>
        protected List<List<STSignaturePoint>> Signature
        {
            get
            {
                return this.signature;
            }
            set
            {
                this.signature = value;
            }
        }

        /// <summary>
        /// The constructor for the STSignature class
        /// </summary>
        public STSignature()
        {
            this.signature = new List<List<STSignaturePoint>>();
        }

        /// <summary>
        /// Constructor that copies the previous signature and places it into a new signature.
        /// </summary>
        /// <param name="previousSignature">Previous Signature.</param>
        public STSignature(STSignature previousSignature)
        {
            this.signature = new List<List<STSignaturePoint>>();

            for (STSignaturePoint tempSignaturePoint = previousSignature.GetFirstSignaturePoint();
                 tempSignaturePoint != null;
                 tempSignaturePoint = previousSignature.GetNextSignaturePoint())
            {
                STSignaturePoint signaturePoint = new STSignaturePoint(tempSignaturePoint);

                this.AddPoint(signaturePoint);
            }
        }

        /// <summary>
        /// Method that draws a circle on the specified location in the image.
        /// </summary>
        /// <param name="g">The graphics container that contains the image where the circle will be drawn on.</param>
        /// <param name="point">The location of the center of the circle.</param>
        /// <param name="lineThickness">The thickness of the circle being drawn</param>
        private void DrawCircle(Graphics g, STSignaturePoint point, int lineThickness)
        {
            Rectangle rect = new Rectangle();
            // Pad coordinates 0..65535 are scaled to pixels, so X 32768 on a 200 px wide image
            // lands near 100. lineThickness / 2 is integer division, so a thickness of 1 gives an
            // offset of 0.
            rect.X = (int)Math.Round(((double)point.X / MaximumPixelsWidth) * this.drawArea.Width) - lineThickness / 2;
            rect.Y = (int)Math.Round(((double)point.Y / MaximumPixelsHeight) * this.drawArea.Height) - lineThickness / 2;
            rect.Width = lineThickness;
            rect.Height = lineThickness;

            // The brush is made from the point's own ARGB, so every point can have its own color.
            SolidBrush brush = new SolidBrush(Color.FromArgb(point.A, point.R, point.G, point.B));
            g.FillEllipse(brush, rect);

            brush.Dispose();
        }

        /// <summary>
        /// Draws a line connecting two points.
        /// </summary>
        /// <param name="g">The container of the image that: contains where the line will be drawn on</param>
        /// <param name="lastPoint">The last point in the stroke</param>
        /// <param name="currentPoint">The current point in the stroke</param>
        /// <param name="lineThickness">The thickness of the line</param>
        /// <returns>error</returns>
        private int DrawLine(Graphics g, STSignaturePoint lastPoint, STSignaturePoint currentPoint, int lineThickness)
        {
            // The segment takes the color of its starting point.
            Pen p = new Pen(Color.FromArgb(lastPoint.A, lastPoint.R, lastPoint.G, lastPoint.B), lineThickness);

            g.DrawLine(p, new Point((int)Math.Round(((double)lastPoint.X / MaximumPixelsWidth) * this.drawArea.Width), (int)Math.Round(((double)lastPoint.Y / MaximumPixelsHeight) * this.drawArea.Height)),
                        new Point((int)Math.Round(((double)currentPoint.X / MaximumPixelsWidth) * this.drawArea.Width), (int)Math.Round(((double)currentPoint.Y / MaximumPixelsHeight) * this.drawArea.Height)));

            p.Dispose();

            return 0;
        }

        /// <summary>
        /// Draws the entire signature onto the draw area.
        /// </summary>
        private void DrawSignature()
        {
            // drawArea must already hold a bitmap of the target size, because every pixel position
            // is scaled from its Width and Height.
            Graphics g = Graphics.FromImage(this.drawArea);
            g.Clear(Color.White);

            // A line is drawn only between two consecutive pen-down points, so a pen-up point
            // breaks the stroke.
            STSignaturePoint lastPoint = null;
            STSignaturePoint currentPoint;

            //draw signature
            for (currentPoint = this.GetFirstSignaturePoint(); currentPoint != null; currentPoint = this.GetNextSignaturePoint())
            {
                if (currentPoint.SwitchStatus == STSignaturePoint.InputDeviceStatus.PenTipSwitchFingerDown)
                {
                    // A dot is drawn for every pen-down point, so a single isolated point is still
                    // visible.
                    this.DrawCircle(g, currentPoint, 1);

                    if (lastPoint != null && lastPoint.SwitchStatus == STSignaturePoint.InputDeviceStatus.PenTipSwitchFingerDown)
                    {
                        this.DrawLine(g, lastPoint, currentPoint, 1);
                    }
                }

                lastPoint = currentPoint;
            }

            g.Dispose();
        }

        /// <summary>
        /// Adds a point to the end of the signature
        /// </summary>
        /// <param name="signaturePoint">The point that will be added to the signature</param>
        public void AddPoint(STSignaturePoint signaturePoint)
        {
            if (signaturePoint == null)
            {
                throw new STValueOutOfRangeException("signaturePoint is null in AddPoint");
            }

            // Create an empty list if the signature and stroke arrays are empty
            // Add an empty list
            if (this.signature.Count < 1)
            {
                // The first point creates the first stroke.
                this.signature.Add(new List<STSignaturePoint>());
            }

            //add the signaturePoint to the end of the signature list inside the last object of the stroke list
            this.signature[this.signature.Count - 1].Add(signaturePoint);

            //If the pen was lifted the stroke ends: create a new one.
            if (signaturePoint.SwitchStatus == STSignaturePoint.InputDeviceStatus.PenTipSwitchFingerUp)
            {
                // A stroke therefore holds its pen-down points and the pen-up point that ends it,
                // and an empty stroke sits at the end after a pen-up point.
                this.signature.Add(new List<STSignaturePoint>());
            }
        }

        /// <summary>
        /// Adds a point at a specific stroke number and point in that stroke
        /// </summary>
        /// <param name="signaturePoint">The point that will be added to the signature</param>
        /// <param name="stroke">The stroke in the signature where this point will be placed</param>
        /// <param name="pointInStroke">The specific spot in the stroke that the point will be placed</param>
        /// <param name="isBeforeLocation">Whether the point will be placed before or after the specified point in the stroke </param>
        public void AddPoint(STSignaturePoint signaturePoint, int stroke, int pointInStroke, bool isBeforeLocation)
        {
            if (signaturePoint == null)
            {
                throw new STValueOutOfRangeException("signaturePoint is null in AddPoint");
            }

            // stroke and pointInStroke are 1-based here.
            if (stroke > this.signature.Count)
            {
                throw new STValueOutOfRangeException("the Signature does not have " + stroke + " strokes in AddPoint");
            }

            if (pointInStroke > this.signature[stroke - 1].Count)
            {
                throw new STValueOutOfRangeException("the pointInLine does note have " + pointInStroke + " points in the stroke in AddPoint");
            }

            if (isBeforeLocation)
            {
                // Inserting before point N puts the new point at zero-based index N-1.
                this.signature[stroke - 1].Insert(pointInStroke - 1, signaturePoint);
            }
            else
            {
                // Inserting after the last point, or after a position past the end, appends to the
                // stroke.
                if (this.signature[stroke - 1].Count > pointInStroke)
                {
                    this.signature[stroke - 1].Insert(pointInStroke, signaturePoint);
                }
                else
                {
                    this.signature[stroke - 1].Add(signaturePoint);
                }
            }
        }

        /// <summary>
        /// Method used to align the signature in a specific direction.
        /// </summary>
        /// <param name="alignType"> Specifies the direction for alignment. </param>
        public void AlignSignature(Align alignType)
        {
            // The bounds are taken once before any shift, so both axis shifts use the original
            // box. Every point is moved, pen-up points included.
            SignatureBoundary currentBoundary = new SignatureBoundary(this.signature);

            if (alignType == Align.BottomLeft || alignType == Align.Left || alignType == Align.TopLeft)
            {
                for (int i = 0; i < this.signature.Count; ++i)
                {
                    for (int j = 0; j < this.signature[i].Count; ++j)
                    {
                        this.signature[i][j].X -= currentBoundary.XMin;
                    }
                }
            }
            else if (alignType == Align.BottomRight || alignType == Align.Right || alignType == Align.TopRight)
            {
                // Move the right side to the maximum bounding area ~ 65535.
                for (int i = 0; i < this.signature.Count; ++i)
                {
                    for (int j = 0; j < this.signature[i].Count; ++j)
                    {
                        // The right edge moves to 65535. For example, an XMax of 60000 shifts
                        // every X by 5535.
                        this.signature[i][j].X += MaximumPixelsWidth - currentBoundary.XMax;
                    }
                }
            }

            if (alignType == Align.BottomLeft || alignType == Align.BottomRight || alignType == Align.Bottom)
            {
                for (int i = 0; i < this.signature.Count; ++i)
                {
                    for (int j = 0; j < this.signature[i].Count; ++j)
                    {
                        this.signature[i][j].Y += MaximumPixelsHeight - currentBoundary.YMax;
                    }
                }
            }
            else if (alignType == Align.TopLeft || alignType == Align.Top || alignType == Align.TopRight)
            {
                for (int i = 0; i < this.signature.Count; ++i)
                {
                    for (int j = 0; j < this.signature[i].Count; ++j)
                    {
                        this.signature[i][j].Y -= currentBoundary.YMin;
                    }
                }
            }

            if (alignType == Align.Center)
            {
                int currentXDelta = currentBoundary.XMax - currentBoundary.XMin;
                int currentYDelta = currentBoundary.YMax - currentBoundary.YMin;
                // This centers the box. For example, a width of 10000 gives a desired XMin of
                // round(55535 / 2) = 27768.
                int desiredXMin = (int)Math.Round((MaximumPixelsWidth - currentXDelta) / 2.0);
                int desiredYMin = (int)Math.Round((MaximumPixelsHeight - currentYDelta) / 2.0);

                if (desiredXMin > currentBoundary.XMin)
                {
                    for (int i = 0; i < this.signature.Count; ++i)
                    {
                        for (int j = 0; j < this.signature[i].Count; ++j)
                        {
                            this.signature[i][j].X += (desiredXMin - currentBoundary.XMin);
                        }
                    }
                }
                else if (desiredXMin < currentBoundary.XMin)
                {
                    for (int i = 0; i < this.signature.Count; ++i)
                    {
                        for (int j = 0; j < this.signature[i].Count; ++j)
                        {
                            this.signature[i][j].X -= currentBoundary.XMin - desiredXMin;
                        }
                    }
                }

                if (desiredYMin > currentBoundary.YMin)
                {
                    for (int i = 0; i < this.signature.Count; ++i)
                    {
                        for (int j = 0; j < this.signature[i].Count; ++j)
                        {
                            this.signature[i][j].Y += desiredYMin - currentBoundary.YMin;
                        }
                    }
                }
                else if (desiredYMin < currentBoundary.YMin)
                {
                    for (int i = 0; i < this.signature.Count; ++i)
                    {
                        for (int j = 0; j < this.signature[i].Count; ++j)
                        {
                            this.signature[i][j].Y -= currentBoundary.YMin - desiredYMin;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the signature
        /// </summary>
        public void ClearSignature()
        {
            this.signature.Clear();
        }

        /// <summary>
        /// This method saves the current image to the clipboard as a bitmap.
        /// </summary>
        /// <param name="saveType">The ImageFormat to save the image as</param>
        /// <param name="imageWidthInPixels">The Width of the saved image</param>
        /// <param name="imageHeightInPixels">The Height of the saved image</param>
        public void CopyToClipboard(ImageType saveType, int imageWidthInPixels, int imageHeightInPixels)
        {
            if (imageHeightInPixels < 1 || imageWidthInPixels < 1)
            {
                throw new STValueOutOfRangeException("imageHeightInPixels or imageWidthInPixels is less than 1: " + imageHeightInPixels + ", " + imageWidthInPixels);
            }

            this.drawArea = new Bitmap(imageWidthInPixels, imageHeightInPixels, PixelFormat.Format32bppArgb);
            this.DrawSignature();

            // The clipboard gets its own copy: Mono's X11 clipboard keeps the image it is given
            // and reads it on request, after drawArea is disposed below.
            Clipboard.SetImage(new Bitmap(this.drawArea));

            this.drawArea.Dispose();
        }

        /// <summary>
        /// Method used to Crop the signature by a rectangle.
        /// </summary>
        /// <param name="cropType">This parameter specifies the cropping direction that will be used to crop the signature.</param>
        public void CropSignature(Crop cropType)
        {
            SignatureBoundary currentBoundary = new SignatureBoundary(this.signature);

            if ((cropType & Crop.Left) == Crop.Left)
            {
                for (int i = 0; i < this.signature.Count; ++i)
                {
                    for (int j = 0; j < this.signature[i].Count; ++j)
                    {
                        // Points are scaled linearly so that XMin moves to 0 while XMax stays
                        // where it is; a point at XMax gets a delta of 0. A box with no width
                        // (one X for all points) counts every point at XMin, so it moves to 0.
                        double tempPercent = currentBoundary.XMax == currentBoundary.XMin ? 0 : (double)(this.signature[i][j].X - currentBoundary.XMin) / (currentBoundary.XMax - currentBoundary.XMin);
                        double inverseTempPercent = 1.0 - tempPercent;
                        double tempDelta = inverseTempPercent * currentBoundary.XMin;

                        this.signature[i][j].X -= (int)Math.Round(tempDelta);
                    }
                }

                // A later Right crop must see the new left edge, so this is updated before the
                // Right pass runs.
                currentBoundary.XMin = MinimumPixelsWidth;
            }

            if ((cropType & Crop.Right) == Crop.Right)
            {
                for (int i = 0; i < this.signature.Count; ++i)
                {
                    for (int j = 0; j < this.signature[i].Count; ++j)
                    {
                        double tempPercent = currentBoundary.XMax == currentBoundary.XMin ? 0 : (double)(this.signature[i][j].X - currentBoundary.XMin) / (currentBoundary.XMax - currentBoundary.XMin);
                        // The point at XMin stays put and the point at XMax moves to 65535. For
                        // example, with XMax 60000, the right edge gains 5535.
                        double tempDelta = tempPercent * (MaximumPixelsWidth - currentBoundary.XMax);

                        this.signature[i][j].X += ((int)Math.Round(tempDelta));
                    }
                }

                currentBoundary.XMax = MaximumPixelsWidth;
            }

            if ((cropType & Crop.Top) == Crop.Top)
            {
                for (int i = 0; i < this.signature.Count; ++i)
                {
                    for (int j = 0; j < this.signature[i].Count; ++j)
                    {
                        // Same stretch as Left, applied to Y: YMin moves to 0.
                        double tempPercent = currentBoundary.YMax == currentBoundary.YMin ? 0 : (double)(this.signature[i][j].Y - currentBoundary.YMin) / (currentBoundary.YMax - currentBoundary.YMin);
                        double inverseTempPercent = 1.0 - tempPercent;
                        double tempDelta = inverseTempPercent * currentBoundary.YMin;

                        this.signature[i][j].Y -= (int)Math.Round(tempDelta);
                    }
                }

                currentBoundary.YMin = MinimumPixelsHeight;
            }

            if ((cropType & Crop.Bottom) == Crop.Bottom)
            {
                for (int i = 0; i < this.signature.Count; ++i)
                {
                    for (int j = 0; j < this.signature[i].Count; ++j)
                    {
                        double tempPercent = currentBoundary.YMax == currentBoundary.YMin ? 0 : (double)(this.signature[i][j].Y - currentBoundary.YMin) / (currentBoundary.YMax - currentBoundary.YMin);
                        double tempDelta = tempPercent * (MaximumPixelsHeight - currentBoundary.YMax);

                        this.signature[i][j].Y += (int)Math.Round(tempDelta);
                    }
                }

                currentBoundary.YMax = MaximumPixelsHeight;
            }
        }

        /// <summary>
        /// This method gets a csv signature from a file and sets its value to the signature.
        /// csv means comma-seperated-value. This function assumes that the signature is stored in a csv format.
        /// The format is x,y,a,r,g,b for each stroke. Each stroke is separated by an empty line.
        /// </summary>
        /// <param name="filePathName">The entire pathname of the file that holds the signature data.</param>
        public void GetSignatureFromCSVFile(string filePathName)
        {
            FileInfo filePath = new FileInfo(filePathName);
            StreamReader readFile = filePath.OpenText();
            // The existing signature is cleared before any line is parsed, so a parse failure
            // leaves it partly filled.
            this.signature.Clear();
            STSignaturePoint tempSignaturePoint;
            String readLine = String.Empty;

            try
            {
                while ((readLine = readFile.ReadLine()) != null)
                {
                    tempSignaturePoint = new STSignaturePoint();

                    // A blank line becomes a pen-up point at 0,0, which marks a break between strokes.
                    // Each non-blank line must hold at least six comma-separated fields, or indexing
                    // or parsing throws.
                    if (readLine != String.Empty)
                    {
                        String[] components = readLine.Split(',');
                        tempSignaturePoint.X = Int32.Parse(components[0]);
                        tempSignaturePoint.Y = Int32.Parse(components[1]);
                        tempSignaturePoint.A = Byte.Parse(components[2]);
                        tempSignaturePoint.R = Byte.Parse(components[3]);
                        tempSignaturePoint.G = Byte.Parse(components[4]);
                        tempSignaturePoint.B = Byte.Parse(components[5]);
                        tempSignaturePoint.SwitchStatus = STSignaturePoint.InputDeviceStatus.PenTipSwitchFingerDown;
                    }
                    else
                    {
                        tempSignaturePoint.X = 0;
                        tempSignaturePoint.Y = 0;
                        tempSignaturePoint.SwitchStatus = STSignaturePoint.InputDeviceStatus.PenTipSwitchFingerUp;
                        tempSignaturePoint.A = 255;
                        tempSignaturePoint.R = 0;
                        tempSignaturePoint.G = 0;
                        tempSignaturePoint.B = 0;
                    }

                    this.AddPoint(tempSignaturePoint);
                }
            }
            finally
            {
                readFile.Close();
            }
        }

        /// <summary>
        /// This method gets a signature from a file and sets its value to the signature.
        /// This function assumes that the signature is stored in an x-y location for each stroke, with the
        /// following format.
        /// x,y is an x-y location.
        /// a r g b is the alpha, red, green and blue value for a particular x,y location.
        /// a stroke is defined as a set of x-y locations.
        /// A blank line separates strokes.
        /// There is no blank line at the end of the file.
        /// </summary>
        /// <param name="filePathName">The entire pathname of the file that holds the signature data.</param>
        public void GetSignatureFromFile(string filePathName)
        {
            FileInfo filePath = new FileInfo(filePathName);
            StreamReader readFile = filePath.OpenText();
            this.signature.Clear();

            //figure out which file format the signature was saved in and read it accordingly
            String tempLine = readFile.ReadLine();
            // Only the first line is read to detect the format; the file is then reopened to parse
            // it from the start.
            readFile.Close();
            // If the file is empty or its first line has neither ',' nor '-', nothing is loaded and
            // the signature is left empty.
            if (tempLine != null && (tempLine.Contains(",") || tempLine.Contains("-")))
            {
                readFile = filePath.OpenText();

                STSignaturePoint tempSignaturePoint;
                String readLine = String.Empty;

                try
                {
                    while ((readLine = readFile.ReadLine()) != null)
                    {
                        tempSignaturePoint = new STSignaturePoint();

                        if (readLine != String.Empty)
                        {
                            // Splitting on ',', '-' and ' ' accepts both the "x,y-a r g b" layout and
                            // plain CSV. A negative number would add an extra empty field and shift
                            // the columns.
                            String[] components = readLine.Split(',', '-', ' ');
                            tempSignaturePoint.X = Int32.Parse(components[0]);
                            tempSignaturePoint.Y = Int32.Parse(components[1]);
                            tempSignaturePoint.A = Byte.Parse(components[2]);
                            tempSignaturePoint.R = Byte.Parse(components[3]);
                            tempSignaturePoint.G = Byte.Parse(components[4]);
                            tempSignaturePoint.B = Byte.Parse(components[5]);
                            tempSignaturePoint.SwitchStatus = STSignaturePoint.InputDeviceStatus.PenTipSwitchFingerDown;
                        }
                        else
                        {
                            tempSignaturePoint.X = 0;
                            tempSignaturePoint.Y = 0;
                            tempSignaturePoint.SwitchStatus = STSignaturePoint.InputDeviceStatus.PenTipSwitchFingerUp;
                            tempSignaturePoint.A = 255;
                            tempSignaturePoint.R = 0;
                            tempSignaturePoint.G = 0;
                            tempSignaturePoint.B = 0;
                        }

                        this.AddPoint(tempSignaturePoint);
                    }
                }
                finally
                {
                    readFile.Close();
                }
            }
        }

        /// <summary>
        /// Method used to retrieve a pointer to a signature point at a given location in the signature.
        /// </summary>
        /// <param name="strokeNumber">Stroke of the point to retrieve.</param>
        /// <param name="pointIndexInStroke">Point IN THE GIVEN STROKE to retrieve.</param>
        /// <returns>the signature point, or null if it doesn't exist</returns>
        public STSignaturePoint GetSignaturePoint(int strokeNumber, int pointIndexInStroke)
        {
            STSignaturePoint signaturePoint = null;
            // Both arguments are 1-based; an out-of-range pair returns null instead of throwing.
            strokeNumber--;
            pointIndexInStroke--;

            if (this.signature != null && strokeNumber >= 0 && strokeNumber < this.signature.Count &&
                pointIndexInStroke >= 0 && pointIndexInStroke < this.signature[strokeNumber].Count)
            {
                signaturePoint = this.signature[strokeNumber][pointIndexInStroke];
            }

            return signaturePoint;
        }

        /// <summary>
        /// This method is used to tell the signature to get the first signature point
        /// </summary>
        /// <returns>the first signature point</returns>
        public STSignaturePoint GetFirstSignaturePoint()
        {
            // The iterator state is stored on the instance, so only one walk can be active at a
            // time. Drawing and the copy constructor reset it too.
            this.strokeIterator = 0;
            this.pointIterator = 0;
            return this.GetNextSignaturePoint();
        }

        /// <summary>
        /// This method is used to tell the signature to get the next signature point
        /// </summary>
        /// <returns>the next signature point</returns>
        public STSignaturePoint GetNextSignaturePoint()
        {
            STSignaturePoint signaturePoint = null;

            if (this.strokeIterator < this.signature.Count)
            {
                if (this.pointIterator < this.signature[this.strokeIterator].Count)
                {
                    signaturePoint = this.signature[this.strokeIterator][this.pointIterator];
                    ++this.pointIterator;
                }
                else
                {
                    ++this.strokeIterator;
                    this.pointIterator = 0;
                    // Empty strokes are skipped by recursion, one level per stroke.
                    signaturePoint = this.GetNextSignaturePoint();
                }
            }

            return signaturePoint;
        }

        /// <summary>
        /// Remove a specific point from the signature (no method exists to remove a point using a reference or pointer).
        /// </summary>
        /// <param name="stroke">This is the stroke of the signature.</param>
        /// <param name="pointNumber">This is the point number for removal.</param>
        public void RemovePoint(int stroke, int pointNumber)
        {
            if (stroke < 1 || stroke > this.signature.Count)
            {
                throw new STValueOutOfRangeException("stoke doesn't exist in signature: " + stroke);
            }

            // stroke and pointNumber are 1-based.
            if (pointNumber < 1 || pointNumber > this.signature[stroke - 1].Count)
            {
                throw new STValueOutOfRangeException("point doesn't exist in stroke: " + pointNumber);
            }

            this.signature[stroke - 1].RemoveAt(pointNumber - 1);
        }

        /// <summary>
        /// Method used to replace a signature point inside the signature.
        /// </summary>
        /// <param name="signaturePoint">The point to replace where the current point is located.</param>
        /// <param name="stroke">The stroke in which the point resides.</param>
        /// <param name="pointNumber">The point number in the stroke where the point will be replaced.</param>
        public void Replace(STSignaturePoint signaturePoint, int stroke, int pointNumber)
        {
            // stroke and pointNumber are 1-based.
            if (stroke < 1 || stroke > this.signature.Count)
            {
                throw new STValueOutOfRangeException("stroke is not in the signature: " + stroke);
            }

            if (pointNumber < 1 || pointNumber > this.signature[stroke - 1].Count)
            {
                throw new STValueOutOfRangeException("point (" + pointNumber + ") is not in the stroke (" + stroke + ")");
            }

            this.signature[stroke - 1].RemoveAt(pointNumber - 1);
            this.signature[stroke - 1].Insert(pointNumber - 1, signaturePoint);
        }

        /// <summary>
        /// This method saves the signature to a csv file.
        /// csv means comma-separated-value. This function saves the the signature as a csv format.
        /// The format is x,y,a,r,g,b for each stroke. Each stroke is separated by an empty line.
        /// </summary>
        /// <param name="filename">This is the entire filename of the signature to save the file to</param>
        public void SaveAsCSV(string filename)
        {
            StreamWriter signatureFile = File.CreateText(filename);

            try
            {
                for (int stroke = 0; stroke < this.signature.Count; ++stroke)
                {
                    for (int pnt = 0; pnt < this.signature[stroke].Count; ++pnt)
                    {
                        // A pen-up point is written as a blank line alone, which the readers parse
                        // as a stroke break (a pen-up point at 0,0).
                        if (this.signature[stroke][pnt].SwitchStatus != STSignaturePoint.InputDeviceStatus.PenTipSwitchFingerUp)
                        {
                            signatureFile.WriteLine("" + this.signature[stroke][pnt].X + ","
                                         + this.signature[stroke][pnt].Y + ","
                                         + this.signature[stroke][pnt].A + ","
                                         + this.signature[stroke][pnt].R + ","
                                         + this.signature[stroke][pnt].G + ","
                                         + this.signature[stroke][pnt].B);
                        }
                        else
                        {
                            signatureFile.WriteLine();
                        }
                    }
                }
            }
            catch (ObjectDisposedException)
            {
                Debug.Assert(false, "StreamWriter was closed even though it was just opened");
            }

            signatureFile.Close();
        }

        /// <summary>
        /// This methos saves the signature to a file.
        /// This function saves the the signature as an x-y location for each stroke, with the
        /// following format.
        /// x,y is an x-y location.
        /// a r g b is the alpha, red, green and blue value for a particular x,y location.
        /// a stroke is defined as a set of x-y locations.
        /// A blank line separates strokes.
        /// There is no blank line at the end of the file.
        /// </summary>
        /// <param name="filePathName">This is the entire filename of the signature to save the file to.</param>
        public void SaveAsFile(string filePathName)
        {
            StreamWriter signatureFile = File.CreateText(filePathName);

            try
            {
                for (int stroke = 0; stroke < this.signature.Count; ++stroke)
                {
                    for (int pnt = 0; pnt < this.signature[stroke].Count; ++pnt)
                    {
                        // The "x,y-a r g b" layout written here is what GetSignatureFromFile
                        // detects from the ',' or '-' in the first line. A pen-up point is written
                        // as a blank line alone.
                        if (this.signature[stroke][pnt].SwitchStatus != STSignaturePoint.InputDeviceStatus.PenTipSwitchFingerUp)
                        {
                            signatureFile.WriteLine("" + this.signature[stroke][pnt].X + ","
                                            + this.signature[stroke][pnt].Y + "-"
                                            + this.signature[stroke][pnt].A + " "
                                            + this.signature[stroke][pnt].R + " "
                                            + this.signature[stroke][pnt].G + " "
                                            + this.signature[stroke][pnt].B);
                        }
                        else
                        {
                            signatureFile.WriteLine();
                        }
                    }
                }
            }
            catch (ObjectDisposedException)
            {
                Debug.Assert(false, "StreamWriter was closed even though it was just opened");
            }

            signatureFile.Close();
        }

        /// <summary>
        /// This method sets the A, R, G, B values to the specified RGBA values.
        /// </summary>
        /// <param name="filePathName">This is the entire filename of the signature to save the file to.</param>
        /// <param name="A">This is the 8-bit Alpha value of the signature on the sigPad and in the file.</param>
        /// <param name="R">This is the 8-bit Red value of the signature on the sigPad and in the file.</param>
        /// <param name="G">This is the 8-bit Green value of the signature on the sigPad and in the file.</param>
        /// <param name="B">This is the 8-bit Blue value of the signature on the sigPad and in the file.</param>
        public void SaveAsFile(string filePathName, Byte A, Byte R, Byte G, Byte B)
        {
            for (int stroke = 0; stroke < this.signature.Count; ++stroke)
            {
                for (int pnt = 0; pnt < this.signature[stroke].Count; ++pnt)
                {
                    // The stored points are recolored permanently, not only in the file written.
                    this.signature[stroke][pnt].A = A;
                    this.signature[stroke][pnt].R = R;
                    this.signature[stroke][pnt].G = G;
                    this.signature[stroke][pnt].B = B;
                }
            }

            this.SaveAsFile(filePathName);
        }

        /// <summary>
        /// This method saves the signature to an image file of the type specified in the signatureType parameter.
        /// </summary>
        /// <param name="saveType">This is the enum that contains the different types of images that are supported.</param>
        /// <param name="imageWidthInPixels">This is the desired width of the image.</param>
        /// <param name="imageHeightInPixels">This is the desired height of the image.</param>
        /// <param name="filePathName">This is where the image will be saved to.</param>
        public void SaveAsImage(ImageType saveType, int imageWidthInPixels, int imageHeightInPixels, string filePathName)
        {
            if (imageWidthInPixels < 1 || imageHeightInPixels < 1)
            {
                throw new STValueOutOfRangeException("imageHeightInPixels or imageWidthInPixels is less than 1: " + imageHeightInPixels + ", " + imageWidthInPixels);
            }

            try
            {
                this.drawArea = new Bitmap(imageWidthInPixels, imageHeightInPixels, PixelFormat.Format32bppArgb);
            }
            catch (ArgumentException)
            {
                Debug.Assert(false, "Bad argument passed to BitMap constructor");
                throw;
            }

            this.DrawSignature();

            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
            // Create an Encoder object based on the GUID for the quality compression render parameter.
            EncoderParameter myEncoderParamQuality = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 85L);

            // Create an EncoderParameters object
            EncoderParameters myEncoderParams = new EncoderParameters(1);
            int i = 0;
            // If no encoder matches, i ends up equal to encoders.Length and the Save call indexes
            // past the end. Matching uses "image/" plus the lowercased enum name, so BMP, GIF,
            // TIFF and PNG are compared by their GDI+ MIME types.
            for (i = 0; i < encoders.Length; ++i)
            {
                if (encoders[i].MimeType == "image/" + saveType.ToString().ToLower())
                {
                    break;
                }
            }

            // Quality 85 is passed to whichever encoder is selected.
            myEncoderParams.Param[0] = myEncoderParamQuality;

            // When the extension does not match saveType, the last dot-separated segment is
            // replaced by the type name. For example, "sig.png" saved as JPEG becomes "sig.jpeg",
            // and "sig" becomes "sig.jpeg".
            String[] properExtension = filePathName.Split('.');
            if (properExtension[properExtension.Length - 1].ToUpper() != saveType.ToString().ToUpper())
            {
                if (properExtension.Length > 1)
                {
                    filePathName = String.Empty;
                }

                for (int j = 0; j < properExtension.Length - 1; ++j)
                {
                    filePathName = filePathName + properExtension[j] + ".";
                }

                if (properExtension.Length == 1)
                {
                    filePathName += ".";
                }

                filePathName += saveType.ToString().ToLower();
            }

            // Some save exceptions need to be handled. Return an exception if need be
            try
            {
                this.drawArea.Save(filePathName, encoders[i], myEncoderParams);
            }
            catch (ArgumentNullException)
            {
                Debug.Assert(false, "ArgumentNull exception in SaveAsImage");
            }
            catch (IOException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw new IOException("Exception while SaveAsImage. " + e.ToString() + ":" + e.Message);
            }
            finally
            {
                this.drawArea.Dispose();
            }
        }

        /// <summary>
        /// This method saves an image to memory and returns a pointer to image in memory.
        /// It is very important that the caller of this method calls Marshal.FreeHGlobal
        /// when the caller is finished using the image in memory.
        /// </summary>
        /// <param name="imageWidthInPixels">This is the desired width of the image.</param>
        /// <param name="imageHeightInPixels">This is the desired height of the image.</param>
        /// <param name="saveType">This is the enum that contains the different types of images that are supported.</param>
        /// <returns>starting location of an array of bytes in memory containing the image</returns> 
        public unsafe ImageInMemory SaveToClipboard(ImageType saveType, int imageWidthInPixels, int imageHeightInPixels)
        {
            if (imageHeightInPixels < 1 || imageWidthInPixels < 1)
            {
                throw new STValueOutOfRangeException("imageHeightInPixels or imageWidthInPixels is less than 1: " + imageHeightInPixels + ", " + imageWidthInPixels);
            }

            try
            {
                this.drawArea = new Bitmap(imageWidthInPixels, imageHeightInPixels, PixelFormat.Format32bppArgb);
            }
            catch (ArgumentException)
            {
                Debug.Assert(false, "Bad argument passed to BitMap constructor");
                throw;
            }

            this.DrawSignature();

            MemoryStream newMemoryStream = new MemoryStream();
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
            EncoderParameter myEncoderParamQuality = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 85L);
            EncoderParameters myEncoderParams = new EncoderParameters(1);
            int i = 0;
            for (i = 0; i < encoders.Length; ++i)
            {
                if (encoders[i].MimeType == "image/" + saveType.ToString().ToLower())
                {
                    break;
                }
            }

            myEncoderParams.Param[0] = myEncoderParamQuality;
            this.drawArea.Save(newMemoryStream, encoders[i], myEncoderParams);
            this.drawArea.Dispose();

            // ToArray still works on a closed MemoryStream, so the encoded bytes remain available
            // after Close.
            newMemoryStream.Close();
            Byte[] tempData = newMemoryStream.ToArray();

            // The returned block lives in unmanaged memory. It is never freed here; the caller
            // owns it and must release it with Marshal.FreeHGlobal.
            IntPtr pointerToArray = Marshal.AllocHGlobal(tempData.Length);
            ImageInMemory image;
            image.startingLocation = (byte*)pointerToArray.ToPointer();
            image.imageSize = tempData.Length;
            image.fileType = saveType;
            try
            {
                // The stream's length and capacity both equal the image size, so exactly
                // tempData.Length bytes are copied into the block.
                UnmanagedMemoryStream tempMemoryStream = new UnmanagedMemoryStream(image.startingLocation, tempData.Length, tempData.Length, FileAccess.Write);
                tempMemoryStream.Write(tempData, 0, tempData.Length);
                tempMemoryStream.Close();
            }
            catch (ArgumentNullException)
            {
                Debug.Assert(false, "ArgumentNull exception in SaveAsImage");
            }
            catch (IOException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw new IOException("Exception while SaveAsImage. " + e.ToString() + ":" + e.Message);
            }

            return image;
        }
    }
}
