/*
 * Base for panels whose expanded state is stored as one bit of the shared WidgetsVisibility flags
 * in the settings object, with each subclass choosing its bit.
 */
using PostSharp.Patterns.Contracts;

namespace Solvanex.Preview.Viewer.Layers
{
    using GalaSoft.MvvmLight;

    public abstract class ExpandablePanelViewModel : ViewModelBase
    {
        private readonly Properties.Settings settings;
        private readonly WidgetsVisibility widgetVisibility;

        protected ExpandablePanelViewModel([NotNull] Properties.Settings settings, WidgetsVisibility widgetVisibility)
        {
            this.settings = settings;
            this.widgetVisibility = widgetVisibility;
        }

        public bool IsExpanded
        {
            get { return settings.WidgetsVisibility.HasFlag(widgetVisibility); }
            set
            {
                // Expanding ORs this panel's bit in and collapsing masks it out, so other panels'
                // bits are left untouched.
                settings.WidgetsVisibility = value ?
                    settings.WidgetsVisibility | widgetVisibility :
                    settings.WidgetsVisibility & ~widgetVisibility;

                RaisePropertyChanged(nameof(IsExpanded));
            }
        }
    }
}
