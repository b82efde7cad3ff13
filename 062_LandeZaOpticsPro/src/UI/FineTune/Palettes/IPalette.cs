/*
 * Describes one fine-tune palette: the correction type it serves, its title and expanded state,
 * and a read-only Visibility whose changes are signalled by VisibilityChanged.
 */
using System;
using LandeZa.OpticsPro.Interfaces;
using System.Windows;

namespace LandeZa.OpticsPro.UI.FineTune.Palettes
{
    public interface IPalette
    {
        event Action VisibilityChanged;

        CorrectionType CorrectionType { get; }

        bool IsExpanded { get; set; }

        string TrueTitle { get; set; }

        Visibility Visibility { get; }


        void ForceCollapse(bool forceUpdate);

        void ForceVisible(bool forceUpdate);
    }
}
