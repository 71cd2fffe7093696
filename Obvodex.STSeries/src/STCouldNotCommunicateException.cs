namespace Obvodex.STSeries
{
	
	/// <summary>
	/// Exception for when the device could not open the port for communication.
	/// </summary>
	public class STCouldNotCommunicateException : STException
	{
			
		/// <summary>
		/// Default constructor, sets the message string.
		/// </summary>
		public STCouldNotCommunicateException() : base("Could not communicate with device") {}
		
		
		/// <summary>
		/// Constructor used to set the message string.
		/// </summary>
		/// <param name="msgString">Sets the message</param>
		public STCouldNotCommunicateException(string msgString) : base(msgString) {}
		
	}
}
