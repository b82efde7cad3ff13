/*
 * Exposes modules of type T in two ways. Dynamic member access treats the member name as a
 * contract name and resolves it through the service locator. For data binding and property views,
 * both ITypedList and the nested type description provider return one shared property collection.
 * That collection is built once per closed type T from the registry catalog, with each module type
 * as a read-only property whose value is fetched from the locator on every read.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Dynamic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace PelveNex.Extensibility
{
    /// <summary>
    /// Class that allow IService access to <see cref="IModuleBase"/> registered in the <see cref="IServiceLocator"/>
    /// It allow to get a known module typed according to the specified module type or act as an explorer window that show
    /// available modules of type <see cref="IModuleBase"/> registered in the <see cref="IServiceLocator"/>. 
    /// </summary>
    /// <typeparam name="T">Module type that is discoverable by extensibility.</typeparam>
    public abstract class ModulesLocator<T> : DynamicObject, ITypedList where T : class, IModuleBase
    {
        /// <summary>
        /// GetModule throws when lookup or creation fails, and MEF also rejects zero or several
        /// matching exports. The error is shown in a message box instead of propagating. Returning
        /// false for a null result makes the dynamic binder raise its usual missing-member error.
        /// </summary>
        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = null;
            try
            {
                result = Services.Helper.ServiceLocator().GetModule<T>(binder.Name);
            }
            catch (Exception e)
            {
                MessageBox.Show(string.Format("Unable to retrieve module '{0}' : {1}", binder.Name, e.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return result != null;
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            return true;
        }

        /// <summary>
        /// Wraps the default provider of ModulesLocator&lt;T&gt;, so descriptors it hands out keep
        /// all reflected information except the properties, which are replaced by the cached module
        /// properties.
        /// </summary>
        public class ModelViewMapDescriptionProvider : TypeDescriptionProvider
        {
            public ModelViewMapDescriptionProvider()
                : base(TypeDescriptor.GetProvider(typeof(ModulesLocator<T>)))
            {
            }

            public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
            {
                return new ModelViewDescriptor(base.GetTypeDescriptor(objectType, instance));
            }

            private
                class ModelViewDescriptor : CustomTypeDescriptor
            {
                public ModelViewDescriptor(ICustomTypeDescriptor descriptor)
                    : base(descriptor)
                {
                }

                //Locator will handle only modules of type T.
                public override PropertyDescriptorCollection GetProperties()
                {
                    return PropertyDescriptorCollectionCache;
                }
            }
        }

        /// <summary>
        /// Static fields of a generic class exist once per closed type, so each T gets its own
        /// cache and lock.
        /// </summary>
        private static PropertyDescriptorCollection pdcCache = null;
        private static readonly object PdcCacheLock = new object();

        /// <summary>
        /// Built lazily, with the null check repeated inside the lock so concurrent first readers
        /// build it only once. Afterwards it is never rebuilt, so parts added to or removed from
        /// the catalog later do not appear.
        /// </summary>
        private static PropertyDescriptorCollection PropertyDescriptorCollectionCache
        {
            get
            {
                if (pdcCache == null)
                {
                    lock (PdcCacheLock)
                    {
                        if (pdcCache == null)
                        {
                            //Linq to code to implement System.ComponentModel.ITypedList that help to fill a dynamic view 
                            var compositionService = ((ServiceLocatorInitializerRegistry)ServiceLocatorInitializer.Registry).Catalog.Parts;
                            // Selects parts with at least one export whose contract name equals
                            // T's full name, then reads contract name, type name and assembly from
                            // the part's first export. The AssemblyCatalog cast requires the part
                            // to come from an assembly catalog; otherwise it throws.
                            var filteredParts = from part in compositionService
                                                where part.ExportDefinitions.Any(e => e.ContractName == typeof(T).FullName)
                                                select
                                                    new
                                                    {
                                                        ContractName = part.ExportDefinitions.ElementAt(0).ContractName,
                                                        Type = ((ICompositionElement)part.ExportDefinitions.ElementAt(0)).Origin.DisplayName,
                                                        Assembly = ((AssemblyCatalog)((ICompositionElement)part.ExportDefinitions.ElementAt(0)).Origin.Origin).Assembly
                                                    };

                            var pdc = new PropertyDescriptorCollection(null);
                            foreach (var contract in filteredParts)
                            {
                                //Enshure single contract only....
                                if (pdc.Cast<ModelViewPropertyDescriptor>().FirstOrDefault(e => e.PropertyType.FullName == contract.Type) == null)
                                {
                                    // A part whose type name matches the type of an existing
                                    // property is skipped, so each module type yields one
                                    // property. The type is resolved by name from the part's own
                                    // assembly.
                                    pdc.Add(new ModelViewPropertyDescriptor(contract.ContractName, contract.Assembly.GetType(contract.Type)));
                                }
                            }

                            pdcCache = pdc;
                        }
                    }
                }
                return pdcCache;
            }
        }

        #region ITypedList

        public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            return PropertyDescriptorCollectionCache;
        }

        public string GetListName(PropertyDescriptor[] listAccessors)
        {
            return "Available Modules";
        }

        /// <summary>
        /// Read-only property standing for one module type; it stores no value, and SetValue and
        /// ResetValue do nothing.
        /// </summary>
        private class ModelViewPropertyDescriptor : PropertyDescriptor
        {
            private readonly Type contractType;
            private readonly string contractName;

            public ModelViewPropertyDescriptor(string contractName, Type contractType)
                : base(contractName, null)
            {
                this.contractType = contractType;
                this.contractName = contractName;
            }

            public override bool IsReadOnly
            {
                get { return true; }
            }

            public override object GetValue(object component)
            {
                // Ignores the component and asks the locator for every module under the contract
                // on each read. It returns the first module whose runtime type is exactly this
                // property's type, or null if none matches; subtypes do not match.
                return Services.Helper.ServiceLocator().GetModules<T>(contractName).FirstOrDefault(module => module.GetType() == contractType);
            }

            public override Type PropertyType
            {
                get { return contractType; }
            }

            public override string ToString()
            {
                return Name;
            }

            public override bool CanResetValue(object component)
            {
                return false;
            }

            public override Type ComponentType
            {
                get { return null; }
            }

            public override void ResetValue(object component)
            {
            }

            public override void SetValue(object component, object value)
            {
            }

            public override bool ShouldSerializeValue(object component)
            {
                return false;
            }
        }

        #endregion
    }
}
