/*
 * Wraps another preview tool command descriptor and hides the tool from the toolbar while a
 * restricted feature is not activated. Every member passes straight through to the wrapped
 * descriptor except IsVisibleInToolbar, which also requires the feature to be activated. The
 * feature's IsActivatedChanged event is turned into IsVisibleInToolbarChanged, which carries the
 * combined value.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;

using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Interfaces.Commands;

using PelveNex.UI.Interfaces;

namespace Solvanex.Correction.Common.PreviewTool
{
    public class RestrictedPreviewToolCommandDescriptor : IPreviewToolCommandDescriptor
    {
        private readonly IRestrictedFeature feature;

        private readonly IPreviewToolCommandDescriptor commandDescriptor;

        public RestrictedPreviewToolCommandDescriptor(
            IRestrictedFeature feature, IPreviewToolCommandDescriptor commandDescriptor)
        {
            if (feature == null)
            {
                throw new ArgumentNullException("feature");
            }

            if (commandDescriptor == null)
            {
                throw new ArgumentNullException("commandDescriptor");
            }

            this.feature = feature;
            this.commandDescriptor = commandDescriptor;

            // From construction on, the feature's event keeps a reference to this wrapper.
            this.feature.IsActivatedChanged += this.OnFeatureIsActivatedChanged;
        }

        /// <summary>
        /// An action that is invoked (with a boolean as its value) when "IsVisibleInToolbar" changes. The boolean value is the current value of "IsVisibleInToolbar" property.
        /// </summary>
        public event Action<bool> IsVisibleInToolbarChanged;

        public ImageSource Icon
        {
            get
            {
                return this.commandDescriptor.Icon;
            }
        }

        public string Name
        {
            get
            {
                return this.commandDescriptor.Name;
            }
        }

        public string ToolTip
        {
            get
            {
                return this.commandDescriptor.ToolTip;
            }
        }

        public IEnumerable<InputGesture> Gestures
        {
            get
            {
                return this.commandDescriptor.Gestures;
            }
        }

        public bool IsActive
        {
            get
            {
                return this.commandDescriptor.IsActive;
            }
            set
            {
                // The setter writes through, so the active state lives only in the wrapped
                // descriptor.
                this.commandDescriptor.IsActive = value;
            }
        }

        /// <summary>
        /// True if the tool's activation button is visible on the toolbar. It will be visible if the feature is activated.
        /// </summary>
        public bool IsVisibleInToolbar
        {
            get
            {
                // Example: if the wrapped descriptor is visible, this gives false until the
                // feature activates and true after; if the wrapped descriptor is hidden, this
                // stays false either way.
                return this.commandDescriptor.IsVisibleInToolbar && this.feature.IsActivated;
            }
        }

        public int Order
        {
            get
            {
                return this.commandDescriptor.Order;
            }
        }

        /// <summary>
        /// Only feature activation changes raise IsVisibleInToolbarChanged; this class does not
        /// relay a change in the wrapped descriptor's own visibility.
        /// </summary>
        private void OnFeatureIsActivatedChanged()
        {
            this.RaiseIsToolVisibleInToolbarChanged();
        }

        private void RaiseIsToolVisibleInToolbarChanged()
        {
            if (this.IsVisibleInToolbarChanged != null)
            {
                // The value is read again at raise time, so subscribers get the combined result
                // and not just the feature state.
                this.IsVisibleInToolbarChanged(this.IsVisibleInToolbar);
            }
        }
    }
}
