/*
 * Abstract base for binding items. Derived types supply ordering and equality, while the base
 * keeps the load state in a BindingItemState instance, a disposed flag and a PropertyChanged event
 * that subclasses raise through a protected helper.
 */
namespace PelveNex.DataBinding.AsyncBindings
{
	using System.ComponentModel;

	public abstract class BaseBindingItem : IBindingItem<BaseBindingItem>
	{
		protected BindingItemState _bindingItemState = new BindingItemState();

		public BindingItemState BindingItemState
		{
			get { return _bindingItemState; }
		}

		#region implementations

		public abstract int CompareTo(BaseBindingItem other);

		public abstract bool Equals(BaseBindingItem other);

		/// <summary>
		/// The default load finishes at once: it marks the shared state as loaded and reports
		/// success. Overrides that do not call the base leave IsLoaded unchanged.
		/// </summary>
		public virtual bool LoadAsync()
		{
			this.BindingItemState.IsLoaded = true;
			return true;
		}


		public virtual bool RefreshAsync()
		{
			return true;
		}

		private volatile bool _disposed;

		public virtual void Dispose()
		{
			_disposed = true;
		}

		public bool Disposed
		{
			get { return _disposed; }
		}

		#region INotifyPropertyChanged

		public virtual event PropertyChangedEventHandler PropertyChanged;

		protected void RaiseNotifyPropertyChanged(PropertyChangedEventArgs args)
		{
			// Copying the handler to a local keeps a concurrent unsubscribe between the null check
			// and the call from producing a null invocation.
			var handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, args);
			}
		}

		#endregion

		#endregion implementations

	}
}
