using System.Runtime.InteropServices;

namespace Obvodex.STSeries
{
	/// <summary>
	/// Defines the card reader exposed to COM languages such as Visual Basic.
	/// </summary>
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface ISTCardReader
	{
		/// <summary>
		/// The number of registrations for the card swiped event.
		/// </summary>
		int IsRegisteredForCardSwipedEvent { get; }

		/// <summary>
		/// Registers a handler that is called when a card is swiped.
		/// </summary>
		int RegisterForCardSwipedEvent(object sender, STCardReader.CardSwipedEventHandler target);

		/// <summary>
		/// Unregisters a handler from the card swiped event.
		/// </summary>
		int UnregisterForCardSwipedEvent(object sender, STCardReader.CardSwipedEventHandler target);
	}
}
