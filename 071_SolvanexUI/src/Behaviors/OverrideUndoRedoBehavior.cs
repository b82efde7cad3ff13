/*
 * Routes a TextBox's Undo and Redo commands to undo and redo commands fetched from a service
 * locator, switched by the attached IsEnabled flag. The first change of the flag on a text box
 * creates a TextBoxHolder, stored weakly per box, that prepares two command bindings; Enable then
 * adds them to or removes them from the box's CommandBindings. The service commands are looked up
 * lazily, once, when the first holder is built.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces.Commands;
using PelveNex.Extensibility;

namespace Solvanex.UI.Behaviors
{
    public static class OverrideUndoRedoBehavior
    {
        /// <summary>
        /// Holders are created once per text box and are held weakly, so each entry goes away
        /// together with its text box.
        /// </summary>
        private static readonly ConditionalWeakTable<TextBox, TextBoxHolder> TextBoxHolderDictionary = new ConditionalWeakTable<TextBox, TextBoxHolder>();
        /// <summary>
        /// Lazy defers the module lookup until a text box first changes the flag and then reuses
        /// the result for every holder; the redo command below works the same way.
        /// </summary>
        private static readonly Lazy<IBaseCommand> UndoCommand = new Lazy<IBaseCommand>(() => ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IBaseCommand>("UndoCommand"));
        private static readonly Lazy<IBaseCommand> RedoCommand = new Lazy<IBaseCommand>(() => ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IBaseCommand>("RedoCommand"));

        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(OverrideUndoRedoBehavior), new UIPropertyMetadata(false, OnIsEnabledChanged));

        #region Private class

        private class TextBoxHolder
        {
            #region Fields

            private readonly TextBox textBox;
            private readonly CommandBinding undoCommandBinding;
            private readonly CommandBinding redoCommandBinding;
            /// <summary>
            /// Tracks whether the bindings are currently in the box's CommandBindings, so they are
            /// never added twice or removed when absent.
            /// </summary>
            private bool isEnabled;

            #endregion

            #region Constructor

            public TextBoxHolder(TextBox textBox, IBaseCommand undoCommand, IBaseCommand redoCommand)
            {
                if (textBox == null)
                    throw new ArgumentNullException("textBox");
                if (undoCommand == null)
                    throw new ArgumentNullException("undoCommand");
                if (redoCommand == null)
                    throw new ArgumentNullException("redoCommand");
                this.textBox = textBox;
                // Both handlers ignore sender and arguments and call Execute with a null
                // parameter; the bindings are built once and reused on each enable.
                undoCommandBinding = new CommandBinding(ApplicationCommands.Undo, (s, e) => undoCommand.Execute(null));

                redoCommandBinding = new CommandBinding(ApplicationCommands.Redo, (s, e) => redoCommand.Execute(null));
            }

            #endregion

            #region Interface

            public void Enable(bool value)
            {
                // Only a real change acts: enabling twice is a no-op, and disabling a holder that
                // was never enabled does nothing.
                if (value != this.isEnabled)
                {
                    this.isEnabled = value;

                    if (this.isEnabled)
                        this.RegisterCommands();
                    else
                        this.UnregisterCommands();
                }
            }

            #endregion

            #region Private

            private void RegisterCommands()
            {
                this.textBox.CommandBindings.Add(this.undoCommandBinding);
                this.textBox.CommandBindings.Add(this.redoCommandBinding);
            }

            private void UnregisterCommands()
            {
                this.textBox.CommandBindings.Remove(this.undoCommandBinding);
                this.textBox.CommandBindings.Remove(this.redoCommandBinding);
            }
            #endregion
        }

        #endregion

        #region Public methods

        public static bool GetIsEnabled(Control control)
        {
            return (bool)control.GetValue(IsEnabledProperty);
        }

        public static void SetIsEnabled(Control control, bool value)
        {
            control.SetValue(IsEnabledProperty, value);
        }

        #endregion

        #region Private methods
        private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Controls other than TextBox are ignored even though the setter accepts any Control.
            var textBox = d as TextBox;
            if (textBox != null)
            {
                // Checking first matters because ConditionalWeakTable.Add throws for a key already
                // present. The holder is created even when the first value set is false, which
                // resolves both lazy commands and throws if either one comes back null.
                if (!TextBoxHolderDictionary.TryGetValue(textBox, out TextBoxHolder textBoxHolder))
                {
                    textBoxHolder = new TextBoxHolder(textBox, UndoCommand.Value, RedoCommand.Value);
                    TextBoxHolderDictionary.Add(textBox, textBoxHolder);
                }

                textBoxHolder.Enable((bool)e.NewValue);
            }
        }
        #endregion
    }
}
