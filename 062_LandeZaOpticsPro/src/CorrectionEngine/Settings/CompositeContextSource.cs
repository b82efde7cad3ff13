/*
 * Joins an item and a preset into one customize-context source. Correction settings are read from
 * the preset, while the item's RotationChanged is re-raised as this object's own event. The
 * constructor subscribes to the item and Dispose unsubscribes, so rotation events keep arriving
 * until Dispose is called.
 */
using System;
using LandeZa.OpticsPro;
using LandeZa.OpticsPro.Interfaces;

namespace LandeZa.OpticsPro.CorrectionEngine.Settings {

    internal class CompositeContextSource : ICustomizeContextSource, IPresetEdition, IDisposable {
        readonly IPreset preset;
        readonly int hashCode;

        public CompositeContextSource(IDopItem item, IPreset preset) {
            AssociatedItem = item;
            this.preset = preset;

            // The hash is computed once from the item and preset pair. Neither can change after
            // construction, so the hash stays consistent with Equals, which compares the same two
            // references. A null item is accepted.
            this.hashCode = new { item, preset }.GetHashCode();

            RegisterItemEvents();
        }

        public event Action RotationChanged;

        public IDopItem AssociatedItem { get; private set; }

        public ICorrectionSettings SourceSettings {
            get {
                return preset.CorrectionSettings;
            }
        }

        public IPreset AssociatedPreset {
            get {
                return preset;
            }
        }

        public event Action PresetSettingsCleanupRequested;

        /// <summary>
        /// Two instances are equal when they hold the same preset and the same item by reference,
        /// so separate wrappers around one pair act as a single key in a set or dictionary.
        /// </summary>
        public override bool Equals(object obj) {
            var compositeContextSource = obj as CompositeContextSource;

            return compositeContextSource != null
                && AssociatedPreset == compositeContextSource.AssociatedPreset
                && AssociatedItem == compositeContextSource.AssociatedItem;
        }

        public override int GetHashCode() {
            return hashCode;
        }

        public void Dispose() {
            UnregisterItemEvents();
        }

        /// <summary>
        /// Only raises PresetSettingsCleanupRequested; any cleanup is done by the subscribers.
        /// </summary>
        public void RequestCleanupPresetSettings() {
            var handler = PresetSettingsCleanupRequested;

            if (handler != null) {
                handler();
            }
        }

        void RegisterItemEvents() {
            // Skipped for a null item, which then never raises RotationChanged.
            if (AssociatedItem != null) {
                AssociatedItem.RotationChanged += OnRotationChanged;
            }
        }

        void UnregisterItemEvents() {
            if (AssociatedItem != null) {
                AssociatedItem.RotationChanged -= OnRotationChanged;
            }
        }

        void OnRotationChanged() {
            RaiseRotationChanged();
        }

        void RaiseRotationChanged() {
            var handler = RotationChanged;

            if (handler != null) {
                handler();
            }
        }


    }
}
