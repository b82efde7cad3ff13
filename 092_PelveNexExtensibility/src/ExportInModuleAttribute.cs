namespace PelveNex.Extensibility
{
    using System;

    /// <summary>
    /// Names the contract a part is found under and the kind of module it is (e.g. ISharedModule).
    /// The MEF export itself comes from the contract's [ExportModuleType] or from
    /// ICorrectionDescriptor&lt;T&gt;: an ExportAttribute here would export the part a second time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class ExportInModuleAttribute : Attribute
    {
        public ExportInModuleAttribute(Type contractType, Type moduleType)
        {
            this.ContractType = contractType;
            this.ModuleType = moduleType;
        }

        public Type ContractType { get; private set; }

        public Type ModuleType { get; private set; }
    }
}
