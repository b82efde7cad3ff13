/*
 * Exported shared-module contract for selecting film strip items and for switching a live review
 * mode, with an event to signal changes.
 */
using PelveNex.Extensibility;
using System;
using System.Collections.Generic;

namespace LandeZa.OpticsPro.Interfaces.UI.FilmStrip
{
  [PelveNex.Extensibility.Attributes.ExportModuleType]
  public interface IFilmStripImagesSelector : ISharedModule
  {
    event Action LiveReviewChanged;

    bool IsLiveReviewEnabled { get; set; }

    bool CanLiveReviewBeEnabled();
    
    void SelectItems(IEnumerable<IDopItem> items);
  }
}
