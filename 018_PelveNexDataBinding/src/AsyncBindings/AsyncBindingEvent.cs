namespace PelveNex.DataBinding.AsyncBindings
{
	using System.Threading;

	/// <summary>
	/// Class used to pass information back to the async operation base class i.e. OnProgressChanged, OnCompletion, etc
	/// </summary>
	internal class AsyncBindingEvent : IAsyncBindingEvent
	{
		// This holds the delegate
		private SendOrPostCallback _d;
		// this holds the argument list
		private object _state;

		// constructor code. Just holds references as set by code in Event class
		public AsyncBindingEvent(SendOrPostCallback d, object state)
		{
			// The callback and state are stored exactly as given. Null is not checked for either.
			_d = d;
			_state = state;
		}

		// properties that expose the information
		public SendOrPostCallback d
		{
			get { return _d; }
		}

		public object state
		{
			get { return _state; }
		}
	}
}
