/*
 * Builds a plain-text list of keyboard shortcuts from every BaseCommand module the service locator
 * returns and shows it in an information message box. Commands with no KeyGesture among their
 * gestures are left out. Each remaining command becomes one line: its keys, a tab, then its name.
 */
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using LandeZa.OpticsPro.Properties;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.UI;
using Solvanex.UI.Commands;
using Solvanex.UI.DialogBox;

namespace LandeZa.OpticsPro.UI.WpfCommands.GeneralCommands
{
    using Services = PelveNex.Extensibility.Services;

    /// <summary>
    /// Shows the keyboard shortcuts: every registered command that has a key gesture, with its keys,
    /// sorted by command name.
    /// </summary>
    [ExportModuleType("ShortcutsCommand", typeof(BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ShortcutsCommand : GeneralCommand
    {
        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            var text = new StringBuilder();
            var commands = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModules<BaseCommand>()
                .Where(c => c != null && c.InputGestures.OfType<KeyGesture>().Any())
                .OrderBy(c => c.Name);
            foreach (BaseCommand command in commands)
            {
                // Mouse and other gestures are skipped; several key gestures are joined by commas,
                // giving lines such as "Ctrl+S, F2" followed by a tab and the name.
                string keys = string.Join(", ", command.InputGestures.OfType<KeyGesture>().Select(g => g.GetDisplayStringForCulture(CultureInfo.CurrentUICulture)));
                text.AppendLine(string.Format("{0}\t{1}", keys, command.Name));
            }

            // TrimEnd drops trailing dots from the menu label, so "Shortcuts..." becomes
            // "Shortcuts" as the box title.
            LandeZaMessageBox.Show(text.ToString(), Resources.MenuShortcuts.TrimEnd('.'),
                                   LandeZaMessageBoxButton.Ok, LandeZaMessageBoxImage.Information);
        }
    }
}
