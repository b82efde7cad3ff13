/*
 * Delegates for notifications about a filmstrip item view model, either for the whole item or for
 * one named property.
 */
using LandeZa.OpticsPro.Interfaces;
using System;
using PostSharp.Patterns.Utilities;

using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
namespace LandeZa.OpticsPro.UI.FilmStrip
{
    public delegate void ItemUpdatedHandler(DopItemViewModel item);

    public delegate void ItemPropertyUpdatedHandler(DopItemViewModel item, String propertyName);
}
