/*
 * Exports a class or interface, and through inheritance its subtypes, under the IService contract.
 * It also attaches InitOrder as MEF metadata that importers can read.
 */
namespace PelveNex.Extensibility.Attributes
{
    using System;
    using System.ComponentModel.Composition;

    using PelveNex.Extensibility;

    /// <summary>
    /// The service init order attribute
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false)]
    public class ServiceInitOrderAttribute : InheritedExportAttribute
    {
        /// <summary>
        /// Taking a uint means callers cannot pass a negative order literal. The value is stored as
        /// an int.
        /// </summary>
        public ServiceInitOrderAttribute(uint initOrder)
            : base(typeof(IService))
        {
            this.InitOrder = (int)initOrder;
        }

        public int InitOrder { get; private set; }
    }
}
