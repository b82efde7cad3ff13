/*
 * Keeps the vignette centre for one display area in step with the correction settings controller.
 * The constructor reads the current centre, subscribes to controller value changes and switches
 * the area to a tool preview filter. ContextHandleRoutedEvent writes Active and Center during a
 * drag, grouping tracking updates into one transaction that a non-tracking call closes. Centre
 * changes coming from the controller update Center and raise CenterChanged. Dispose removes the
 * subscription.
 */
using System;
using System.Windows;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Preview;
using PelveNex.DataBinding.Extensions;
using PelveNex.UI;
using PelveNex.UI.UI.Viewing.Display;
using PelveNex.UI.UI.Viewing.Tools;
using PelveNex.UI.Viewing.Tools;
using Solvanex.Correction.Common.CorrectionFilters;

namespace Solvanex.Correction.CreativeVignetting.PreviewTool
{
    public class CreativeVignettingToolContext : PreviewToolContext
    {
        private readonly ICustomizeContextService customizeContextService;
        private readonly CorrectionSettingsController controller;
        private readonly string centerPropertyName;
        internal event Action CenterChanged;
        /// <summary>
        /// True while no transaction is open. For example, three tracking calls followed by a
        /// release produce one BeginTransaction and one EndTransaction.
        /// </summary>
        private bool needsBeginTransaction = true;


        public CreativeVignettingToolContext(DisplayArea area, ICustomizeContextService customizeContextService)
            : base(area)
        {
            if (customizeContextService == null) throw new ArgumentNullException("customizeContextService");

            this.customizeContextService = customizeContextService;

            // Without a context, or with a controller of another type, the controller stays null
            // and Center stays (0, 0). The event handler and RevertChanges then do nothing.
            if (this.customizeContextService.Context != null)
            {
                controller = this.customizeContextService.Context.Controller as CorrectionSettingsController;
                if (controller != null)
                {
                    Center = controller.GetValueOrDefault<ICreativeVignettingCorrection, Point>(k => k.Center);

                    controller.ValueChanged += ControllerOnValueChanged;
                }
            }

            // Name of the Center property, compared against incoming change notifications.
            centerPropertyName = PropertyChangedExtension.GetPropertyNameFromExpression<ICreativeVignettingCorrection>(x => x.Center);
            SetCorrectionFilter(area);
        }

        public Point Center { get; set; }

        /// <summary>
        /// Returns false, writing nothing, for a context of another type, a missing AreaDown or a
        /// missing controller.
        /// </summary>
        public static bool ContextHandleRoutedEvent(PreviewToolContext toolContext, bool tracking)
        {
            var ctx = toolContext as CreativeVignettingToolContext;
            if (ctx == null || ctx.AreaDown == null || ctx.controller == null)
            {
                return false;
            }
            if (ctx.needsBeginTransaction)
            {
                ctx.controller.BeginTransaction();
                ctx.needsBeginTransaction = false;
            }
           
            // Active is written together with Center, so moving the centre also turns the
            // correction on.
            ctx.controller.SetValue<ICreativeVignettingCorrection>(k => k.Active, true);
            ctx.controller.SetValue<ICreativeVignettingCorrection>(k => k.Center, ctx.Center);
            if (!tracking)
            {
                ctx.controller.EndTransaction();
                ctx.needsBeginTransaction = true;
            }

            return true;
        }

        public override void Dispose()
        {
            base.Dispose();
            if (controller != null)
            {
                controller.ValueChanged -= ControllerOnValueChanged;
            }
        }

        internal void RevertChanges()
        {
            if (controller != null)
            {
                // Only the local value changes here. The controller receives it on the next
                // handled routed event.
                Center = (Point)controller.GetDefaultValue<ICreativeVignettingCorrection>(x => x.Center);
            }
        }

        private void ControllerOnValueChanged(Type correctionType, string propertyName, bool isUndoRedoTransaction)
        {
            // Reacts only to Center of this correction, including undo and redo, and ignores every
            // other property.
            if (correctionType == typeof(ICreativeVignettingCorrection) && propertyName == centerPropertyName)
            {
                Center = (Point)controller.GetValue<ICreativeVignettingCorrection>(c => c.Center);
                RaiseCenterChanged();
            }
        }

        private void RaiseCenterChanged()
        {
            // Copying the delegate first keeps the null check and the call on the same set of
            // handlers.
            var handler = CenterChanged;
            if (handler != null)
            {
                handler();
            }
        }

        private void SetCorrectionFilter(DisplayArea area)
        {
            // A null area leaves the viewer's filter setting unchanged. Otherwise the area is
            // switched to the tool preview filter.
            if (area != null)
            {
                var filter = new CorrectionFilter("Framing");
                area.ViewerContext.SetToolPreviewFilter(filter);

                area.UseToolFilter = true;
            }
        }
    }
}
