/*
 * Read-only reference to one output of an input item; IEditableOutputItemRef adds setters.
 */
namespace LandeZa.OpticsPro.Interfaces.Sidecars
{
    using System;

    public interface IOutputItemRef
    {
        DateTime CreationDate { get; }

        string Name { get; }

        string[] OutputFormat { get; }

        Guid Uuid { get; }
    }
}
