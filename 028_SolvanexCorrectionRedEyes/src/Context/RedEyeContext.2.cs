/*
 * Links a red-eye preview tool to an ellipse editing context and lets callers start editing one
 * red eye. The constructor marks the tool active as soon as the context exists. Edits go through
 * the tool passed in, which the base context also receives.
 */
using Solvanex.Correction.Common.Tools;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Utils;
using LandeZa.OpticsPro.Models;
using Solvanex.Correction.RedEyes.PreviewTool;
using PelveNex.UI.UI.EditorContexts;
using PelveNex.UI.UI.Viewing.Display;
using System;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Correction.RedEyes.Context
{
    public class RedEyeContext : EllipseContext<RedEyePreviewTool>
    {
        private readonly RedEyePreviewTool _tool;

        #region Constructors

        public RedEyeContext([NotNull] RedEyePreviewTool tool, [NotNull] ICustomizeContextService customizeContext, [NotNull] DisplayArea displayArea, [NotNull] Action startNoMagnifierCounter, IRedEyesPreferencesController preferencesController) : base(tool, customizeContext, displayArea, startNoMagnifierCounter)
        {
            _tool = tool ;
            // The tool is flagged active at construction, so creating the context is enough to
            // turn it on.
            _tool.IsToolActive = true;
        }

        #endregion

        #region Methods

        public void StartRedEyeEdition([NotNull] RedEye redEye)
        {
            // The editing ellipse is held by the tool, not by this context.
            _tool.SetEditingEllipse(redEye);
        }

        #endregion
    }
}
