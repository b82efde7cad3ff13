/*
 * Exposes the composition container to MEF as a shared module. The container is read from
 * ServiceLocatorInitializer on every access, so it is null before initialization or after
 * uninitialization.
 */
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using PelveNex.Extensibility.Attributes;
using PelveNex.Logger;

namespace PelveNex.Extensibility
{
    /// <summary>
    /// Module that gives access to the composition container.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [ExportModuleType]
    internal class ExtensionContainerModule : ISharedModule
    {
        internal CompositionContainer Container
        {
            get { return ServiceLocatorInitializer.Container; }
        }
    }
}
