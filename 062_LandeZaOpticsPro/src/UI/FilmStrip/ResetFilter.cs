/*
 * Reset entry in the filter list. It starts disabled, begins a new group, and accepts every item.
 */
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;

namespace LandeZa.OpticsPro.UI.FilmStrip {
    using System.ComponentModel.Composition;
    using LandeZa.OpticsPro.Interfaces.Filtering;

    [DopItemFilter(1000)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ResetFilter : DopItemFilterBase
    {

        public ResetFilter()
            : base(Resources.Reset, "ResetFilter")
        {
            // Starts disabled, and nothing in this class sets it back to true.
            Enabled = false;   
        }

        public override bool BeginGroup {
            get {
                return true;
            }
        }

        /// <summary>
        /// Always true, so applying it removes no item.
        /// </summary>
        protected override bool DoFilter(DopItemViewModel itemViewModel) {
            return true;
        }
    }
}
