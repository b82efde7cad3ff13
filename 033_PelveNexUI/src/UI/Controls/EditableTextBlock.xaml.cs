/*
 * Shows text that turns into an editable text box on a left click when IsEditable allows it.
 * Entering edit mode goes through CoerceEditMode, which blocks it when editing is off and
 * otherwise records the focused element and the current EditedText. OnEditModeChanged then
 * refreshes EditedText from its binding. Enter or losing focus calls Validate, which leaves edit
 * mode, passes EditedText to OnValidateCommand and can return focus. Escape writes the recorded
 * text back instead.
 */
namespace PelveNex.UI.UI.Controls
{
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;

	/// <summary>
	/// Logique d'interaction pour EditableTextBlock.xaml
	/// </summary>
	public partial class EditableTextBlock : UserControl
	{
		public static readonly DependencyProperty EditedTextProperty = DependencyProperty.Register("EditedText", typeof(string), typeof(EditableTextBlock));

		public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register("IsEditable", typeof(bool), typeof(EditableTextBlock), new PropertyMetadata(true, OnEditableChanged));

		public static readonly DependencyProperty IsInEditModeProperty = DependencyProperty.Register("IsInEditMode", typeof(bool), typeof(EditableTextBlock), new PropertyMetadata(false, OnEditModeChanged, CoerceEditMode));

		public static readonly DependencyProperty OnValidateCommandProperty = DependencyProperty.Register("OnValidateCommand", typeof(ICommand), typeof(EditableTextBlock));

		public static readonly DependencyProperty TextChangedProperty = DependencyProperty.Register("TextChanged", typeof(bool), typeof(EditableTextBlock), new PropertyMetadata(false));

		public static readonly DependencyProperty TextFormatProperty = DependencyProperty.Register("TextFormat", typeof(string), typeof(EditableTextBlock), new PropertyMetadata("{0}"));

		public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(EditableTextBlock));

		/// <summary>
		/// Snapshot of EditedText taken when edit mode begins, which Escape restores.
		/// </summary>
		private string oldEditedText;

		/// <summary>
		/// The element focused in this control's focus scope when edit mode began.
		/// </summary>
		private IInputElement prevFocus;

		public EditableTextBlock()
		{
			InitializeComponent();
			this.Focusable = true;
			this.FocusVisualStyle = null;
			this.ManageFocus = true;
		}

		public string EditedText
		{
			get
			{
				return (string)this.GetValue(EditableTextBlock.EditedTextProperty);
			}
			set
			{
				this.SetValue(EditableTextBlock.EditedTextProperty, value);
			}
		}

		/// <summary>
		/// Applies TextFormat to Text. For example, the format "({0})" with Text "abc" gives
		/// "(abc)".
		/// </summary>
		public string FormattedText
		{
			get { return string.Format(this.TextFormat, this.Text); }
		}

		public bool IsEditable
		{
			get
			{
				return (bool)this.GetValue(EditableTextBlock.IsEditableProperty);
			}
			set
			{
				this.SetValue(EditableTextBlock.IsEditableProperty, value);
			}
		}

		public bool IsInEditMode
		{
			get
			{
				return (bool)this.GetValue(EditableTextBlock.IsInEditModeProperty);
			}
			set
			{
				this.SetValue(EditableTextBlock.IsInEditModeProperty, value);
			}
		}

		public bool ManageFocus { get; set; }

		public ICommand OnValidateCommand
		{
			get
			{
				return (ICommand)this.GetValue(EditableTextBlock.OnValidateCommandProperty);
			}
			set
			{
				this.SetValue(EditableTextBlock.OnValidateCommandProperty, value);
			}
		}

		public string Text
		{
			get
			{
				return (string)this.GetValue(EditableTextBlock.TextProperty);
			}
			set
			{
				this.SetValue(EditableTextBlock.TextProperty, value);
			}
		}

		public bool TextChanged
		{
			get
			{
				return (bool)this.GetValue(EditableTextBlock.TextChangedProperty);
			}
			set
			{
				this.SetValue(EditableTextBlock.TextChangedProperty, value);
			}
		}

		public string TextFormat
		{
			get
			{
				return (string)this.GetValue(EditableTextBlock.TextFormatProperty);
			}
			set
			{
				// The "{0}" fallback lives only in this CLR setter, so a value set straight
				// through the dependency property, as a binding does, skips it.
				if (string.IsNullOrEmpty(value))
					value = "{0}";
				this.SetValue(EditableTextBlock.TextFormatProperty, value);
			}
		}

