/*
 * Shared MEF part that plugs the perspective correction into the host's correction plugin
 * framework, supplying a fixed UI identifier, a localized palette name and the Geometry correction
 * category. The importing constructor takes the activation service, the two feature objects, the
 * preview tool view-model factory and three preview tools told apart by contract name, and passes
 * them with the global DispatcherHelper to the internal constructor. That constructor rejects any
 * null argument and stores each in a readonly field. GenerateViewModel hands all eight stored
 * dependencies to a new PerspectiveViewModel, and GenerateHelpViewModel builds a help view model
 * from the localized help resource.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using PelveNex.UI.Interfaces;
using Solvanex.Correction.Common.Interfaces;
using Solvanex.Correction.Common.Plugin;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.Perspective.Feature;
using Solvanex.Correction.Perspective.Properties;
using Solvanex.Correction.Perspective.View;
using Solvanex.Correction.Perspective.ViewModel;

namespace Solvanex.Correction.Perspective.Plugin
{
    /// <summary>
    /// Shared creation policy makes the container create a single instance and reuse it for every
    /// import of this part.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class PerspectiveCorrectionPlugin : CorrectionPluginBase<PerspectivePalette, PerspectiveViewModel>
    {
        #region Plugin identifier

        /// <summary>
        /// Fixed GUID returned by UIIdentifier, so the identifier is the same on every run and for
        /// every instance.
        /// </summary>
        private readonly Guid identifier = new Guid("{64F41567-AE14-40A2-922F-5D86FD1BCA14}");
        #endregion

        /// <summary>
        /// The three IPreviewTool parameters share a type, so the contract names on their Import
        /// attributes are what select the parallel, rectangle and eight-point tools.
        /// </summary>
        [ImportingConstructor]
        internal PerspectiveCorrectionPlugin(IActivationService activationService,
                                             IPerspectiveFeature perspectiveFeature,
                                             IOctaPointsFeature octaPointsFeature,
                                             IPreviewToolViewModelFactory previewToolViewModelFactory,
                                             [Import("ParallelPreviewTool")] IPreviewTool parallelTool,
                                             [Import("RectanglePreviewTool")] IPreviewTool rectangleTool,
                                             [Import("OctaPointsPreviewTool")] IPreviewTool octaPointsTool)
            : this(DispatcherHelper.Instance, activationService, perspectiveFeature, octaPointsFeature, previewToolViewModelFactory,
                   parallelTool, rectangleTool, octaPointsTool)
        {
        }

        /// <summary>
        /// Takes the dispatcher helper as a parameter instead of reading DispatcherHelper.Instance.
        /// Arguments are checked in parameter order, so the first null one is the one named in the
        /// ArgumentNullException.
        /// </summary>
        internal PerspectiveCorrectionPlugin(IDispatcherHelper dispatcherHelper,
                                             IActivationService activationService,
                                             IPerspectiveFeature perspectiveFeature,
                                             IOctaPointsFeature octaPointsFeature,
                                             IPreviewToolViewModelFactory previewToolViewModelFactory,
                                             IPreviewTool parallelTool,
                                             IPreviewTool rectangleTool,
                                             IPreviewTool octaPointsTool)
        {
            if (dispatcherHelper == null)
            {
                throw new ArgumentNullException("dispatcherHelper");
            }

            if (activationService == null)
            {
                throw new ArgumentNullException("activationService");
            }

            if (perspectiveFeature == null)
            {
                throw new ArgumentNullException("perspectiveFeature");
            }

            if (octaPointsFeature == null)
            {
                throw new ArgumentNullException("octaPointsFeature");
            }

            if (previewToolViewModelFactory == null)
            {
                throw new ArgumentNullException("previewToolViewModelFactory");
            }

            if (parallelTool == null)
            {
                throw new ArgumentNullException("parallelTool");
            }

            if (rectangleTool == null)
            {
                throw new ArgumentNullException("rectangleTool");
            }

            if (octaPointsTool == null)
            {
                throw new ArgumentNullException("octaPointsTool");
            }

            this.activationService = activationService;
            this.dispatcherHelper = dispatcherHelper;

            this.perspectiveFeature = perspectiveFeature;
            this.octaPointsFeature = octaPointsFeature;
            this.previewToolViewModelFactory = previewToolViewModelFactory;

            this.parallelTool = parallelTool;
            this.rectangleTool = rectangleTool;
            this.octaPointsTool = octaPointsTool;
        }

        /// <summary>
        /// Returns the same identifier field on every call.
        /// </summary>
        public override Guid UIIdentifier
        {
            get
            {
                return identifier;
            }
        }

        /// <summary>
        /// Looked up through the Resources accessor on each read, so the name follows the current
        /// resource culture.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return Resources.PaletteName;
            }
        }

        /// <summary>
        /// Files this plugin under the geometry category of corrections.
        /// </summary>
        public override CorrectionType CorrectionType
        {
            get
            {
                return CorrectionType.Geometry;
            }
        }

        /// <summary>
        /// Builds a new view model on each call. The argument order here differs from this class's
        /// constructor, with the three tools first and the dispatcher helper last, so a change to
        /// either signature must keep the order in step.
        /// </summary>
        protected override PerspectiveViewModel GenerateViewModel()
        {
            return new PerspectiveViewModel(previewToolViewModelFactory, parallelTool, rectangleTool, octaPointsTool,
                                            perspectiveFeature, octaPointsFeature, activationService, dispatcherHelper);
        }

        /// <summary>
        /// The help view model is built from the localized LocalHelp resource string.
        /// </summary>
        protected override HelpViewModel GenerateHelpViewModel()
        {
            return new HelpViewModel(Resources.LocalHelp);
        }

        /// <summary>
        /// Dependencies stored by the internal constructor, which has already checked that none is
        /// null.
        /// </summary>
        private readonly IActivationService activationService;
        private readonly IDispatcherHelper dispatcherHelper;

        private readonly IPerspectiveFeature perspectiveFeature;
        private readonly IOctaPointsFeature octaPointsFeature;
        private readonly IPreviewToolViewModelFactory previewToolViewModelFactory;
        private readonly IPreviewTool parallelTool;
        private readonly IPreviewTool rectangleTool;
        private readonly IPreviewTool octaPointsTool;
    }
}
