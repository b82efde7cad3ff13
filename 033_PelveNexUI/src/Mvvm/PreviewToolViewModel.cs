/*
 * Exposes an IPreviewTool to WPF bindings. Reads and writes of IsActive pass straight through to
 * the tool, while toolbar visibility, order, icon, name and tooltip come from the tool's optional
 * command descriptor. The constructor subscribes to the tool's activation change and the
 * descriptor's visibility change and turns them into property-change notifications for IsActive
 * and IsVisible. Cleanup removes those handlers. The other descriptor values raise no
 * notifications here.
 */
namespace PelveNex.UI.Mvvm
{
    using System;
    using System.Linq.Expressions;
    using System.Windows.Media;

    using PelveNex.UI.Interfaces;
    using PelveNex.ViewModel;

    public class PreviewToolViewModel : ViewModelBase
    {
        private readonly IPreviewTool previewTool;

        public PreviewToolViewModel(IPreviewTool previewTool)
        {
            if (previewTool == null)
            {
                throw new ArgumentNullException(nameof(previewTool));
            }

            this.previewTool = previewTool;

            // The tool holds a reference to this handler until Cleanup removes it.
            this.previewTool.IsActiveChanged += this.OnIsActiveChanged;
            // A tool may have no command descriptor; then IsVisible is false, Order is 0, and
            // Icon, DisplayName and ToolTip are null.
            if (this.previewTool.CommandDescriptor != null)
            {
                this.previewTool.CommandDescriptor.IsVisibleInToolbarChanged += this.OnIsVisibleInToolbarChanged;
            }
        }

        public bool IsActive
        {
            get
            {
                return this.previewTool.IsActive;
            }

            set
            {
                // No notification is raised here; a change comes back through the tool's
                // IsActiveChanged event.
                this.previewTool.IsActive = value;
            }
        }

        public bool IsAvailable
        {
            get
            {
                return this.previewTool.IsAvailable;
            }
        }

        public bool IsVisible
        {
            get
            {
                return this.previewTool.CommandDescriptor?.IsVisibleInToolbar ?? false;
            }
        }

        public int Order
        {
            get
            {
                return this.previewTool.CommandDescriptor?.Order ?? 0;
            }
        }

        public ImageSource Icon
        {
            get
            {
                return this.previewTool.CommandDescriptor?.Icon;
            }
        }

        public string DisplayName
        {
            get
            {
                return this.previewTool.CommandDescriptor?.Name;
            }
        }
        
        public string ToolTip
        {
            get
            {
                return this.previewTool.CommandDescriptor?.ToolTip;
            }
        }

        /// <summary>
        /// Detaches from the tool's IsActiveChanged and the descriptor's IsVisibleInToolbarChanged so
        /// neither calls back into this view model.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();
            this.previewTool.IsActiveChanged -= this.OnIsActiveChanged;
            if (this.previewTool.CommandDescriptor != null)
            {
                this.previewTool.CommandDescriptor.IsVisibleInToolbarChanged -= this.OnIsVisibleInToolbarChanged;
            }
        }

        private void OnIsActiveChanged(IPreviewTool tool)
        {
            // The event argument is not used; the binding re-reads IsActive from the tool.
            this.RaisePropertyChanged(() => this.IsActive);
        }

        private void OnIsVisibleInToolbarChanged(bool isCommandVisible)
        {
            this.RaisePropertyChanged(() => this.IsVisible);
        }
    }
}
