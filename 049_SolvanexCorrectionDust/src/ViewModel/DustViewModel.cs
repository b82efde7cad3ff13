/*
 * Binds the dust correction's on/off flag to the correction tool palette. Reads and writes go
 * through the base class's Controller, against the IDustCorrection settings.
 */
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.Common.Interfaces;
using PelveNex.UI.Interfaces;
using PelveNex.UI.UI.Viewing;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight;
using System.Collections.Generic;
using System.Linq.Expressions;
namespace Solvanex.Correction.Dust.ViewModel
{
	internal class DustViewModel : CorrectionToolPaletteViewModelBase<IDustCorrection>
	{
        public DustViewModel(IPreviewToolViewModelFactory previewToolViewModelFactory, PelveNex.UI.Interfaces.IPreviewTool previewTool)
            : base(previewToolViewModelFactory, previewTool)
        {}

		public override bool Active
		{
            // Returns the correction's default value when no Active value is set.
            get { return Controller.GetValueOrDefault<IDustCorrection, bool>(c => c.Active); }
			set { Controller.SetValue<IDustCorrection>(c => c.Active, value, true, true); }
		}
	}
}
