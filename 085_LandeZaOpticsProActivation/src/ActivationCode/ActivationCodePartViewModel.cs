/*
 * Exposes one slot of a shared activation code as a bindable string, reading and writing through
 * the code object's indexer at a fixed index. A write is stored only when every character is an
 * ASCII letter or a decimal digit. A change notification follows every write attempt.
 * OnPartChanged lets the owner refresh the binding when the whole code is replaced.
 */
using System.Linq;
using System.Text.RegularExpressions;
using PelveNex.ViewModel;

namespace LandeZa.OpticsPro.Activation.ActivationCode
{
    public class ActivationCodePartViewModel : ViewModelBase
    {
        private static readonly Regex ActivationCodeValidator = new Regex( "[A-Za-z\\d]" );
        private readonly ActivationCode activationCode;
        private readonly int index;

        public ActivationCodePartViewModel( ActivationCode activationCode, int index )
        {
            this.activationCode = activationCode;
            this.index = index;
        }

        public string Part
        {
            get {
                return this.activationCode[ this.index ];
            }
            set {
                // An empty string passes, since All is true for an empty sequence, so it is
                // stored; a value like "AB-1" is rejected whole and the slot keeps its old text.
                if( value.All( c => ActivationCodePartViewModel.ActivationCodeValidator.IsMatch( c.ToString() ) ) ) {
                    this.activationCode[ this.index ] = value;
                }
                // This is raised even when the value was rejected, so a bound control re-reads the
                // stored part and drops the bad input.
                this.RaisePropertyChanged( () => Part );
            }
        }

        public void OnPartChanged()
        {
            this.RaisePropertyChanged( () => Part );
        }
    }
}
