namespace LandeZa.OpticsPro.PresetManager
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using LandeZa.OpticsPro.Properties;

    /// <summary>
    /// sert pour les autres presets
    /// on duplique ici  pour avoir la possibilité de gérer
    /// la creation depuis settings sur finetune.
    /// </summary>
    public class FinetuneCommandPresetSelector : CommandPresetSelector
    {      

        /// <summary>
        /// Initializes a new instance of the <see cref="FinetuneCommandPresetSelector"/> class.
        /// </summary>
        public FinetuneCommandPresetSelector()  
        {
            // The extra menu entries are rebuilt through this delegate rather than fixed once.
            SetExtraItemsCreationDelegate(CreatePresetSpecial);
        }

        /// <summary>
        /// createPreset spécial pour realTune.
        /// </summary>
        /// <param name="io_lstExtraItems">une liste de MenuItem.</param>
        protected void CreatePresetSpecial(ref List<MenuItem> io_lstExtraItems)
        {
            // A null list is replaced and an existing list is emptied, so every call leaves
            // exactly one entry.
            if (io_lstExtraItems == null)
            {
                io_lstExtraItems = new List<MenuItem>();
            }
            if (io_lstExtraItems.Count != 0)
            {
                io_lstExtraItems.Clear();
            }

            MenuItem miCreatePreset = new MenuItem();
            miCreatePreset.Header = Properties.Resources.Preset_CreateFromImage;
            miCreatePreset.Command = PresetCommands.CreateFromSettings;
            // Routing through the main window lets the command reach the handler bound there,
            // whatever element has focus.
            miCreatePreset.CommandTarget = Application.Current.MainWindow; // La commande doit passer par la fenetre principale
            io_lstExtraItems.Add(miCreatePreset);

            miCreatePreset = null;
        }
    }
}
