/*
 * Declares an inherited MEF export attribute for module types that can also carry a
 * ModuleAccessType. Because it derives from InheritedExportAttribute, subclasses and implementers
 * of an annotated type export as well.
 */
namespace PelveNex.Extensibility.Attributes
{
    using System;
    using System.ComponentModel.Composition;

    [Serializable]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = true,Inherited=true)]
    public sealed class ExportModuleTypeAttribute : InheritedExportAttribute
    {
        public ExportModuleTypeAttribute()
        {
            // Empty.
        }

        /// <summary>
        /// Only this constructor sets AccessType. Every other constructor leaves it at the enum's
        /// default value.
        /// </summary>
        public ExportModuleTypeAttribute(ModuleAccessType accessType)
        {
            this.AccessType = accessType;
        }

        public ExportModuleTypeAttribute(Type contractType)
            : base(contractType)
        { }

        public ModuleAccessType AccessType { get; private set; }

        public ExportModuleTypeAttribute(string contractName)
            : base(contractName)
        { }

        public ExportModuleTypeAttribute(string contractName, Type contractType)
            : base(contractName, contractType)
        { }
    }
}
