using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Image;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using PelveNex.Extensibility;
using PostSharp.Patterns.Utilities;
using System.Windows.Controls;
using LandeZa.OpticsPro.Services;
using LandeZa.OpticsPro.Statistic;
using LandeZa.OpticsPro.Statistic.Collector;
using System.Windows;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    /// <summary>
    /// Indicates the way thumbnail badge are hidden or shown on LandeZaItem UI.
    /// </summary>
    public enum IconDisplayOption
    {
        /// <summary>
        /// AlwaysOn and AlwaysOff ignore the pointer. OnMouseOver shows badges only while hovering.
        /// </summary>
        AlwaysOn,
        AlwaysOff,
        OnMouseOver
    }
}
