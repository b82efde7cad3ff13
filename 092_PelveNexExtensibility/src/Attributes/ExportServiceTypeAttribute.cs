/*
 * Marks service classes for a delayed export under the given contract type. The compile-time
 * checks and export injection all come from DelayedExportTypeAttribute, and this sealed subclass
 * only forwards the contract.
 */
namespace PelveNex.Extensibility.Attributes
{
    using System;
    using System.ComponentModel.Composition;

    /// <summary>
    /// Marks a class as exported service extension
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = true, Inherited = true)]
    public sealed class ExportServiceTypeAttribute : DelayedExportTypeAttribute
    {
        public ExportServiceTypeAttribute(Type contractType)
            : base(contractType)
        { }
    }
}
