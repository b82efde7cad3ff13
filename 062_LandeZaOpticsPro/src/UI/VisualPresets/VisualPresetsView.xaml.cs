/*
 * Maps a preset's group key to a shared group view model for binding, and creates and appends a
 * group the first time its name appears. A null or empty key goes into the "General purpose
 * presets" group, and any other key is used as the group name. ConvertBack returns the group's
 * name, or Binding.DoNothing for anything that is not a group.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Microsoft.WindowsAPICodePack.Shell;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Presets;
using LandeZa.OpticsPro.Interfaces.Preview;
using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.Interfaces.Thumbnail;
using PelveNex.SystemInfos;

namespace LandeZa.OpticsPro.UI.VisualPresets
{
    [ValueConversion(typeof(string), typeof(VisualPresetsGroupViewModel))]
    internal class CollectionViewGroupConverter : IValueConverter
    {
        private readonly ObservableCollection<VisualPresetsGroupViewModel> groups;

        public CollectionViewGroupConverter(ObservableCollection<VisualPresetsGroupViewModel> groups)
        {
            if (groups == null) throw new ArgumentNullException("groups");
            this.groups = groups;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-string value makes this cast throw; null passes and counts as the general
            // group.
            var presetKey = (string)value;
            var displayName = string.IsNullOrEmpty(presetKey) ? "General purpose presets" : presetKey;

            // SingleOrDefault throws if two groups share a name. Convert adds a group only when
            // none is found, so the keys "" and "Portrait" produce exactly two groups.
            var visualPresetGroup = groups.SingleOrDefault(x => x.Name == displayName);
            if (visualPresetGroup == null)
            {
                visualPresetGroup = new VisualPresetsGroupViewModel(displayName);
                groups.Add(visualPresetGroup);
            }

            return visualPresetGroup;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var visualPresetGroup = value as VisualPresetsGroupViewModel;
            return visualPresetGroup == null ? Binding.DoNothing : visualPresetGroup.Name;
        }
    }
}
