using System;

namespace Obvodex.STSeries
{
    /// <summary>
    /// The parent of the ST exceptions. Useful for handling errors generally in an application.
    /// </summary>
    public class STException : System.Exception
    {
        /// <summary>
        /// Standard constructor.
        /// </summary>
        public STException()
            : base("Generic STException")
        {
        }

        /// <summary>
        /// A constructor that sets the exception message.
        /// </summary>
        /// <param name="msgString">The exception message to use.</param>
        public STException(string msgString)
            : base(msgString)
        {
        }
    }


    /// <summary>
    /// An exception that is thrown when there is a problem rendering an image to the display.
    /// </summary>
    public class STRenderImageException : STException
    {
        /// <summary>
        /// The exception constructor with a message.
        /// </summary>
        /// <param name="_failure">The exception message.</param>
        public STRenderImageException(string _failure)
            : base(_failure)
        {
        }
    }


    /// <summary>
    /// A class to make detecting a region not set exception java style.
    /// </summary>
    public class RegionNotSetException : Exception
    {
        /// <summary>
        /// Standard Constructor.
        /// </summary>
        public RegionNotSetException()
            : base()
        {
        }
        /// <summary>
        /// An overload standard Constructor with a message.
        /// </summary>
        /// <param name="message">The message to associate with the exception.</param>
        public RegionNotSetException(string message)
            : base(message)
        {
        }

    }

    /// <summary>
    /// An exception that is thrown when the selected region from the device is not a button region.
    /// </summary>
    public class NotAButtonException : STException
    {
        /// <summary>
        /// A constructor that sets a default exception message.
        /// </summary>
        public NotAButtonException()
            : base("The requested region is not a button")
        {
        }

        /// <summary>
        /// A constructor that sets the exception message.
        /// </summary>
        /// <param name="msgString">The exception message to use.</param>
        public NotAButtonException(string msgString)
            : base(msgString)
        {
        }

        /// <summary>
        /// A constructor that accepts the region that was incorrectly requested
        /// using the standard exception message.
        /// </summary>
        /// <param name="region">The region id the user requested.</param>
        public NotAButtonException(int region)
            : base("Region " + region + ": This is not a button region")
        {
        }


        /// <summary>
        /// A constructor that accepts the region that was incorrectly requested.
        /// </summary>
        /// <param name="msgString">The custom exception message to use.</param>
        /// <param name="region">The region id the user requested.</param>
        public NotAButtonException(string msgString, int region)
            : base("Region " + region + ": " + msgString)
        {
        }
    }

    /// <summary>
    /// An exception that is thrown when a value or an index is outside its valid range.
    /// </summary>
    public class STValueOutOfRangeException : STException
    {
        /// <summary>
        /// A constructor that sets the exception message.
        /// </summary>
        /// <param name="msgString">The exception message to use.</param>
        public STValueOutOfRangeException(string msgString)
            : base(msgString)
        {
        }
    }

    /// <summary>
    /// An exception that is thrown when the device is not open, or could not be opened.
    /// </summary>
    public class STDeviceNotOpenedException : STException
    {
        /// <summary>
        /// A constructor that sets the exception message.
        /// </summary>
        /// <param name="msgString">The exception message to use.</param>
        public STDeviceNotOpenedException(string msgString)
            : base(msgString)
        {
        }
    }

    /// <summary>
    /// An exception that is thrown when the device does not support the requested property or operation.
    /// </summary>
    public class STPropertyNotSupportedByDeviceException : STException
    {
        /// <summary>
        /// A constructor that sets the exception message.
        /// </summary>
        /// <param name="msgString">The exception message to use.</param>
        public STPropertyNotSupportedByDeviceException(string msgString)
            : base(msgString)
        {
        }
    }

    /// <summary>
    /// An exception that is thrown when a workflow file cannot be parsed.
    /// </summary>
    public class STSeriesWorkflowException : STException
    {
        /// <summary>
        /// A constructor that sets the exception message.
        /// </summary>
        /// <param name="msgString">The exception message to use.</param>
        public STSeriesWorkflowException(string msgString)
            : base(msgString)
        {
        }
    }

}
