using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace Obvodex.STSeries
{
    /// <summary>
    /// Represents a signature point captured from a pen or finger "down event" on a capture region of a tablet. 
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), ComVisible(true), Guid("F298683E-F24A-4AB7-B792-AC1A3649BF01")]
    public class STSignaturePoint : ISTSignaturePoint
    {
        #region Member Variables
        /// <summary>
        /// Default colour is opaque black (alpha 255), so a point with no colour assigned still
        /// draws visibly.
        /// </summary>
        private Color signatureColor = Color.Black;
        private Point signaturePoint = new Point(0, 0);
        /// <summary>
        /// A new point starts as pen down (flag value 1). Pen up is 0, so testing it with HasFlag
        /// is always true; compare for equality instead.
        /// </summary>
        private InputDeviceStatus switchStatus = InputDeviceStatus.PenTipSwitchFingerDown;
        #endregion

        #region Default Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="STSignaturePoint"/> class.
        /// </summary>
        public STSignaturePoint()
        {
        }
        #endregion

        #region Copy Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="STSignaturePoint"/> class.
        /// </summary>
        /// <param name="oldPoint">The old point.</param>
        public STSignaturePoint(STSignaturePoint oldPoint)
        {
            // Copies through the setters, so each colour channel is rebuilt one at a time. The
            // channel order does not matter because each setter keeps the other three. A null
            // oldPoint throws NullReferenceException.
            X = oldPoint.X;
            Y = oldPoint.Y;
            R = oldPoint.R;
            G = oldPoint.G;
            B = oldPoint.B;
            A = oldPoint.A;
            SwitchStatus = oldPoint.SwitchStatus;
        }
        #endregion

        #region SignatureColor
        /// <summary>
        /// Gets or sets a the signature color component of signature point.
        /// </summary>
        /// <value>The a.</value>
        public byte A
        {
            get { return signatureColor.A; }
            // Color is an immutable struct, so each channel setter builds a new Color that keeps
            // the other three channels. For example, setting A = 128 on black gives ARGB (128, 0,
            // 0, 0). Byte inputs are always within FromArgb's 0 to 255 range.
            set { signatureColor = Color.FromArgb(value, signatureColor.R, signatureColor.G, signatureColor.B); }
        }
        /// <summary>
        /// Gets or sets a the signature color component of signature point.
        /// </summary>
        /// <value>The b.</value>
        public byte B
        {
            get { return signatureColor.B; }
            set { signatureColor = Color.FromArgb(signatureColor.A, signatureColor.R, signatureColor.G, value); }
        }
        /// <summary>
        /// Gets or sets a the signature color component of signature point.
        /// </summary>
        /// <value>The g.</value>
        public byte G
        {
            get { return signatureColor.G; }
            set { signatureColor = Color.FromArgb(signatureColor.A, signatureColor.R, value, signatureColor.B); }
        }
        /// <summary>
        /// Gets or sets a the signature color component of signature point.
        /// </summary>
        /// <value>The r.</value>
        public byte R
        {
            get { return signatureColor.R; }
            set { signatureColor = Color.FromArgb(signatureColor.A, value, signatureColor.G, signatureColor.B); }
        }

        #endregion

        #region SwitchStatus
        /// <summary>
        /// Gets or sets a value representing the state of the InputDeviceStatus when a signature point is captured.
        /// </summary>
        /// <value>The switch status.</value>
        public InputDeviceStatus SwitchStatus
        {
            get { return switchStatus; }
            set { switchStatus = value; }
        }
        #endregion

        #region X and Y Coordinates

        /// <summary>
        /// Gets or sets the X coordinate (horizontal value) of this STSignaturePoint in pixels.
        /// </summary>
        /// <value>The X.</value>
        public int X
        {
            set {
                // Point is a struct stored in a field, so assigning to its X changes the stored
                // value in place. The same assignment through a property would only change a copy.
                signaturePoint.X = value;

            }
            get { return this.signaturePoint.X; }
        }

        /// <summary>
        /// Gets or sets the Y coordinate (vertical value) of this STSignaturePoint in pixels
        /// </summary>
        /// <value>The Y.</value>
        public int Y
        {
            set { signaturePoint.Y = value; }
            get { return this.signaturePoint.Y; }
        }
        #endregion

        /// <summary>
        /// List of values that represent the state of the InputDevice used to capture a signature.
        /// </summary>
        [Flags]
        public enum InputDeviceStatus
        {
            /// <summary>
            /// Pen is up.
            /// </summary>
            PenTipSwitchFingerUp = 0,

            /// <summary>
            /// Pen is down.
            /// </summary>
            PenTipSwitchFingerDown = 1
        }
    }

}
