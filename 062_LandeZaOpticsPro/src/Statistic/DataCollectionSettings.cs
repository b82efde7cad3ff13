/*
 * Exposes whether usage statistics may be collected by combining the user's stored consent with a
 * forced mode. The forced mode applies whenever the assembly validator reports invalid assemblies.
 * Consent lives in the application settings, so reads and writes of IsAuthorized go straight
 * through to them. A subscription made in the constructor turns changes of that setting into the
 * IsAuthorizedChanged event.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Modules;
using PelveNex.DataBinding;
using PelveNex.DataBinding.Extensions;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PostSharp.Extensibility;

namespace LandeZa.OpticsPro.Statistic
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    [HasInheritedAttribute]
    public class DataCollectionSettings : IDataCollectionSettings
    {
        private readonly AssembliesValidatorModule assembliesValidator;

        public event Action IsAuthorizedChanged;

        [ImportingConstructor]
        internal DataCollectionSettings(AssembliesValidatorModule assembliesValidator)
        {
            if (assembliesValidator == null)
            {
                throw new ArgumentNullException("assembliesValidator");
            }

            this.assembliesValidator = assembliesValidator;

            RegisterEvents();
        }

        public bool CanCollect
        {
            // True when either source allows it; a user who declined consent is still collected
            // from while the assemblies are invalid.
            get { return IsAuthorized || IsCollectForced; }
        }

        public bool IsAuthorized
        {
            get { return Properties.Settings.Default.AuthorizeToCollectData; }
            set { Properties.Settings.Default.AuthorizeToCollectData = value; }
        }

        public bool IsCollectForced
        {
            get { return !assembliesValidator.AreAssembliesValid; }
        }

        private void RegisterEvents()
        {
            Properties.Settings.Default.Subscribe(RaiseIsAuthorizedChanged, x => x.AuthorizeToCollectData);
        }
        
        private void RaiseIsAuthorizedChanged(object sender, PropertyChangedEventArgs e)
        {
            // Copying the delegate first keeps a handler removed between the null check and the
            // call from causing a null dereference.
            Action handler = this.IsAuthorizedChanged;
            if (handler != null)
            {
                handler();
            }
        }
    }
}
