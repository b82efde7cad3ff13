/*
 * Display side of a search hit, with name, description, icon and tooltip. Select is tagged to
 * raise a result-item-selected analytics event.
 */
using System;
using PelveNex.Extensibility.Attributes;
using System.Windows;
using Solvanex.Analytics;
using Solvanex.Analytics.Interfaces;

namespace Solvanex.Search.Interfaces
{
    [OverridableExtension]
    public interface ISearchResultItemViewModel: IEquatable<ISearchResultItemViewModel>
    {
        string Name { get; }

        string Description { get; }

        System.Windows.Media.ImageSource Icon { get; }

        string IconTooltip { get; }

        [OverridableExtension, AnalyticsEvent(SearchEvent.ResultItemSelected)]
        void Select();

        /// <summary>
        /// The availability converter returns this value, or false when its input is not a view
        /// model.
        /// </summary>
        bool CanSelect();
    }
}
