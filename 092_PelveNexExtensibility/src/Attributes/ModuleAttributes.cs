namespace PelveNex.Extensibility.Attributes
{
    using System;
    using System.ComponentModel.Composition;

    /// <summary>
    /// Who may ask the locator for a module exported with <see cref="ExportModuleTypeAttribute(ModuleAccessType)"/>.
    /// </summary>
    public enum ModuleAccessType
    {
        Private,
        SolvanexCoreInternal
    }

    /// <summary>
    /// How many instances of a module the container keeps.
    /// </summary>
    public enum ModuleInstanciationAttributeMode
    {
        Unique
    }

    /// <summary>
    /// How the modules of an interface marked with <see cref="HasInheritedExportedModulesAttribute"/> are shared.
    /// </summary>
    public enum RequiredSharingPolicy
    {
        Export
    }

    /// <summary>
    /// Marks a module interface with the number of instances its implementations may have.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false, Inherited = true)]
    public sealed class InstanciationAttribute : Attribute
    {
        public InstanciationAttribute(ModuleInstanciationAttributeMode mode, int order)
        {
            this.Mode = mode;
            this.Order = order;
        }

        public ModuleInstanciationAttributeMode Mode { get; private set; }

        public int Order { get; private set; }
    }

    /// <summary>
    /// Marks an interface whose implementations are exported modules of <see cref="ContractType"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = true, Inherited = true)]
    public sealed class HasInheritedExportedModulesAttribute : Attribute
    {
        public HasInheritedExportedModulesAttribute(Type contractType, RequiredSharingPolicy sharingPolicy)
        {
            this.ContractType = contractType;
            this.SharingPolicy = sharingPolicy;
        }

        public Type ContractType { get; private set; }

        public RequiredSharingPolicy SharingPolicy { get; private set; }
    }

    /// <summary>
    /// The constructor that the container calls, with the modules it needs as arguments.
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor, AllowMultiple = false)]
    public sealed class ImportConstructorAttribute : ImportingConstructorAttribute
    {
    }
}
