/*
 * Creates a new PreviewToolViewModel for each preview tool passed in. The Shared creation policy
 * makes MEF hand out one factory instance per container.
 */
using System;
using System.ComponentModel.Composition;

using Solvanex.Correction.Common.Interfaces;

using PelveNex.Extensibility;
using PelveNex.UI.Interfaces;
using PelveNex.UI.Mvvm;

namespace Solvanex.Correction.Common.Factories
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class PreviewToolViewModelFactory : IPreviewToolViewModelFactory
    {
        public PreviewToolViewModel Create(IPreviewTool previewTool)
        {
            if (previewTool == null)
            {
                // A null tool throws before any view model is built.
                throw new ArgumentNullException("previewTool");
            }

            return new PreviewToolViewModel(previewTool);
        }
    }
}
