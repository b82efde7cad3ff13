/*
 * Entry in the filter list that still needs a non-null filter for the base constructor but never
 * hands that filter out.
 */
using LandeZa.OpticsPro.Interfaces.Filtering;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    public class DopItemFilterSeparatorViewModel : DopItemFilterViewModel {

        public DopItemFilterSeparatorViewModel(IDopItemFilter item)
            : base(item) {
        }

        public override IDopItemFilter Filter {
            get {
                // This is null whatever item was wrapped, so callers must check Filter for null
                // before using it.
                return null;
            }
        }
    }
}
