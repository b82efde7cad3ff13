/*
 * Constructs the handler's file source builder when the handler is created. A fresh
 * DopVersionWithInputItemLink produces a link module, which goes into a new
 * LandeZaFileSourceBuilder together with the injected metadata loader, database service and
 * sidecar service.
 */
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Interfaces.Sidecars;
using PelveNex.Extensibility.Attributes;
using PostSharp.Patterns.Contracts;
using System.Diagnostics.CodeAnalysis;

namespace LandeZa.OpticsPro.DataModels.Handlers
{
    partial class DopFileSourceHandler
    {
        [ImportConstructor]
        public DopFileSourceHandler([NotNull]IMetadataLoader metadataLoader, [NotNull]IDopDatabaseService dopDatabaseService, [NotNull]ISidecarService sidecarService)
        {
            DopVersionWithInputItemLink dopVersionWithInputItemLinkModule = new DopVersionWithInputItemLink();
            // The link object is not kept, and only the link it creates reaches the builder.
            IDopVersionFileSourceLink dopVersionFileSourceLinkModule = dopVersionWithInputItemLinkModule.CreateLink();

            LandeZaFileSourceBuilder = new LandeZaFileSourceBuilder(metadataLoader, dopDatabaseService, sidecarService, dopVersionFileSourceLinkModule);
        }

    }
}
