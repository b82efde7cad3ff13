/*
 * Exports a shared MEF factory so modules can create loupe view models through an interface; each
 * Create call builds a new instance, whose constructor throws on null arguments.
 */
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.CustomizationContext;
using PelveNex.Extensibility.Attributes;
using System.ComponentModel.Composition;

namespace Solvanex.Correction.Common.Controls
{
    [ExportModuleType]
    public interface ILoupeControlViewModelFactory : PelveNex.Extensibility.ISharedModule
    {
        ILoupeControlViewModel Create(ICustomizeContextThumbnailProvider thumbnailProvider, ILoupeCenterController loupeCenterController);
    }

    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LoupeControlViewModelFactory : ILoupeControlViewModelFactory
    {
        public ILoupeControlViewModel Create(ICustomizeContextThumbnailProvider thumbnailProvider, ILoupeCenterController loupeCenterController)
        {
            return new LoupeControlViewModel(thumbnailProvider, loupeCenterController);
        }
    }
}
