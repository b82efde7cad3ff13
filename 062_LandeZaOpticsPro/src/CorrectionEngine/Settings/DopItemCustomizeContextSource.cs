/*
 * Exposes one item as a customize-context source whose settings are the item's own, re-raising the
 * item's RotationChanged as this object's event. The subscription is made in the constructor and
 * is never removed here.
 */
using System;
using LandeZa.OpticsPro.Interfaces;

namespace LandeZa.OpticsPro.CorrectionEngine.Settings {

    /// <summary>
    /// Represents a <see cref="ICustomizeContextSource"/> for an <see cref="IDopItem"/>.
    /// </summary>
    public class DopItemCustomizeContextSource : ICustomizeContextSource {

        public DopItemCustomizeContextSource(IDopItem item) {
            // Rejecting null here lets SourceSettings dereference the item without a check.
            if (item == null) {
                throw new ArgumentNullException("item");
            }

            AssociatedItem = item;

            RegisterItemEvents();
        }

        public event Action RotationChanged;

        public IDopItem AssociatedItem { get; private set; }

        public ICorrectionSettings SourceSettings {
            get {
                // Read on every access, so it follows any change to the item's Settings.
                return AssociatedItem.Settings;
            }
        }

        private void RegisterItemEvents() {
            if (AssociatedItem != null) {
                AssociatedItem.RotationChanged += OnRotationChanged;
            }
        }

        private void OnRotationChanged() {
            RaiseRotationChanged();
        }

        private void RaiseRotationChanged() {
            var handler = RotationChanged;

            if (handler != null) {
                handler();
            }
        }
    }
}
