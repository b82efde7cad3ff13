namespace PelveNex.UI.Mvvm
{
    using GalaSoft.MvvmLight.Messaging;

    /// <summary>
    /// Messenger message that asks for something to be shown.
    /// </summary>
    public class ShowMessage : MessageBase
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ShowMessage" /> class.
        /// See the MVVM Light documentation at: http://www.mvvmlight.net/
        /// </summary>
        /// <param name="sender">The message's sender.</param>
        public ShowMessage(object sender)
            : base(sender)
        {
        }
        #endregion
    }
}
