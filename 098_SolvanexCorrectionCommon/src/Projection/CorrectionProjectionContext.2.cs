namespace Solvanex.Correction.Common.Projection
{
    #region using directives

    using System;
    using System.Collections.Generic;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.CustomizationContext;
    using LandeZa.OpticsPro.Interfaces.Helpers;
    using LandeZa.OpticsPro.Interfaces.Internal;
    using PelveNex.CorrectionEngine.Interfaces;
    using PelveNex.CorrectionEngine.Settings.Interfaces;
    using PelveNex.CorrectionEngine.Tools;
    using PostSharp.Patterns.Contracts;

    #endregion

    /// <summary>
    /// The CorrectionProjectionContext is associated to an ICorrectionSettingsController and provides helpers functions to edit settings
    /// via projections. Projections allow to easily project settings on specific parameters (like LP, micro contrast or lens softness)
    /// or on directions (saturation, contrast, exposition ...)
    /// </summary>
    public class CorrectionProjectionContext
    {
        private readonly ICorrectionSettingsController _correctionSettingsController;

        private readonly ICorrectionProjectionService _correctionProjection;

        private readonly OpticsProject _opticsProject;

        /// <summary>
        /// Fails if the parent context has no optics project; the projection service comes from
        /// that project.
        /// </summary>
        public CorrectionProjectionContext([NotNull] ICorrectionSettingsController correctionSettingsController)
        {
            this._correctionSettingsController = correctionSettingsController;

            // Get the editable parameters
            _opticsProject = (OpticsProject)correctionSettingsController.ParentContext.GetImplementation(typeof(OpticsProject));
            if (_opticsProject == null)
            {
                throw new InvalidOperationException("Optics pro project");
            }

            _correctionProjection = this._opticsProject.FindExtension<ICorrectionProjectionService>();
        }

        public bool CanProject(IDopCorrectionItem dopCorrectionItem)
        {
            return this._correctionProjection.CanProject(dopCorrectionItem);
        }

        //Project a correction setting on an orientation
        public void ProjectSaturation(double projection)
        {
            // Raytracing contexts ignore projection requests, and the settings are left as they
            // are.
            if (this._correctionSettingsController.ParentContext is RaytracingContext)
            {
                // not take into account when raytracing
                return;
            }

            // Get the current correction settings
            ICorrectionSettings currentSettings = this._correctionSettingsController.Settings;
            // The parameters are read from the current settings, so the projection starts from
            // what is applied now.
            ICorrectionsParameters editableParameters = this._correctionSettingsController.Service.GetParameters(currentSettings);

            // Generate new values for the 'editable' correction settings
            var newValues = this._correctionProjection.ProjectSaturation(projection, this._correctionSettingsController.ParentProject, this._correctionSettingsController.ParentContext, editableParameters);

            // Apply the produced values to the correction setting controller
            this._correctionSettingsController.Change(
                delegate(IDictionary<string, object> settings)
                {
                    foreach (KeyValuePair<string, object> kv in newValues)
                    {
                        // Keys from the projection must exist among the editable parameters, since
                        // parameter is used without a null check.
                        LandeZaCorrectionParameter parameter = editableParameters.Item(kv.Key);

                        settings[parameter.AppKitKey] = kv.Value;
                        // A projected value also sets the parameter's transactable flag to true,
                        // so the change takes effect.
                        if (parameter.Transactable != null)
                        {
                            settings[parameter.Transactable.AppKitKey] = true;
                        }
                    }

                    // Integrity is checked after all values are written, so cross-parameter rules
                    // see the full set of edits.
                    CorrectionSettingsChecker.CheckIntegrity(settings);
                });
        }

        //Project a correction setting on an orientation
        public void ProjectExposition(double projection)
        {
            // Same raytracing guard as saturation: the request is ignored and the settings stay as
            // they are.
            if (this._correctionSettingsController.ParentContext is RaytracingContext)
            {
                // not take into account when raytracing
                return;
            }

            // Get the current correction settings
            ICorrectionSettings currentSettings = this._correctionSettingsController.Settings;
            ICorrectionsParameters editableParameters = this._correctionSettingsController.Service.GetParameters(currentSettings);

            // Generate new values for the 'editable' correction settings
            var newValues = this._correctionProjection.ProjectExposition(projection, this._correctionSettingsController.ParentProject, this._correctionSettingsController.ParentContext, editableParameters);

            // Apply the produced values to the correction setting controller
            this._correctionSettingsController.Change(
                delegate(IDictionary<string, object> settings)
                {
                    foreach (KeyValuePair<string, object> kv in newValues)
                    {
                        LandeZaCorrectionParameter parameter = editableParameters.Item(kv.Key);

                        settings[parameter.AppKitKey] = kv.Value;
                        if (parameter.Transactable != null)
                        {
                            settings[parameter.Transactable.AppKitKey] = true;
                        }
                    }

                    CorrectionSettingsChecker.CheckIntegrity(settings);
                });
        }

        //Project a correction setting on an orientation
        public void ProjectContrast(double projection)
        {
            // Same raytracing guard as saturation: the request is ignored and the settings stay as
            // they are.
            if (this._correctionSettingsController.ParentContext is RaytracingContext)
            {
                // not take into account when raytracing
                return;
            }

            // Get the current correction settings
            ICorrectionSettings currentSettings = this._correctionSettingsController.Settings;
            ICorrectionsParameters editableParameters = this._correctionSettingsController.Service.GetParameters(currentSettings);

            // Generate new values for the 'editable' correction settings
            var newValues = this._correctionProjection.ProjectContrast(projection, this._correctionSettingsController.ParentProject, this._correctionSettingsController.ParentContext, editableParameters);
            // Unlike the other projections, the raw projected values are checked too, before they
            // are merged into the settings.
            CorrectionSettingsChecker.CheckIntegrity(newValues);

            // Apply the produced values to the correction setting controller
            this._correctionSettingsController.Change(
                delegate(IDictionary<string, object> settings)
                {
                    foreach (KeyValuePair<string, object> kv in newValues)
                    {
                        LandeZaCorrectionParameter parameter = editableParameters.Item(kv.Key);

                        settings[parameter.AppKitKey] = kv.Value;
                        if (parameter.Transactable != null)
                        {
                            settings[parameter.Transactable.AppKitKey] = true;
                        }
                    }

                    // The merged settings are checked again, because the two checks see different
                    // sets of values.
                    CorrectionSettingsChecker.CheckIntegrity(settings);
                });
        }
    }
}
