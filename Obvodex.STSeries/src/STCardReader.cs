using System.Runtime.InteropServices;
using System;

namespace Obvodex.STSeries
{
	/// <summary>
	/// Card reader of a device; raises an event to its registered listeners when a card is swiped.
	/// </summary>
	[Guid("D8FB8E0F-388D-4206-84C8-28E2CF3AD88D"),
	 ClassInterface(ClassInterfaceType.None), ComSourceInterfaces(typeof(IUnmanagedEvents))]
	[ComVisible(true)]
	public class STCardReader : ISTCardReader
	{
		/// <summary>
		/// Private multicast event. Listeners are added and removed only through the Register and
		/// Unregister methods.
		/// </summary>
		private event CardSwipedEventHandler CardSwipedEvent;
		/// <summary>
		/// Counts registrations, not distinct handlers. The same handler registered twice counts 2.
		/// </summary>
		private int isRegisteredForCardSwipedEvent = 0;

		/// <summary>
		/// Instantiates a card reader.
		/// </summary>
		public STCardReader() {}
		/// <summary>
		/// The number of registrations for the card swiped event; never below zero.
		/// </summary>
		public int IsRegisteredForCardSwipedEvent
		{
			get { return isRegisteredForCardSwipedEvent; }
			// Clamps at zero. Extra unregister calls leave the count at 0 instead of going
			// negative, for example 0 - 1 gives 0.
			internal set { isRegisteredForCardSwipedEvent = (value > -1) ? value: 0; }
		}
		

		/// <summary>
		/// Registers a handler that is called when a card is swiped.
		/// </summary>
		/// <param name="sender">The object registering the handler.</param>
		/// <param name="target">The handler to call.</param>
		/// <returns>0 on success</returns>
		public int RegisterForCardSwipedEvent(object sender, CardSwipedEventHandler target)
		{
			// Adding the same handler twice means it is called twice per swipe. Each registration
			// needs its own unregister.
			CardSwipedEvent += target;
			// Always succeeds. The return value of 0 is fixed and the sender argument is not used.
			IsRegisteredForCardSwipedEvent += 1;
			return 0;// success
		}
		/// <summary>
		/// Unregisters a handler from the card swiped event.
		/// </summary>
		/// <param name="sender">The object unregistering the handler.</param>
		/// <param name="target">The handler to remove.</param>
		/// <returns>0 on success</returns>
		public int UnregisterForCardSwipedEvent(object sender, CardSwipedEventHandler target)
		{
			// Removing a handler that was never added leaves the event unchanged, and the count too.
			CardSwipedEventHandler registered = CardSwipedEvent;
			CardSwipedEvent -= target;
			if(CardSwipedEvent != registered)
				IsRegisteredForCardSwipedEvent -= 1;
			return 0;//success
		}

		/// <summary>
		/// Raises the card swiped event.
		/// </summary>
		/// <param name="e">The content and status of the swiped card.</param>
		/// <returns>0 if a handler was called, -1 if none is registered</returns>
		internal int ThrowCardSwipedEvent(CardSwipedEventArgs e)
		{
			int iRetval = -1;
			// With no handlers the swipe is dropped and -1 is returned. Handlers run synchronously
			// on the caller's thread, and an exception in one stops the rest.
			if(CardSwipedEvent != null)
			{
				CardSwipedEvent(this, e);
				iRetval = 0;//success
			}
			return iRetval;
		}
		
		
		/// <summary>
		/// Content and status of a swiped card.
		/// </summary>
		[InterfaceType(ComInterfaceType.InterfaceIsDual)]
		public interface ICardSwipedEventArgs
		{
			/// <summary>
			/// The format of the swiped card.
			/// </summary>
			CardFormat CurrentCardFormat
			{
				get;
			}
			
			/// <summary>
			/// Read status of track one.
			/// </summary>
			TrackReadStatus TrackOneStatus
			{
				get;
			}
			
			/// <summary>
			/// Read status of track two.
			/// </summary>
			TrackReadStatus TrackTwoStatus
			{
				get;
			}
			
			/// <summary>
			/// Read status of track three.
			/// </summary>
			TrackReadStatus TrackThreeStatus
			{
				get;
			}
			
			/// <summary>
			/// Content of track one.
			/// </summary>
			string TrackOneContent
			{
				get;
			}
			
			/// <summary>
			/// Content of track two.
			/// </summary>
			string TrackTwoContent
			{
				get;
			}
			
			/// <summary>
			/// Content of track three.
			/// </summary>
			string TrackThreeContent
			{
				get;
			}
		}
		
		/// <summary>
		/// Format of a swiped card.
		/// </summary>
		public enum CardFormat
		{
			/// <summary>
			/// A financial card.
			/// </summary>
			Financial = 1,
			
			/// <summary>
			/// An unknown card format.
			/// </summary>
			Unknown = 255,
		}
		/// <summary>
		/// Content and status of a swiped card, passed to the card swiped event.
		/// </summary>
		[ClassInterface(ClassInterfaceType.None), Guid("E1573A18-F7C8-4DD4-B139-F192C1258F2A")]
		[ComVisible(true)]
		public class CardSwipedEventArgs : EventArgs, ICardSwipedEventArgs
		{
			CardFormat _CurrentCardFormat;
			TrackReadStatus _TrackOneStatus;
			TrackReadStatus _TrackTwoStatus;
			TrackReadStatus _TrackThreeStatus;
			string _TrackOneContent;
			string _TrackTwoContent;
			string _TrackThreeContent;

			/// <summary>
			/// The format of the swiped card.
			/// </summary>
			public CardFormat CurrentCardFormat { get => _CurrentCardFormat; set => _CurrentCardFormat = value; }
			/// <summary>
			/// Read status of track one.
			/// </summary>
			public TrackReadStatus TrackOneStatus { get => _TrackOneStatus; set => _TrackOneStatus = value; }
			/// <summary>
			/// Read status of track two.
			/// </summary>
			public TrackReadStatus TrackTwoStatus { get => _TrackTwoStatus; set => _TrackTwoStatus = value; }
			/// <summary>
			/// Read status of track three.
			/// </summary>
			public TrackReadStatus TrackThreeStatus { get => _TrackThreeStatus; set => _TrackThreeStatus = value; }
			/// <summary>
			/// Content of track one.
			/// </summary>
			public string TrackOneContent { get => _TrackOneContent; set => _TrackOneContent = value; }
			/// <summary>
			/// Content of track two.
			/// </summary>
			public string TrackTwoContent { get => _TrackTwoContent; set => _TrackTwoContent = value; }
			/// <summary>
			/// Content of track three.
			/// </summary>
			public string TrackThreeContent { get => _TrackThreeContent; set => _TrackThreeContent = value; }
		}
		/// <summary>
		/// Read status of a card track.
		/// </summary>
		public enum TrackReadStatus
		{
			/// <summary>
			/// The track was read correctly.
			/// </summary>
			Valid = 0,
			
			/// <summary>
			/// The track had a parity error.
			/// </summary>
			ParityError = 1,
			
			/// <summary>
			/// The track format is not known.
			/// </summary>
			UnkownFormat = 16,
			
			/// <summary>
			/// The track data is corrupt.
			/// </summary>
			Corrupt = 17,
		}
		/// <summary>
		/// Handler for the card swiped event.
		/// </summary>
		/// <param name="sender">The card reader that raised the event.</param>
		/// <param name="e">The content and status of the swiped card.</param>
		public delegate void CardSwipedEventHandler(object sender, CardSwipedEventArgs e);
	}
}
