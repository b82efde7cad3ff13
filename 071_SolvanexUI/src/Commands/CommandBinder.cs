/*
 * Static helpers that attach BaseCommand instances to a UI element, or detach them. The commands
 * are either passed in directly or resolved through the service locator. The resolved form takes
 * every module of a command type, or the commands listed by every IRoutedCommandProvider module,
 * optionally narrowed by a contract name. Binding and unbinding go through BaseCommand.Bind and
 * BaseCommand.Unbind.
 */
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using PelveNex.Logger.Extension;
using PelveNex.Extensibility;
using LandeZa.OpticsPro.Interfaces.Commands;
using Solvanex.UI.Log;

namespace Solvanex.UI.Commands
{
   public static class CommandBinder
   {
      public static void BindCommand(UIElement element, BaseCommand command)
      {
         command.Bind(element);
      }

      public static void BindCommands<TCommand>(UIElement element, string contractName = null) where TCommand: BaseCommand
      {
         // When the service locator is unavailable, this logs a warning and binds nothing rather
         // than failing.
         if (PelveNex.Extensibility.Services.Helper.ServiceLocator() == null)
         {
            PelveNex.Logger.Extension.Log.Helper.DopUI().Warn("ServiceLocator not available");
            return;
         }

         var commands = PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModules<TCommand>(contractName);
         foreach (var command in commands)
         {
            command.Bind(element);
         }
      }

      public static void BindCommandsFromProvider<T>(UIElement element, string contractName = null) where T : class, IRoutedCommandProvider
      {
         // Flattens the Commands list of every provider module into one sequence and binds each
         // command in order.
         var baseCommands = PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModules<T>(contractName).SelectMany(provider => provider.Commands);
         foreach (var command in baseCommands)
         {
            command.Bind(element);
         }

      }

      public static void UnbindCommand(UIElement element, BaseCommand command)
      {
         command.Unbind(element);
      }

      public static void UnbindCommands<TCommand>(UIElement element, string contractName = null) where TCommand : BaseCommand
      {
         if (PelveNex.Extensibility.Services.Helper.ServiceLocator() == null)
         {
            PelveNex.Logger.Extension.Log.Helper.DopUI().Warn("ServiceLocator not available");
            return;
         }

         var commands = PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModules<TCommand>(contractName);
         foreach (var command in commands)
         {
            command.Unbind(element);
         }
      }

      public static void UnbindCommandsFromProvider<T>(UIElement element, string contractName = null)
          where T : class, IRoutedCommandProvider
      {
         // Resolves the provider commands the same way as BindCommandsFromProvider, so the same
         // contract name detaches what that call attached.
         var baseCommands = PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModules<T>(contractName).SelectMany(provider => provider.Commands);
         foreach (var command in baseCommands)
         {
            command.Unbind(element);
         }
      }
   }
}
