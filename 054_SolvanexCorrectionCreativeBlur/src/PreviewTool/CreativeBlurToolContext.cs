/*
 * Connects the preview tool to the stored CenterPoint of the blur correction. On construction, it
 * takes the correction settings controller from the customize context, loads the current centre,
 * subscribes to value changes and sets a "Framing" preview filter on the area.
 * ContextHandleRoutedEvent writes Active and the centre through the controller, grouping each drag
 * into one transaction. The tracking flag decides when that transaction begins and ends. Changes
 * made to the centre elsewhere are copied back into Center and announced through CenterChanged.
 */
using System;
using System.Windows;
using Solvanex.Correction.Common.CorrectionFilters;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.DataBinding.Extensions;
using PelveNex.UI.UI.Viewing.Display;
using PelveNex.UI.UI.Viewing.Tools;

namespace Solvanex.Correction.CreativeBlur.PreviewTool
{
    public class CreativeBlurToolContext : PreviewToolContext
    {
        #region Constructor & Fields

        private readonly ICustomizeContextService customizeContextService;
        private readonly CorrectionSettingsController controller;
        private readonly string centerPropertyName;
        /// <summary>
        /// This is true between gestures. The first update opens a transaction, and a non-tracking
        /// update closes it and sets this flag back to true.
        /// </summary>
        private bool needsBeginTransaction = true;

        public CreativeBlurToolContext(DisplayArea area, ICustomizeContextService customizeContextService) : base(area)
        {
            if (customizeContextService == null)
                throw new ArgumentNullException(nameof(customizeContextService));

            this.customizeContextService = customizeContextService;

            // If there is no context, or its controller is another type, controller stays null.
            // Center then remains (0, 0), and ContextHandleRoutedEvent returns false.
            if (this.customizeContextService.Context != null)
            {
                this.controller = this.customizeContextService.Context.Controller as CorrectionSettingsController;
                if (this.controller != null)
                {
                    this.Center = this.controller.GetValueOrDefault<ICreativeBlurCorrection, Point>(
                        x => x.CenterPoint);

                    this.controller.ValueChanged += this.ControllerOnValueChanged;
                }
            }

            // The property name is worked out once here so that ControllerOnValueChanged can
            // compare plain strings.
            this.centerPropertyName = PropertyChangedExtension.GetPropertyNameFromExpression<ICreativeBlurCorrection>(
                x => x.CenterPoint);
            this.SetCorrectionFilter(area);
        }

        #endregion

        public Point Center { get; set; }

        internal event Action CenterChanged;

        #region Public methods
        
        /// <summary>
        /// A drag runs like this: the press comes with tracking true and begins the transaction,
        /// moves only set values, and the release comes with tracking false and ends it. A lone
        /// non-tracking call begins and ends a transaction in the same call.
        /// </summary>
        public static bool ContextHandleRoutedEvent(PreviewToolContext toolContext, bool tracking)
        {
            var context = toolContext as CreativeBlurToolContext;
            if (context == null || context.AreaDown == null || context.controller == null) return false;

            if (context.needsBeginTransaction)
            {
                context.controller.BeginTransaction();
                context.needsBeginTransaction = false;
            }

            // Active is set before CenterPoint on every update, so moving the centre always
            // switches the correction on.
            context.controller.SetValue<ICreativeBlurCorrection>(k => k.Active, true);
            context.controller.SetValue<ICreativeBlurCorrection>(k => k.CenterPoint, context.Center);

            if (!tracking)
            {
                context.controller.EndTransaction();
                context.needsBeginTransaction = true;
            }

            return true;
        }

        #endregion

        #region Overrides of PreviewToolContext

        /// <summary>
        /// Unsubscribing stops the controller from calling into a disposed context.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (this.controller != null)
            {
                this.controller.ValueChanged -= this.ControllerOnValueChanged;
            }
        }

        #endregion
        
        /// <summary>
        /// Only the local Center changes here. The default reaches the settings through the preview
        /// tool's next Notify.
        /// </summary>
        internal void RevertChanges()
        {
            if (this.controller != null)
            {
                this.Center = (Point)this.controller.GetDefaultValue<ICreativeBlurCorrection>(
                    x => x.CenterPoint);
            }
        }

        /// <summary>
        /// Any change to this correction's centre updates Center, whatever its source, including
        /// undo and redo. The isUndoRedoTransaction argument is not used.
        /// </summary>
        private void ControllerOnValueChanged(Type correctionType, string propertyName, bool isUndoRedoTransaction)
        {
            if (correctionType == typeof(ICreativeBlurCorrection) && propertyName == this.centerPropertyName)
            {
                this.Center = (Point)this.controller.GetValue<ICreativeBlurCorrection>(c => c.CenterPoint);
                this.RaiseCenterChanged();
            }
        }

        private void RaiseCenterChanged()
        {
            this.CenterChanged?.Invoke();
        }

        /// <summary>
        /// A null area skips the filter. Otherwise the "Framing" filter is installed and
        /// UseToolFilter is switched on.
        /// </summary>
        private void SetCorrectionFilter(DisplayArea area)
        {
            if (area == null)
                return;
            var correctionFilter = new CorrectionFilter("Framing");
            area.ViewerContext.SetToolPreviewFilter(correctionFilter);
            area.UseToolFilter = true;
        }
    }
}