		public void Validate()
		{
			if (this.IsInEditMode)
			{
				// Edit mode is left before the command runs, so a later call finds IsInEditMode
				// false and the command runs once per edit. That later call can be the lost focus
				// that follows Enter.
				this.IsInEditMode = false;
				if (this.OnValidateCommand != null)
					this.OnValidateCommand.Execute(this.EditedText);
			}
			// Focus goes back whenever an element was recorded and ManageFocus is on, even outside
			// edit mode.
			if (this.prevFocus != null && this.ManageFocus)
			{
				this.prevFocus.Focus();
			}
		}

		private static object CoerceEditMode(DependencyObject d, object basevalue)
		{
			var newVal = (bool)basevalue;
			var ctrl = d as EditableTextBlock;
			if (ctrl != null)
			{
				// Coercion runs on every set of IsInEditMode. A request for true while IsEditable
				// is false therefore becomes false, and no snapshot is taken.
				if (!ctrl.IsEditable)
				{
					newVal = false;
				}
				else if (newVal)
				{
					ctrl.prevFocus = FocusManager.GetFocusedElement(FocusManager.GetFocusScope(d));
					ctrl.oldEditedText = ctrl.EditedText;
				}
			}
			return newVal;
		}

		private static void OnEditModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var ctrl = (EditableTextBlock)d;
			if (ctrl.IsInEditMode == true)
			{
				// Pulls the current source value into EditedText so that the text box starts from
				// it. With no binding, nothing changes.
				var bnd = ctrl.GetBindingExpression(EditableTextBlock.EditedTextProperty);
				if (bnd != null)
				{
					bnd.UpdateTarget();
				}
			}
		}

		private static void OnEditableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var ctrl = d as EditableTextBlock;
			// Turning editing off also ends an edit in progress without running OnValidateCommand.
			if (ctrl != null && !ctrl.IsEditable)
				ctrl.IsInEditMode = false;
		}

		private void TextBlockMouseUp(object sender, MouseButtonEventArgs e)
		{
			if (this.IsEditable && e.ChangedButton == MouseButton.Left) {
				this.IsInEditMode = true;
				e.Handled = true;
			}
		}

		private bool Insert(object sender, string value)
		{
			var tb = sender as TextBox;
			if (tb != null)
			{
				// Replaces the selection with value and puts the caret right after it. For
				// example, with text "12+34", "+" selected (start 2, length 1) and value "*", the
				// result is "12*34" with the caret at 3. The +1 fits only a one-character value.
				int cursor = tb.SelectionStart;
				int endsel = cursor + tb.SelectionLength;
				string text = tb.Text;
				string start = text.Substring(0, cursor);
				string end = text.Substring(endsel, text.Length - endsel);
				tb.Text = start + value + end;
				tb.SelectionStart = cursor + 1;
				return true;
			}
			return false;
		}

		private void TextBoxKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				// Keypad operator keys are written in through Insert and marked handled only when
				// the sender is a TextBox.
				case Key.Multiply:
					e.Handled = this.Insert(sender, "*");
					break;
				case Key.Subtract:
					e.Handled = this.Insert(sender, "-");
					break;
				case Key.Add:
					e.Handled = this.Insert(sender, "+");
					break;
				case Key.Enter:
					this.Validate();
					e.Handled = true;
					break;
				case Key.Escape:
					// Escape restores the snapshot and refocuses prevFocus whatever ManageFocus
					// says, and it never runs the command.
					this.EditedText = this.oldEditedText;
					this.IsInEditMode = false;
					if (this.prevFocus != null) {
						this.prevFocus.Focus();
					}
					e.Handled = true;
					break;
			}
		}

		private void TextBoxLoaded(object sender, RoutedEventArgs e)
		{
			var tb = sender as TextBox;
			if (tb != null) {
				// Focusing and selecting all lets the first keystroke replace the whole text.
				tb.Focus();
				tb.SelectAll();
			}
		}

		private void TextBoxLostFocus(object sender, RoutedEventArgs e)
		{
			this.Validate();
		}

		private void TextBoxMouseUp(object sender, MouseButtonEventArgs e)
		{
			// Stops the mouse-up from routing past the text box.
			e.Handled = true;
		}
	}
}
