namespace LandeZa.OpticsPro.PresetManager
{
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// sert à sélectionner un preset et d'envoyer une commande en prenant en compte ce preset.
    /// </summary>
    public class CommandPresetSelector : UserControlPresetSelector
    {
        /// <summary>
        /// référence sur la propriété DependencyProperty Label.
        /// </summary>
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(
                        "Label",
                        typeof(string),
                        typeof(CommandPresetSelector),
                        new FrameworkPropertyMetadata(
                            null,
                            FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender,
                            new PropertyChangedCallback(OnLabelChanged)));

        /// <summary>
        /// change du label.
        /// </summary>
        /// <param name="d">DependencyObject.</param>
        /// <param name="e">DependencyPropertyChangedEventArgs.</param>
        public static void OnLabelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {            
            CommandPresetSelector presetSelector = d as CommandPresetSelector;
            if (presetSelector == null)
            {
                return;
            }

            // The label goes straight to the drop-down button, because UpdateLabelOnSelection is
            // overridden to leave it unchanged.
            presetSelector.dropDown.SetButtonLabel(e.NewValue as string);
           
        }

        /// <summary>
        /// Gets or sets le label.
        /// </summary>
        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandPresetSelector"/> class.
        /// affecte la sélection delegate.
        /// </summary>
        public CommandPresetSelector()
        {
            // Picking a preset sends it to the shared preset manager rather than only selecting
            // it.
            this.SetSelectionDelegate(SendPresetCommand);
            
            ////Ajout pour fonctionner ds menu contextuel
            Binding canExecuteBinding = new Binding("CanApplyPreset");          
            this.SetBinding(UIElement.IsEnabledProperty, canExecuteBinding);

            dropDown.SetChromed(false);        
        }

        /// <summary>
        /// Le label n'est pas mis à jour à la sélection.
        /// </summary>
        /// <param name="i_tvi">tvi.</param>
        protected override void UpdateLabelOnSelection(FolderElement i_tvi)
        {
            // Pas de label ici
        }

        /// <summary>
        /// on envoie la commande au preset manager.
        /// </summary>
        /// <param name="i_tviSelected">tvi.</param>
        protected void SendPresetCommand(FolderElement i_tviSelected)
        {
            // An empty selection sends no command.
            if (i_tviSelected == null)
            {
                return;
            }
            
            // The shared manager may be null; in that case the selection is dropped without
            // applying anything.
            PresetManager objPresetManager = PresetManager.SharedPresetManager;
            if ((objPresetManager != null) && (i_tviSelected != null))
            {
                objPresetManager.ApplyPreset(i_tviSelected);
            }
        }
    }
}
