/*
 * Chooses the menu template for preset entries. Items that are files use the preset template;
 * folders, and anything that is not a FolderElement, use the folder template.
 */
using System.Windows;
using System.Windows.Controls;
using LandeZa.OpticsPro.Interfaces;
using Solvanex.UI.Commands;
using PelveNex.Extensibility;
using PelveNex.ViewModel;
using PelveNex.DataBinding.Extensions;

namespace LandeZa.OpticsPro.PresetManager
{
    public class PresetMenuTemplateSelector : System.Windows.Controls.DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate template = null;

            FolderElement fe = item as FolderElement;
            if (fe == null || fe.IsFile == false)
            {
                // Resources are looked up at application level. If the found resource is not a
                // DataTemplate, the "as" cast returns null and WPF falls back to its default.
                template = Application.Current.FindResource("commandFolderTemplate") as DataTemplate;
            }
            else
            {
                template = Application.Current.FindResource("commandPresetTemplate") as DataTemplate;
            }

            return template;
        }
    }
}
