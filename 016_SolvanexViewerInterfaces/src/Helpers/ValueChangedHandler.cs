namespace Solvanex.Viewer.Interfaces.Helpers
{
    /// <summary>
    /// Handles a value changed event.
    /// </summary>
    /// <param name="e">The instance containing informations about old and new value.</param>
    public delegate void ValueChangedHandler<T>(EventArgs<T> e);

    /// <summary>
    /// Handles a value changed event.
    /// </summary>
    public delegate void ValueChangedHandler();

    /// <summary>
    /// Handles a cancellable value changed event.
    /// </summary>
    /// <param name="e">The instance containing infomrations about old and new value.</param>
    public delegate void CancellableValueChangedHandler<T>(CancellableEventArgs<T> e);
}
