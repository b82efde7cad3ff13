/*
 * Shows text that becomes an editable text box on a left mouse-down. On validation it hands
 * OnValidateCommand the text typed into the box rather than EditedText. Entering edit mode arms
 * executeValidate and clears the typed-text history. Validate disarms the flag first, so among
 * Enter, a loss of keyboard focus and the public Validate, only the first call in an edit session
 * runs the command. Escape disarms the flag without running it.
 */
namespace PelveNex.UI.UI.Controls
{
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;

	/// <summary>
	/// Logique d'interaction pour EditableTextBlock2.xaml
	/// </summary>
	public partial class EditableTextBlock2 : UserControl
	{
		public static readonly DependencyProperty EditedTextProperty = DependencyProperty.Register("EditedText", typeof(string), typeof(EditableTextBlock2), new PropertyMetadata(OnEditedTextChanged));

		public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register("IsEditable", typeof(bool), typeof(EditableTextBlock2), new PropertyMetadata(true, OnEditableChanged));

		public static readonly DependencyProperty IsInEditModeProperty = DependencyProperty.Register("IsInEditMode", typeof(bool), typeof(EditableTextBlock2), new PropertyMetadata(false, OnEditModeChanged, CoerceEditMode));

		public static readonly DependencyProperty TextTrimmingProperty = DependencyProperty.Register("TextTrimming", typeof(TextTrimming), typeof(EditableTextBlock2));

		public static readonly DependencyProperty OnValidateCommandProperty = DependencyProperty.Register("OnValidateCommand", typeof(ICommand), typeof(EditableTextBlock2));

		public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(EditableTextBlock2));

		/// <summary>
		/// Set by OnEditModeChanged on entering edit mode, and cleared by Validate and Escape.
		/// </summary>
		private bool executeValidate;

		private IInputElement prevFocus;

		/// <summary>
		/// Latest TextBox text, with typedText2 one change behind it. Both are null at the start of
		/// each edit session.
		/// </summary>
		private string typedText;

		private string typedText2;

		public EditableTextBlock2()
		{
			InitializeComponent();
			GiveFocusBack = true;
			this.FocusVisualStyle = null;
		}

		public string EditedText
		{
			get
			{
				return (string)this.GetValue(EditableTextBlock2.EditedTextProperty);
			}
			set
			{
				this.SetValue(EditableTextBlock2.EditedTextProperty, value);
			}
		}

		public bool IsEditable
		{
			get
			{
				return (bool)this.GetValue(EditableTextBlock2.IsEditableProperty);
			}
			set
			{
				this.SetValue(EditableTextBlock2.IsEditableProperty, value);
			}
		}

		public bool IsInEditMode
		{
			get
			{
				return (bool)this.GetValue(EditableTextBlock2.IsInEditModeProperty);
			}
			set
			{
				this.SetValue(EditableTextBlock2.IsInEditModeProperty, value);
			}
		}

		public TextTrimming TextTrimming
		{
			get
			{
				return (TextTrimming)this.GetValue(EditableTextBlock2.TextTrimmingProperty);
			}
			set
			{
				this.SetValue(EditableTextBlock2.TextTrimmingProperty, value);
			}
		}

		public ICommand OnValidateCommand
		{
			get
			{
				return (ICommand)this.GetValue(EditableTextBlock2.OnValidateCommandProperty);
			}
			set
			{
				this.SetValue(EditableTextBlock2.OnValidateCommandProperty, value);
			}
		}

		public string Text
		{
			get
			{
				return (string)this.GetValue(EditableTextBlock2.TextProperty);
			}
			set
			{
				this.SetValue(EditableTextBlock2.TextProperty, value);
			}
		}

		public bool GiveFocusBack { get; set; }

		public void Validate()
		{
			// Uses the last text seen by TextBox_TextChanged and does nothing unless an edit
			// session is armed.
			Validate(this.typedText);
		}

		private static object CoerceEditMode(DependencyObject d, object basevalue)
		{
			var ctrl = d as EditableTextBlock2;
			if (ctrl != null)
			{
				if (!ctrl.IsEditable)
				{
					return false;
				}
				if ((bool)basevalue)
				{
					// Forgetting the previous session's typed text means that a loss of focus
					// before any change leaves edit mode without validating.
					ctrl.prevFocus = FocusManager.GetFocusedElement(FocusManager.GetFocusScope(d));
					ctrl.typedText = null;
					ctrl.typedText2 = null;
				}
				return basevalue;
			}
			return false;
		}

		private static void OnEditModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var ctrl = d as EditableTextBlock2;
			if (ctrl != null && (e.NewValue as bool?) == true)
			{
				ctrl.executeValidate = true;
			}
		}

		private static void OnEditableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var ctrl = d as EditableTextBlock2;
			if (ctrl != null && !ctrl.IsEditable)
				ctrl.IsInEditMode = false;
		}

		private static void OnEditedTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
		}

		private void Validate(string text)
		{
			// The flag is cleared before focus moves. Refocusing prevFocus makes the text box lose
			// keyboard focus and re-enter this method through TextBoxLostKeyboardFocus, and that
			// call must stop here.
			if (!this.executeValidate)
				return;
			this.executeValidate = false;
			if (this.prevFocus != null && GiveFocusBack)
			{
				this.prevFocus.Focus();
				this.prevFocus = null;
			}
			if (this.OnValidateCommand != null)
				this.OnValidateCommand.Execute(text);

			// Edit mode ends only after the command runs, so the command still sees the control in
			// edit mode.
			this.IsInEditMode = false;
		}

		private void TextBlockMouseDown(object sender, MouseButtonEventArgs e)
		{
			if (this.IsEditable && e.ChangedButton == MouseButton.Left) {
				this.IsInEditMode = true;
				e.Handled = true;
			}
		}

		private void TextBoxKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.Enter:
					// Reads the box directly, so the submitted text is exactly what is shown at
					// the keypress.
					Validate(((TextBox)sender).Text);
					e.Handled = true;
					break;
				case Key.Escape:
					// Disarming before leaving edit mode makes any lost-focus handling that
					// follows end the session without validating.
					this.executeValidate = false;
					this.IsInEditMode = false;
					if (this.prevFocus != null)
					{
						this.prevFocus.Focus();
					}
					e.Handled = true;
					break;
			}
		}

		private void TextBoxLoaded(object sender, RoutedEventArgs e)
		{
			var tb = sender as TextBox;
			if (tb != null)
			{
				tb.Focus();
				tb.SelectAll();
			}
		}

		private void TextBoxLostKeyboardFocus(object sender, RoutedEventArgs e)
		{
			// If no change has been recorded since the session began, losing focus only leaves
			// edit mode. Otherwise it validates the last typed text.
			if (typedText != null)
				Validate(typedText);
			else
				IsInEditMode = false;
		}

		private void TextBoxMouseUp(object sender, MouseButtonEventArgs e)
		{
			// Stops the mouse-up from routing past the text box.
			e.Handled = true;
		}

		private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			var txtBox = sender as TextBox;

			if (txtBox != null)
			{
				var text = txtBox.Text;
				// Shifts the history by one. After the texts "a" and then "ab", typedText2 is "a"
				// and typedText is "ab".
				this.typedText2 = this.typedText;
				this.typedText = text;
			}
		}

		private void TextBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Rolls typedText back one change, for example from "ab" to "a". If only one change
			// was seen this session, it becomes null, and a loss of focus then leaves without
			// validating.
			typedText = typedText2;
		}
	}
}
