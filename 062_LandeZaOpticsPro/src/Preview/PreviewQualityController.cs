/*
 * Keeps one preview quality mode, starting at Default, in a part shared as a single instance by
 * its container. It raises ModeChanged with the new value only when an assignment actually changes
 * it; assigning the current value does nothing.
 */
using System;
using System.ComponentModel.Composition;

using LandeZa.OpticsPro.Interfaces.Preview;
using PelveNex.Extensibility;

using PostSharp.Patterns.Model;

namespace LandeZa.OpticsPro.Preview {
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PreviewQualityController : IPreviewQualityController {
        private QualityMode mode = QualityMode.Default;
        public event Action<QualityMode> ModeChanged;

        public QualityMode Mode
        {
            get
            {
                return mode;
            }
            set
            {
                if (mode != value)
                {
                    mode = value;
                    RaiseModeChanged(value);
                }
            }
        }

        private void RaiseModeChanged(QualityMode value)
        {
            {
                ModeChanged?.Invoke(value);
            }
        }
    }
}
