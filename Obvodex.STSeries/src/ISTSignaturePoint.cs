using System.Runtime.InteropServices;

namespace Obvodex.STSeries
{
    /// <summary>
    /// Defines a STSignaturePoint exposed to COM language such as Visual Basic. 
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ISTSignaturePoint
    {
        /// <summary>
        /// Gets or sets a the signature color component of signature point.
        /// </summary>
        /// <value>The a.</value>
        byte A
        {
            // Dual COM interface, so the member order here fixes the vtable slots. Reordering or
            // inserting members breaks already compiled COM clients.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a the signature color component of signature point.
        /// </summary>
        /// <value>The b.</value>
        byte B
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a the signature color component of signature point.
        /// </summary>
        /// <value>The g.</value>
        byte G
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a the signature color component of signature point.
        /// </summary>
        /// <value>The r.</value>
        byte R
        {
            get;
            set;
        }

        /// <summary>
        /// Gets a value representing the state of the InputDeviceStatus when a signature point is captured.
        /// </summary>
        /// <value>The switch status.</value>
        STSignaturePoint.InputDeviceStatus SwitchStatus
        {
            // Get-only on the COM interface, so COM clients can read the pen state but not change
            // it, even though the class exposes a setter.
            get
            ;
        }

        /// <summary>
        /// Gets or sets the X coordinate (horizontal value) of this STSignaturePoint in pixels.
        /// </summary>
        /// <value>The X.</value>
        int X
        {
            // X and Y are pixel coordinates. The class copies them straight into a Point with no
            // range check, so negative values pass through unchanged.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Y coordinate (vertical value) of this STSignaturePoint in pixels
        /// </summary>
        /// <value>The Y.</value>
        int Y
        {
            get;
            set;
        }
    }
}
