/*
 * Constructor and lookup part of the input item handler, which hands its work to a
 * DopInputItemBuilder. The constructor passes all six injected services into that builder.
 * FindAllDopInputItemsForSource forwards the source and returns the builder's sequence unchanged,
 * so any filtering or ordering comes from the builder.
 */
using LandeZa.OpticsPro.DataModels.Builders;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Thumbnail;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility.Attributes;
using PostSharp.Patterns.Contracts;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace LandeZa.OpticsPro.DataModels.Handlers
{
    partial class DopInputItemHandler
    {
        /// <summary>
        /// The preset manager arrives wrapped in Lazy, so it is created only when its Value is
        /// first read, not when this handler is built.
        /// </summary>
        [ImportConstructor]
        public DopInputItemHandler(
            [NotNull]IDopDatabaseService dopDatabaseService,
            [NotNull]Lazy<IPresetManager> presetManager,
            [NotNull]ICorrectionSettingsService correctionSettingsService,
            [NotNull]IDopFileSourceHandler dopFileSourceHandler,
            [NotNull]IThumbnailService thumbnailService,
            [NotNull]IItemSourceCheckingService itemSourceCheckingService)
        {
            dopInputItemBuilder = new DopInputItemBuilder(dopDatabaseService, presetManager, correctionSettingsService, dopFileSourceHandler, thumbnailService, itemSourceCheckingService);
        }

        public IEnumerable<IDopInputItem> FindAllDopInputItemsForSource([NotNull]IDopSource source)
        {
            return dopInputItemBuilder.FindAllDopInputItemsForSource(source);
        }

    }
}
