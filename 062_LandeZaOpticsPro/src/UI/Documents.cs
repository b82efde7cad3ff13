/*
 * Holds an empty Documents class and two selectors for film pack menu entries. Both selectors read
 * the entry type of a FilmPackFeatureViewModel and return the matching template or style from
 * DOPMainMenu's static members. They return null for any other item and for entry types outside
 * the four handled ones, which leaves WPF to use its default template or style.
 */
using LandeZa.OpticsPro.Activation.UI;
using System.Windows;
using System.Windows.Controls;

namespace LandeZa.OpticsPro.UI
{
    /// <summary>
    /// Declares only an empty constructor and no members.
    /// </summary>
    public class Documents
    {
        public Documents()
        { 

        }
    }

    public class FilmPackMenuItemDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null && item is FilmPackFeatureViewModel)
            {
                // Example: an entry of type Testable receives the launch-demo template.
                FilmPackMenuEntryType entryType = ((FilmPackFeatureViewModel)item).MenuEntryType;
                switch (entryType)
                {
                    case FilmPackMenuEntryType.Upgradable:
                        return DOPMainMenu.UpgradeDataTemplate;
                    case FilmPackMenuEntryType.DemoUpgradable:
                        return DOPMainMenu.SwitchDemoDataTemplate;
                    case FilmPackMenuEntryType.Testable:
                        return DOPMainMenu.LaunchDemoDataTemplate;
                    case FilmPackMenuEntryType.Activable:
                        return DOPMainMenu.ActivateDataTemplate;

                }
            }
            // Null makes WPF fall back to its default template for the item.
            return null;
        }    
    }

    public class FilmPackMenuItemStyleSelector : StyleSelector
    {
        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item != null && item is FilmPackFeatureViewModel)
            {
                FilmPackMenuEntryType entryType = ((FilmPackFeatureViewModel)item).MenuEntryType;
                // Uses the same four-way mapping as the template selector, so an entry's style and
                // template always come from the same case.
                switch (entryType)
                {
                    case FilmPackMenuEntryType.Upgradable:
                        return DOPMainMenu.UpgradeStyle;
                    case FilmPackMenuEntryType.DemoUpgradable:
                        return DOPMainMenu.SwitchDemoStyle;
                    case FilmPackMenuEntryType.Testable:
                        return DOPMainMenu.LaunchDemoStyle;
                    case FilmPackMenuEntryType.Activable:
                        return DOPMainMenu.ActivateStyle;
                    default:
                        break;
                }
            }
            return null;
        }
    }
}
