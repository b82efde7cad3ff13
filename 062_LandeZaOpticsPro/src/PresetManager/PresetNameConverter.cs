/*
 * Maps a preset tree element to a visibility so that a template can show one of two header
 * variants. Top-level elements, which have no parent folder, show the variant bound with parameter
 * "1". Nested elements show the variant bound with any other parameter. For a folder element the
 * two results are always opposite.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Microsoft.WindowsAPICodePack.Shell;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.Controls;

namespace LandeZa.OpticsPro.PresetManager
{
    [ValueConversion(typeof(string), typeof(Visibility))]
    public class PresetNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The parameter must be non-null because ToString is called on it; only the exact text
            // "1" counts as true.
            bool headerShouldDisplayPresetName = (parameter.ToString() == "1");

            FolderElement tvi = value as FolderElement;

            // do not see why but sometimes value is not a FolderElement instance
            if (tvi == null)
            {
                // Anything that is not a folder element is visible in both header variants,
                // whatever the parameter.
                return Visibility.Visible;
            }

            FolderElement parentFolder = tvi.ParentFolderElement;

            // Example: a child element with parameter "0" gives Visible, and with "1" gives
            // Collapsed.
            if (parentFolder == null)
            {                    
                return headerShouldDisplayPresetName ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                return headerShouldDisplayPresetName ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
