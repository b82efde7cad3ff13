/*
 * Base routed command that carries its own keyboard shortcuts and attaches itself to UI elements.
 * Each shortcut is first added as a command-level KeyGesture. A combination that KeyGesture
 * rejects, such as a bare letter key, is kept as a KeyBinding instead, and Bind adds those
 * bindings to each element it is bound to. Bind also adds a CommandBinding that routes Executed to
 * the subclass and CanExecute through a wrapper. The wrapper turns the command off while a TextBox
 * has keyboard focus, if the command owns such key bindings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces.Commands;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.Logger.Extension;
using PelveNex.Logger;
// ReSharper disable AssignNullToNotNullAttribute

namespace Solvanex.UI.Commands
{
   [ExportModuleType]
   [HasInheritedAttribute]
   public abstract class BaseCommand : RoutedCommand, IBaseCommand
   {
      private readonly List<KeyBinding> keyBindings = new List<KeyBinding>();

      protected BaseCommand() {}

      protected BaseCommand(Key key)
      {
         AddShortcut(key, ModifierKeys.None);
      }

      protected BaseCommand(Key key, ModifierKeys modifiers)
      {
         AddShortcut(key, modifiers);
      }

      protected BaseCommand(IEnumerable<Tuple<Key, ModifierKeys>> gestures)
      {
         foreach (var tuple in gestures)
         {
            AddShortcut(tuple.Item1, tuple.Item2);
         }
      }

      protected BaseCommand(InputGestureCollection gestures)
      {
         foreach (var gesture in gestures.Cast<KeyGesture>())
         {
            AddShortcut(gesture.Key, gesture.Modifiers);
         }
      }

      public void Bind(UIElement element)
      {
         // Each call adds a new CommandBinding and adds the same KeyBinding instances, so one set
         // of bindings is shared by every element this command is bound to.
         element.CommandBindings.Add(new CommandBinding(this, ExecutedRoutedEvent, InternalCanExecuteRoutedEvent));
         if (keyBindings.Any())
         {
            element.InputBindings.AddRange(keyBindings);
         }
      }

      public void Unbind(UIElement element)
      {
         // Removes only the first matching CommandBinding, so an element bound twice needs two
         // Unbind calls.
         var existingCommandBinding = element.CommandBindings.OfType<CommandBinding>().FirstOrDefault(x => x.Command == this);
         element.CommandBindings.Remove(existingCommandBinding);

         if (!keyBindings.Any())
         {
            return;
         }

         keyBindings.ForEach(x =>
         {
            element.InputBindings.Remove(x);
         });
      }

      protected abstract void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e);

      protected virtual void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
      {
         e.CanExecute = true;
      }

      private void InternalCanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
      {
         // A bare key binding such as Key.A would otherwise catch typing in a TextBox. The command
         // declines instead, and routing goes on to other bindings.
         if (keyBindings.Any() && Keyboard.FocusedElement is TextBox)
         {
            e.CanExecute = false;
            e.ContinueRouting = true;
         }
         else
         {
            CanExecuteRoutedEvent(sender, e);
         }
      }

      private void AddShortcut(Key key, ModifierKeys modifiers)
      {
         try
         {
            // The KeyGesture constructor throws NotSupportedException for combinations it does not
            // accept as gestures. For example, Key.F5 with no modifier is accepted here, while
            // Key.A with no modifier falls through to the catch.
            InputGestures.Add(new KeyGesture(key, modifiers));
         }
         catch (Exception)
         {
            keyBindings.Add(new KeyBinding
            {
               Command = this,
               Key = key,
               Modifiers = modifiers
            });
         }
      }
   }
}
