/*
 * Live wrapper over an input item's ShouldProcess flag. Reads and writes go straight to the item,
 * null is stored as Maybe, and Changed fires when the item reports a ShouldProcess property
 * change. The constructor subscribes to the item's PropertyChanged, so Dispose is needed to detach
 * it and let the item stop referencing this object.
 */
#region Usings

using System;
using System.ComponentModel;
using LandeZa.OpticsPro.Interfaces;
using PostSharp.Patterns.Contracts;

#endregion

namespace Solvanex.Correction.Exif.Metadata
{
    using Solvanex.Interfaces.Image.Metadata;

    internal class ShoulProcess : IShouldProcess
    {
        private readonly IDopInputItem item;

        public ShoulProcess([NotNull] IDopInputItem item)
        {
            this.item = item;
            RegisterEvents();
        }

        public ShouldProcess? Current
        {
            get => this.item.ShouldProcess;
            set => this.item.ShouldProcess = value.GetValueOrDefault(ShouldProcess.Maybe);
        }

        public event Action Changed;

        public void Dispose()
        {
            this.UnregisterEvents();
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property names do not raise Changed, and neither does a null or empty name.
            if (e.PropertyName == nameof(IDopInputItem.ShouldProcess))
            {
                this.Changed?.Invoke();
            }
        }

        private void RegisterEvents()
        {
            this.item.PropertyChanged += this.OnItemPropertyChanged;
        }

        private void UnregisterEvents()
        {
            this.item.PropertyChanged -= this.OnItemPropertyChanged;
        }
    }
}
