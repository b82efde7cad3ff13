/*
 * Constructor and query part of the external selection handler, which forwards creation and lookup
 * to an ExternalSelectionBuilder built from the injected database service. Creation and lookup by
 * uri return the builder's results as they are, while listing all selections wraps the builder's
 * sequence in a parallel query.
 */
using LandeZa.OpticsPro.DataModels.Builders;
using LandeZa.OpticsPro.DopCommon.Progression;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility.Attributes;
using PelveNex.Uri;
using PostSharp.Patterns.Contracts;
using System.Collections.Generic;
using System.Linq;

namespace LandeZa.OpticsPro.DataModels.Handlers
{
    partial class ExternalSelectionHandler
    {
        [ImportConstructor]
        public ExternalSelectionHandler([NotNull]IDopDatabaseService dopDatabaseService)
        {
            externalSelectionBuilder = new ExternalSelectionBuilder(dopDatabaseService);
        }

        public DopExternalSelection CreateExternalSelection([NotNull]string applicationName, string applicationFilePath, [NotNull]IEnumerable<IDopItem> items, [NotNull]IDopListDescription description, [NotNull]CancellableProgression progression)
        {
            return externalSelectionBuilder.CreateExternalSelection(applicationName, applicationFilePath, items, description, progression);
        }

        public IEnumerable<IExternalSelection> GetAllExternalSelections([NotNull]IDopListDescriptionFactory dopListDescriptionFactory)
        {
           // AsParallel lets later LINQ operators on the result run across several threads, so
           // result order is not preserved and any lambdas used on it must tolerate concurrent
           // calls.
           return externalSelectionBuilder.GetAllExternalSelections(dopListDescriptionFactory).AsParallel();
        }

        public IExternalSelection GetExternalSelectionByUri([NotNull]IDopUri uri)
        {
            return externalSelectionBuilder.GetExternalSelectionByUri(uri);
        }
    }
}
