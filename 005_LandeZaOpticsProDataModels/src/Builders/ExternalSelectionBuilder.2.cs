/*
 * Constructor and list-building part of the external selection builder: it keeps the injected
 * selection handler and turns a list description into a list by letting the description create it.
 */
using LandeZa.OpticsPro.DataModels.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Settings.Model.Structure;
using PelveNex.Extensibility.Attributes;
using PelveNex.Uri;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.DataModels.Builders
{
    partial class ExternalSelectionBuilder
    {
        [ImportConstructor]
        public ExternalSelectionBuilder([NotNull] IExternalSelectionHandler externalSelectionHandler)
        {
            ExternalSelectionHandler = externalSelectionHandler;
        }

        public IDopList BuildDopList([NotNull] IDopUri uri, IDopListDescription description)
        {
            // The cast requires a DopListDescription instance, so any other IDopListDescription
            // implementation throws InvalidCastException here.
            return ((DopListDescription)description).CreateDopList();
        }

    }
}
