/*
 * Provides a WPF grid of text boxes for entering the activation code, kept in step with the
 * ActivationCodeViewModel held in its DataContext. Setting the ActivationCode dependency property
 * passes the value into the view model, and the view model's events pass its code and validity
 * back, so the two stay in sync both ways. Pasting into the first box sends the whole clipboard
 * text to the view model. Typing commits each box at once and moves to the next box when one is
 * full, and the arrow, Backspace, Home and End keys move the caret across the boxes as if they
 * were one field.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LandeZa.OpticsPro.Activation.ActivationCode
{
  /// <summary>
  /// Interaction logic for ActivationCodeControl.xaml
  /// </summary>
  public partial class ActivationCodeControl : Grid
  {
    /// <summary>
    /// Defaults to null; every change runs SetActivationCode, which forwards the value to the view
    /// model.
    /// </summary>
    public static DependencyProperty ActivationCodeProperty = DependencyProperty.Register("ActivationCode", typeof(string), typeof(ActivationCodeControl), new PropertyMetadata(null, new PropertyChangedCallback(SetActivationCode)));
    /// <summary>
    /// Read-only key: only this control can set the validity flag, through the private setter
    /// below.
    /// </summary>
    private static DependencyPropertyKey ActivationCodeIsValidKey = DependencyProperty.RegisterReadOnly("ActivationCodeIsValid", typeof(bool), typeof(ActivationCodeControl), new PropertyMetadata(false));
    public string ActivationCode
    {
      get { return (string)GetValue(ActivationCodeProperty); }
      set { SetValue(ActivationCodeProperty, value); }
    }

    public static DependencyProperty ActivationCodeIsValidProperty = ActivationCodeIsValidKey.DependencyProperty;

    public bool ActivationCodeIsValid
    {
      get { return (bool)GetValue(ActivationCodeIsValidProperty); }
      private set { SetValue(ActivationCodeIsValidKey, value); }
    }

    public ActivationCodeControl()
    {
      // InitializeComponent must leave an ActivationCodeViewModel in DataContext, because the
      // following lines cast it and the constructor throws otherwise.
      InitializeComponent();
      DataObject.AddPastingHandler(ActivationBlockFirst, OnPaste);
      ((ActivationCodeViewModel)this.DataContext).ActivationCodeChanged += (Action<string>)((val) => { this.ActivationCode = val; });
      ((ActivationCodeViewModel)this.DataContext).ActivationCodeIsValid += (Action<bool>)((val) => { ActivationCodeIsValid = val; });
    }

    /// <summary>
    /// The equality check stops a loop: when the view model raises ActivationCodeChanged, the
    /// control sets this property to the same value, so the callback does not pass it back again.
    /// </summary>
    private static void SetActivationCode(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var viewModel = (ActivationCodeViewModel)((ActivationCodeControl)d).DataContext;
      if (viewModel.ActivationCode != (string)e.NewValue)
      {
        viewModel.SetActivationCode(e.NewValue as string);
      }
    }

    /// <summary>
    /// Attached only to the first box, and only text data is used. The whole string goes to the
    /// view model, which can fill every part at once.
    /// </summary>
    private void OnPaste(object sender, DataObjectPastingEventArgs e)
    {
      if (e.SourceDataObject.GetDataPresent(DataFormats.Text, true))
      {
        ((ActivationCodeViewModel)DataContext).SetActivationCode(e.SourceDataObject.GetData(DataFormats.Text) as string);
      }
    }

    /// <summary>
    /// UpdateSource pushes each keystroke to the view model right away. The caret index is saved
    /// and then restored around that update so the typing position stays where it was.
    /// </summary>
    private void OnTextChanged(object sender, TextChangedEventArgs e)
    {
      int caretIndex = ((TextBox)sender).CaretIndex;
      ((TextBox)sender).GetBindingExpression(TextBox.TextProperty).UpdateSource();
      ((TextBox)sender).CaretIndex = caretIndex;

      // A full box passes focus to the next one; the last box has no next box, so focus stays
      // there.
      if (((TextBox)sender).CaretIndex == ((TextBox)sender).MaxLength && (sender != ActivationBlockLast))
      {
        ((TextBox)sender).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
      }
    }

    private void OnPreviewKeyDown(object sender, KeyEventArgs e)
    {
      // Backspace with a selection is left to the box so it deletes the selected text.
      if (e.Key == Key.Back && ((TextBox)sender).SelectionLength > 0)
      {
        return;
      }
      // At the start of a box, Backspace or Left moves to the end of the previous box. Handled
      // stops the key reaching that box, so Backspace only moves the caret and deletes nothing.
      if (((TextBox)sender).CaretIndex == 0)
      {
        if (e.Key == Key.Back || e.Key == Key.Left)
        {
          if (sender != ActivationBlockFirst)
          {
            ((TextBox)sender).MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
            ((TextBox)Keyboard.FocusedElement).CaretIndex = ((TextBox)Keyboard.FocusedElement).Text.Length;
            e.Handled = true;
          }
        }
      }
      // At the end of a box, Right moves to the start of the next box, except in the last box.
      if (((TextBox)sender).CaretIndex == ((TextBox)sender).Text.Length)
      {
        if (e.Key == Key.Right)
        {
          if (sender != ActivationBlockLast)
          {
            ((TextBox)sender).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            ((TextBox)Keyboard.FocusedElement).CaretIndex = 0;
            e.Handled = true;
          }
        }
      }
      // Home and End work on the whole code: Home goes to the start of the first box and End to
      // the end of the last box, whichever box has focus.
      if (e.Key == Key.Home)
      {
        ActivationBlockFirst.Focus();
        ActivationBlockFirst.CaretIndex = 0;
        e.Handled = true;
      }
      if (e.Key == Key.End)
      {
        ActivationBlockLast.Focus();
        ActivationBlockLast.CaretIndex = ActivationBlockLast.Text.Length;
        e.Handled = true;
      }
    }
  }
}
