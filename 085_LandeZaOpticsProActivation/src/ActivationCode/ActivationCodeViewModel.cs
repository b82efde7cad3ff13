/*
 * Keeps one activation code split into five part view models that all share the same code object.
 * Each part's Part change is subscribed to, so any edit republishes the full code and its validity
 * through two events. SetActivationCode strips whitespace and dashes from pasted text, loads it,
 * refreshes every part and then raises the events. Cleanup unsubscribes the parts and drops all
 * event listeners.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using PelveNex.DataBinding.Extensions;
using PelveNex.ViewModel;

namespace LandeZa.OpticsPro.Activation.ActivationCode
{
    public class ActivationCodeViewModel : ViewModelBase
    {
        private readonly ActivationCode activationCode = new ActivationCode();
        /// <summary>
        /// Slot i is built with index i, from 0 to 4. The indexer below does no range check, so an
        /// index outside 0..4 throws.
        /// </summary>
        private readonly ActivationCodePartViewModel[] parts = new ActivationCodePartViewModel[ 5 ];

        public event Action<string> ActivationCodeChanged;
        public event Action<Boolean> ActivationCodeIsValid;

        public ActivationCodeViewModel()
        {
            for( var i = 0; i < this.parts.Length; i++ ) {
                this.parts[ i ] = new ActivationCodePartViewModel( this.activationCode, i );
                // Any Part notification reaches ActivationCodePartChanged, including one raised
                // for a rejected edit.
                this.parts[ i ].Subscribe( this.ActivationCodePartChanged, s => s.Part );
            }
        }

        internal string ActivationCode
        {
            get {
                return this.activationCode.Code;
            }
        }

        public ActivationCodePartViewModel this[ int value ]
        {
            get {
                return this.parts[ value ];
            }
        }

        public void SetActivationCode( string activationCodeString )
        {
            // For example, "ABCD-EFGH 1234" becomes "ABCDEFGH1234" before it reaches the code
            // object.
            activationCodeString = Regex.Replace( activationCodeString, "[\\s-]", string.Empty );
            this.activationCode.SetActivationCode( activationCodeString );

            // Each part must re-notify its binding because the code object changed beneath it. The
            // final call then publishes the code once all parts are refreshed.
            foreach( var activationCodePart in this.parts ) {
                activationCodePart.OnPartChanged();
            }
            this.OnActivationCodeChanged();
        }

        public override void Cleanup()
        {
            base.Cleanup();
            foreach( var activationCodePart in this.parts ) {
                activationCodePart.Unsubscribe( this.ActivationCodePartChanged, s => s.Part );
            }
            // Nulling the events detaches every listener, so no subscriber stays reachable from
            // this view model.
            this.ActivationCodeChanged = null;
            this.ActivationCodeIsValid = null;
        }

        private void OnActivationCodeChanged()
        {
            this.RaiseHandler( this.ActivationCodeChanged, this.activationCode.Code );
            this.RaiseHandler( this.ActivationCodeIsValid, this.activationCode.IsValid );
        }

        /// <summary>
        /// The delegate is copied to a local, so the null check and the call use the same delegate.
        /// A null delegate raises nothing.
        /// </summary>
        private void RaiseHandler<T>( Action<T> action, T arg )
        {
            var handler = action;
            if( handler != null ) {
                handler( arg );
            }
        }

        /// <summary>
        /// The sender and the event args are ignored, so a change to any part republishes the whole
        /// code.
        /// </summary>
        private void ActivationCodePartChanged( object sender, PropertyChangedEventArgs e )
        {
            this.OnActivationCodeChanged();
        }
    }
}
