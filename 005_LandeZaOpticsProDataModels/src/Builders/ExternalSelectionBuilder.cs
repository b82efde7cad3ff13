using System.ComponentModel.Composition;

using PelveNex.Extensibility;
using LandeZa.OpticsPro.DataModels.Interfaces;
using LandeZa.OpticsPro.Database.EF;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Uri;
using PostSharp.Extensibility;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.DataModels.Builders
{
    [HasInheritedAttribute]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class ExternalSelectionBuilder : IDopListBuilder
    {
        private readonly IExternalSelectionHandler externalSelectionHandler;

        [ImportingConstructor]
        public ExternalSelectionBuilder([NotNull] IExternalSelectionHandler externalSelectionHandler)
        {
            this.externalSelectionHandler = externalSelectionHandler;
        }

        public string Prefix { get { return "externalselectionlist"; } }

        public IDopList BuildDopList([NotNull] IDopUri listUri, IDopListDescription description)
        {
            // Only a stored selection of the EF type is returned; any other kind yields null.
            var externalSelectionInBdd = externalSelectionHandler.GetExternalSelectionByUri(listUri) as EFDOPExternalSelection;
            if (externalSelectionInBdd != null)
            {
                // The given description replaces the one on the stored selection.
                externalSelectionInBdd.Description = description;
            }

            return externalSelectionInBdd;
        }

        public bool DopListExists(IDopUri listUri)
        {
            // A null uri reports false and never reaches the handler.
            return listUri != null && externalSelectionHandler.GetExternalSelectionByUri(listUri) != null;
        }
    }
}
