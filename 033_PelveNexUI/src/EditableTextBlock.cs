/*
 * A text display that enters an edit mode on a left-button click and then commits or cancels
 * through keys or loss of focus. Entering edit mode goes through a coercion callback that refuses
 * it when IsEditable is false and otherwise snapshots the focused element, Text and EditedText.
 * Return or losing focus calls Validate, which leaves edit mode, runs OnValidateCommand with
 * EditedText and may restore the earlier focus. Escape restores the EditedText snapshot instead.
 * Clearing IsEditable forces edit mode off.
 */
namespace PelveNex.UI
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    [SuppressMessage("Microsoft.Design", "CA1014:MarkAssembliesWithClsCompliant")]
    [SuppressMessage("Microsoft.Design", "CA1040:AvoidEmptyInterfaces")]
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "Microsoft code")]
    [SuppressMessage("Microsoft.Performance", "CA1818:DoNotConcatenateStringsInsideLoops")]
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification="The Widgets.DLL and the LandeZaLibrary.DLL use this class, so no problems")]
    public partial class EditableTextBlock : System.Windows.Controls.UserControl
    {

        /// <summary>
        /// Snapshot of EditedText taken on entering edit mode; Escape writes it back.
        /// </summary>
        string oldEditedText;

        string oldText;

        /// <summary>
        /// Element that had focus in this control's focus scope when edit mode began; focus returns
        /// to it when edit mode ends.
        /// </summary>
        IInputElement prevFocus;

        public EditableTextBlock()
        {
            this.InitializeComponent();
            this.Focusable = true;
            this.FocusVisualStyle = null;
            // Defaults to true, so Validate restores the earlier focus unless a user of the
            // control turns this off.
            ManageFocus = true;
        }

        public static readonly DependencyProperty EditedTextProperty = DependencyProperty.Register("EditedText", typeof(string), typeof(EditableTextBlock));

        public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register("IsEditable", typeof(bool), typeof(EditableTextBlock), new PropertyMetadata(true, OnEditableChanged));

        /// <summary>
        /// Edit mode defaults to false, and every value set passes through CoerceEditMode before
        /// OnEditModeChanged sees it.
        /// </summary>
        public static readonly DependencyProperty IsInEditModeProperty = DependencyProperty.Register("IsInEditMode", typeof(bool), typeof(EditableTextBlock), new PropertyMetadata(false, OnEditModeChanged, CoerceEditMode));

        public static readonly DependencyProperty OnValidateCommandProperty = DependencyProperty.Register("OnValidateCommand", typeof(ICommand), typeof(EditableTextBlock));

        public static readonly DependencyProperty TextChangedProperty = DependencyProperty.Register("TextChanged", typeof(bool), typeof(EditableTextBlock), new PropertyMetadata(false));

        public static readonly DependencyProperty TextFormatProperty = DependencyProperty.Register("TextFormat", typeof(string), typeof(EditableTextBlock), new PropertyMetadata("{0}"));

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(EditableTextBlock));

        public string EditedText
        {
            get { return (string)this.GetValue(EditableTextBlock.EditedTextProperty); }
            set { this.SetValue(EditableTextBlock.EditedTextProperty, value); }
        }

        public string FormattedText
        {
            get
            {
                // Example: with TextFormat "Name: {0}" and Text "Box", this returns "Name: Box".
                return string.Format(this.TextFormat, this.Text);
            }
        }

        public bool IsEditable
        {
            get { return (bool)this.GetValue(EditableTextBlock.IsEditableProperty); }
            set { this.SetValue(EditableTextBlock.IsEditableProperty, value); }
        }

        public bool IsInEditMode
        {
            get { return (bool)this.GetValue(EditableTextBlock.IsInEditModeProperty); }
            set { this.SetValue(EditableTextBlock.IsInEditModeProperty, value); }
        }

        public bool ManageFocus { get; set; }

        public ICommand OnValidateCommand
        {
            get { return (ICommand)this.GetValue(EditableTextBlock.OnValidateCommandProperty); }
            set { this.SetValue(EditableTextBlock.OnValidateCommandProperty, value); }
        }

        public string Text
        {
            get { return (string)this.GetValue(EditableTextBlock.TextProperty); }
            set { this.SetValue(EditableTextBlock.TextProperty, value); }
        }

        public bool TextChanged
        {
            get { return (bool)this.GetValue(EditableTextBlock.TextChangedProperty); }
            set { this.SetValue(EditableTextBlock.TextChangedProperty, value); }
        }

        public string TextFormat
        {
            get { return (string)this.GetValue(EditableTextBlock.TextFormatProperty); }
            set
            {
                // Only this setter replaces a null or empty format with {0}; a binding or a direct
                // SetValue goes around it.
                if (string.IsNullOrEmpty(value))
                {
                    value = "{0}";
                }
                this.SetValue(EditableTextBlock.TextFormatProperty, value);
            }
        }

        public void Validate()
        {
            // Because of the edit-mode check, a second call, such as from LostFocus after Return,
            // does not run the command again.
            if (this.IsInEditMode)
            {
                this.IsInEditMode = false;
                if (this.OnValidateCommand != null)
                {
                    // Edit mode is left before the command runs, and the command receives the
                    // edited text, not Text.
                    this.OnValidateCommand.Execute(this.EditedText);
                }
            }

            // Unlike the Escape path, focus is restored here only when ManageFocus is true.
            if (this.prevFocus != null && this.ManageFocus)
            {
                this.prevFocus.Focus();
            }
        }

        private static object CoerceEditMode(DependencyObject d, object basevalue)
        {
            bool editMode = (bool)basevalue;
            var etbSender = d as EditableTextBlock;
            if (etbSender != null)
            {
                // A request for edit mode on a non-editable control is turned into false, so edit
                // mode cannot begin while IsEditable is false.
                if (!etbSender.IsEditable)
                {
                    editMode = false;
                }
                else if (editMode)
                {
                    // Coercion runs on every set to true, even when already editing, so a repeated
                    // set takes these snapshots again.
                    etbSender.prevFocus = FocusManager.GetFocusedElement(FocusManager.GetFocusScope(d));
                    etbSender.oldText = etbSender.Text;
                    etbSender.oldEditedText = etbSender.EditedText;
                }
            }
            return editMode;
        }

        private static void OnEditModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var etb = d as EditableTextBlock;
            // On entering edit mode, EditedText is refreshed from its binding source, so editing
            // starts from the source's current value.
            if (etb.IsInEditMode)
            {
                var be = etb.GetBindingExpression(EditedTextProperty);
                if (be != null)
                {
                    be.UpdateTarget();
                }
            }
        }

        private static void OnEditableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var etb = d as EditableTextBlock;
            if (etb != null)
            {
                // Turning editing off leaves edit mode directly, without running
                // OnValidateCommand.
                if (!etb.IsEditable)
                {
                    etb.IsInEditMode = false;
                }
            }
        }

        private void TextBlockMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Only a left-button release on an editable control starts editing. Marking it handled
            // keeps the release from reaching elements further up.
            if (this.IsEditable && e.ChangedButton == MouseButton.Left)
            {
                this.IsInEditMode = true;
                e.Handled = true;
            }
        }

        private void TextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.Validate();
            }
            else if (e.Key == Key.Escape)
            {
                // Cancel: the EditedText snapshot comes back, the command is not run, and focus
                // goes back whatever ManageFocus is.
                this.EditedText = this.oldEditedText;
                this.IsInEditMode = false;
                if (this.prevFocus != null)
                {
                    this.prevFocus.Focus();
                }
            }
        }

        private void TextBoxLoaded(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null)
            {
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
            // Handled here so a mouse-up inside the text box goes no further up the element tree.
            e.Handled = true;
        }
    }
}
