/*
 * Declares a module, created as a unique instance, into which callers enqueue actions. Access to
 * it is core-internal.
 */
namespace Solvanex.Preview.Interfaces.Scheduler
{
    using System;

    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    [ExportModuleType(ModuleAccessType.SolvanexCoreInternal)]
    [Instanciation(ModuleInstanciationAttributeMode.Unique, 100)]
    public interface IEventsQueue : IModule
    {
        void Enqueue(Action action);
    }
}
