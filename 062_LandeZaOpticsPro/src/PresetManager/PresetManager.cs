/*
 * Keeps the application-wide tree of correction presets and runs the edit, apply and file
 * workflows around it. The single instance from SharedPresetManager needs Init to be called first:
 * Init builds a PresetContainer from the presets path and publishes it through the
 * PresetsContainer dependency property, and most tree operations then go through
 * m_PresetContainer. Editing follows a start/end protocol: StartModifyPreset remembers one
 * FolderElement in m_ModifiedElement, puts the preset's settings into the customize context and
 * watches them so user changes set IsPresetChanged. EndModifyPreset asks whether to save, then
 * writes or reloads the file and restores the item's own context. CanApplyPreset follows the
 * film-strip selection and its items' sources and is recomputed on the dispatcher, while file
 * dialogs and message boxes drive create, import, export, rename, move and delete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;

using System.ComponentModel;
using System.Xml.Serialization;
using System.IO;

using Solvanex.UI;
using Solvanex.Mvvm.DialogBox;
using PelveNex.UI;
using Solvanex.UI.DialogBox;
using Solvanex.UI.Commands;
using PelveNex.Extensibility;
using PelveNex.Interfaces;
using PelveNex.Helpers;
using PelveNex.DataBinding.Extensions;
using System.Windows.Controls;
using LandeZa.OpticsPro.UI;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Presets;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Activation.Interfaces;
using PelveNex.Logger.Extension;
using PelveNex.PropertySources;
using DopCorrectionEngine.Settings.IO.Presets;
using LandeZa.OpticsPro.Interfaces.Preview;

namespace  LandeZa.OpticsPro.PresetManager
{
    using Services = PelveNex.Extensibility.Services;
    /// <summary>
    /// A WPF ContentElement, so it can hold dependency properties and raise routed events, while
    /// PropertyChanged is raised by hand through RaisePropertyChanged. The constructor is private,
    /// and the one instance comes from SharedPresetManager.
    /// </summary>
    public class PresetManager : ContentElement, INotifyPropertyChanged
    {
        /// <summary>
        /// The five services are fetched from the service locator as field initializers. These run
        /// before the constructor body, so RegisterEvents can subscribe to the services right away.
        /// </summary>
        private readonly IOpticsProEliteFeature opticsProEliteFeature = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IOpticsProEliteFeature>();
        private readonly IPresetService presetService = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IPresetService>();
        private readonly IApplicationPaths applicationPaths = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IApplicationPaths>();
        private readonly IDopSelectionManager selectionManager = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IDopSelectionManager>();
        private readonly IActivationService activationService = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IActivationService>();

        /// <summary>
        /// Default names for new folders and files. Init replaces both with localized resource
        /// strings, and GetNewFolderName and GetNewFileName build numbered variants from whichever
        /// value is current.
        /// </summary>
        private string m_NewPresetFolderName = "PresetFolder";
        private string m_NewPresetFileName = "PresetFile";
        /// <summary>
        /// Backing field of SharedPresetManager. It is created lazily on first access.
        /// </summary>
        private static PresetManager m_Instance = null;
        /// <summary>
        /// The tree used by lookups and edits. It stays null until Init runs, so FindElement,
        /// GetPreset, FindElementProperties, LongestName and ImportPreset with a null parent all
        /// need Init first.
        /// </summary>
        private PresetContainer m_PresetContainer;
        /// <summary>
        /// The single element currently in edit mode. StartModifyPreset sets it and
        /// EndModifyPreset(bool) clears it. SavePreset reads it, so it must still be set while a
        /// save or revert runs.
        /// </summary>
        private FolderElement m_ModifiedElement;
        /// <summary>
        /// When true, EndModifyPreset() skips the save prompt and behaves as if the user answered
        /// Yes.
        /// </summary>
        private bool m_bAlwaysYes;

        /// <summary>
        /// Snapshot of the film-strip selection whose items and sources this instance is subscribed
        /// to. The selection and source handlers guard it with lock(this).
        /// </summary>
        private List<IDopItem> selectedItems = null;

        // called when the user is editing a preset and wants to change the preset.
        public delegate void OnEditChangedHandler(bool newEdit);
        /// <summary>
        /// Raised with the new value whenever EditActivated changes, from its property-changed
        /// callback.
        /// </summary>
        public event OnEditChangedHandler EditChanged;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public delegate void OnPresetChangedHandler(bool fState);
        /// <summary>
        /// Raised only when IsPresetChanged actually flips, and it carries the new value.
        /// </summary>
        public event OnPresetChangedHandler PresetChanged;

        /// <summary>
        /// A live read of the elite activation. OnActivationChanged raises PropertyChanged for it
        /// so that bindings refresh.
        /// </summary>
        public bool IsElite
        {
            get
            {
                return opticsProEliteFeature.IsActivated;
            }
        }

        public bool AlwaysYes
        {
            get
            {
                return m_bAlwaysYes;
            }
            set
            {
                m_bAlwaysYes = value;
            }
        }
        /// <summary>
        /// True while the preset being edited has user modifications. presetChanged sets it through
        /// the dispatcher, and SavePreset or the read-only end of an edit clears it. The setter
        /// compares first, so assigning the same value neither writes the dependency property nor
        /// raises PresetChanged.
        /// </summary>
        public bool IsPresetChanged
        {
            get
            {
                return (bool)GetValue(IsPresetChangedProperty);
            }
            set
            {
                if (IsPresetChanged != value)
                {
                    SetValue(IsPresetChangedProperty, value);

                    if (PresetChanged != null) PresetChanged(value);
                }
            }
        }

        /// <summary>
        /// Tells whether the current selection has at least one item that can be processed.
        /// ComputeCanApplyPreset recomputes it on each selection or source change, and the equality
        /// check avoids redundant dependency property writes.
        /// </summary>
        public bool CanApplyPreset
        {
            get
            {
                return (bool)GetValue(CanApplyPresetProperty);
            }
            set
            {
                if (CanApplyPreset != value)
                {
                    SetValue(CanApplyPresetProperty, value);
                }
            }
        }

        /// <summary>
        /// Resolved once, when the type is initialized. SendApplyPresetEvent resolves the same
        /// named command again at call time instead of reading this field.
        /// </summary>
        public static BaseCommand ApplyPresetCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("ApplyPresetCommand");

        public static readonly DependencyProperty IsPresetChangedProperty = DependencyProperty.Register("IsPresetChanged", typeof(bool), typeof(PresetManager));
        public static readonly DependencyProperty CanApplyPresetProperty = DependencyProperty.Register("CanApplyPreset", typeof(bool), typeof(PresetManager));

        /// <summary>
        /// Exposes the container built by Init for binding. UpdatePresetDataList and
        /// CreatePresetFromSettings go through this property rather than the private field.
        /// </summary>
        public static readonly DependencyProperty PresetsContainerProperty = DependencyProperty.Register("PresetsContainer", typeof(PresetContainer), typeof(PresetManager));

        public PresetContainer PresetsContainer
        {
            get
            {
                return (PresetContainer)GetValue(PresetsContainerProperty);
            }
            set
            {
                SetValue(PresetsContainerProperty, value);
            }
        }

        #region preset routed events
        /*******************************************************/
        /* *************************************************/
        /* add, remove and delete rouded events */
        /* *************************************************/
        //All PresetRoutedEvent
        public event PresetEventHandler ListChangeEventHandler             //add, remove & rename 
        {
            // CLR wrappers that attach handlers to the static routed events declared below on this
            // element. All seven of these events are registered with the Tunnel strategy.
            add { AddHandler(PresetListChangeEvent, value); }
            remove { RemoveHandler(PresetListChangeEvent, value); }
        }

        public event PresetEventHandler SelectAllSettingsEventHandler      //Select all settings actions
        {
            add { AddHandler(SelectAllSettingsEvent, value); }
            remove { RemoveHandler(SelectAllSettingsEvent, value); }
        }

        public event PresetEventHandler DeselectAllSettingsEventHandler    //Deselect all settings actions
        {
            add { AddHandler(DeselectAllSettingsEvent, value); }
            remove { RemoveHandler(DeselectAllSettingsEvent, value); }
        }

        public event PresetEventHandler BeginEditionEventHandler          //Begin a preset edition
        {
            add { AddHandler(BeginPresetEditionEvent, value); }
            remove { RemoveHandler(BeginPresetEditionEvent, value); }
        }

        public event PresetEventHandler EndEditionEventHandler            //End a Preset edition
        {
            add { AddHandler(EndPresetEditionEvent, value); }
            remove { RemoveHandler(EndPresetEditionEvent, value); }
        }

        public event PresetEventHandler SaveEventHandler                  //Save a Preset edition
        {
            add { AddHandler(SavePresetEditionEvent, value); }
            remove { RemoveHandler(SavePresetEditionEvent, value); }
        }

        public event PresetEventHandler ApplyEventHandler                 //Apply a Preset
        {
            add { AddHandler(ApplyPresetEvent, value); }
            remove { RemoveHandler(ApplyPresetEvent, value); }
        }

        /* Preset list change */
        public static readonly RoutedEvent PresetListChangeEvent = EventManager.RegisterRoutedEvent("PresetListChange", RoutingStrategy.Tunnel, typeof(PresetEventHandler), typeof(PresetManager));
        /* Select all settings preset action */
        public static readonly RoutedEvent SelectAllSettingsEvent = EventManager.RegisterRoutedEvent("SelectAllSettings", RoutingStrategy.Tunnel, typeof(PresetEventHandler), typeof(PresetManager));
        /* Deselect all settings preset action */
        public static readonly RoutedEvent DeselectAllSettingsEvent = EventManager.RegisterRoutedEvent("DeselectAllSettings", RoutingStrategy.Tunnel, typeof(PresetEventHandler), typeof(PresetManager));
        /* Begin a preset edition */
        public static readonly RoutedEvent BeginPresetEditionEvent = EventManager.RegisterRoutedEvent("BeginPresetEdition", RoutingStrategy.Tunnel, typeof(PresetEventHandler), typeof(PresetManager));
        /* End a preset edition */
        public static readonly RoutedEvent EndPresetEditionEvent = EventManager.RegisterRoutedEvent("EndPresetEdition", RoutingStrategy.Tunnel, typeof(PresetEventHandler), typeof(PresetManager));
        /* Save a preset edition */
        public static readonly RoutedEvent SavePresetEditionEvent = EventManager.RegisterRoutedEvent("SavePresetEdition", RoutingStrategy.Tunnel, typeof(PresetEventHandler), typeof(PresetManager));
        /* Apply a preset */
        public static readonly RoutedEvent ApplyPresetEvent = EventManager.RegisterRoutedEvent("ApplyPreset", RoutingStrategy.Tunnel, typeof(PresetEventHandler), typeof(PresetManager));

        /// <summary>
        /// Handler signature shared by every preset routed event. The args carry the action and the
        /// FolderElement involved.
        /// </summary>
        public delegate void PresetEventHandler(object sender, PresetRoutedEventArgs e);   // Our PresetEvent handler

        #endregion

        /// <summary>
        /// Called once from the private constructor, so each handler is attached once for the
        /// shared instance.
        /// </summary>
        private void RegisterEvents()
        {
            opticsProEliteFeature.IsActivatedChanged += OnActivationChanged;

            selectionManager.SelectedItemsChanged += FilmStripSelectionChanged;
            activationService.Reloaded += OnActivationServiceReloaded;
        }

        /// <summary>
        /// Refreshes the container's preset data whenever the activation service reloads.
        /// </summary>
        private void OnActivationServiceReloaded()
        {
            UpdatePresetDataList();
        }

        /// <summary>
        /// Swaps the watched selection. Handlers on the previous items are removed before the new
        /// list is taken, so no item stays subscribed after it leaves the selection. ToList builds
        /// a separate list from the event's items. The queued lambda reads the selectedItems field
        /// when it runs, not when it is queued, so it sees the latest selection. CanApplyPreset is
        /// a dependency property and is set on the dispatcher.
        /// </summary>
        private void FilmStripSelectionChanged(Object sender, SelectedItemsChangedEventArgs args)
        {
            lock (this)
            {
                if (selectedItems != null)
                {
                    UnRegisterItemSourceChanged(selectedItems);
                    selectedItems = null;
                }

                selectedItems = args.SelectedDopItems.ToList();
                RegisterItemSourceChanged(selectedItems);

                DispatcherHelper.Instance.DispatchAsync(() =>
                {
                    CanApplyPreset = ComputeCanApplyPreset(selectedItems);
                });
            }
        }

        /// <summary>
        /// Shared by item source swaps and source availability changes. It only queues a
        /// recomputation, and it does nothing while no selection has arrived yet.
        /// </summary>
        void SourceChanged()
        {
            lock (this)
            {
                if (selectedItems != null)
                {
                    DispatcherHelper.Instance.DispatchAsync(() =>
                    {
                        CanApplyPreset = ComputeCanApplyPreset(selectedItems);
                    });
                }
            }
        }

        /// <summary>
        /// An item without a source still gets its SourceChanged handler, so a later source
        /// assignment triggers a recomputation.
        /// </summary>
        private void RegisterItemSourceChanged(IEnumerable<IDopItem> items)
        {
            foreach (IDopItem item in items)
            {
                if (item.Source != null)
                    item.Source.AvailabilityChanged += OnSourceAvailabilityChanged;
                item.SourceChanged += UpdateSourceChanged;
            }
        }

        /// <summary>
        /// The mirror of RegisterItemSourceChanged. It must run on the same list that was
        /// registered, which is why FilmStripSelectionChanged keeps the old snapshot until this
        /// call.
        /// </summary>
        private void UnRegisterItemSourceChanged(IEnumerable<IDopItem> items)
        {
            foreach (IDopItem item in items)
            {
                if (item.Source != null)
                    item.Source.AvailabilityChanged -= OnSourceAvailabilityChanged;
                item.SourceChanged -= UpdateSourceChanged;
            }
        }

        /// <summary>
        /// The previous and new sources are ignored, and any swap simply recomputes CanApplyPreset.
        /// </summary>
        private void UpdateSourceChanged(object sender, IDopSource previousSource, IDopSource newSource)
        {
            SourceChanged();
        }

        /// <summary>
        /// True when at least one item is not CannotProcess, and false for an empty selection.
        /// Example: with the statuses CannotProcess, CannotProcess and any other status, the third
        /// item makes the result true.
        /// </summary>
        private bool ComputeCanApplyPreset(IEnumerable<IDopItem> items)
        {
            return items.Any(item => item.ProcessingStatus != BatchStatus.CannotProcess);
        }

        /// <summary>
        /// retourne vrai si le preset existe bien a l'emplacement désiré
        /// recupere le dataSource d'un élément a partir de son emplacement 
        /// </summary>
        /// <param name="i_strPath"></param>
        /// <param name="o_srcPreset"></param>
        /// <returns></returns>
        public bool FindElementProperties(string i_strPath, out PropertySource o_srcPreset)
        {
            // When the path is not in the tree, the preset named by the Preset_Default resource,
            // found through Root.ContainsNamedPreset, is used instead. An unknown path therefore
            // still yields the default preset's properties. The result is a clone of the property
            // source, not the stored object.
            FolderElement foundElement = m_PresetContainer.FindElement(i_strPath) ?? m_PresetContainer.Root.ContainsNamedPreset(LandeZa.OpticsPro.Properties.Resources.Preset_Default);

            if (foundElement != null)
            {
                PresetDataObject foundData = foundElement.GetPresetDataObject;

                if (foundData != null)
                {
                    o_srcPreset = (PropertySource)foundData.Property_Source.Clone(false);
                    return true;
                }
            }

            //meme en cas d'erreur on retourne une source valide mais vide
            o_srcPreset = new PropertySource();
            // False means neither the path nor the default preset had data. A true result may come
            // from the default preset, so it does not prove that the requested path exists.
            return false;
        }

        public IPreset GetPreset(string strPath)
        {
            // Same lookup and default-preset fallback as FindElementProperties. Here the stored
            // IPreset itself is returned, and failure gives null instead of an empty source.
            FolderElement foundElement = m_PresetContainer.FindElement(strPath) ?? m_PresetContainer.Root.ContainsNamedPreset(LandeZa.OpticsPro.Properties.Resources.Preset_Default);

            if (foundElement != null)
            {
                PresetDataObject foundData = foundElement.GetPresetDataObject;

                if (foundData != null)
                {
                    return foundData.Preset;
                }
            }

            return null;
        }

        /// <summary>
        /// retourne le FolderElement a partir de sa path
        /// null si aucun élément trouvé
        /// </summary>
        /// <param name="i_strPath"></param>
        /// <returns></returns>
        public FolderElement FindElement(string i_strPath)
        {
            // There is no default fallback here, so an unknown path gives null.
            return m_PresetContainer.FindElement(i_strPath);
        }

        /// <summary>
        /// Lookup by numeric identifier in the same container.
        /// </summary>
        public FolderElement FindElement(int i_uuid)
        {
            return m_PresetContainer.FindElement(i_uuid);
        }

        /// <summary>
        /// The longest display name of the preset files, which sizes the preset selectors; null
        /// when there is no preset.
        /// </summary>
        public string LongestName
        {
            // Walks the whole tree depth-first with an explicit stack instead of recursion.
            // Folders only contribute their children, and only files are measured. On equal
            // lengths the first name popped wins. Example: files "Warm" and "Portrait" give
            // "Portrait", since 8 > 4.
            get
            {
                string longest = null;
                var pending = new Stack<FolderElement>();
                pending.Push(m_PresetContainer.Root);
                while (pending.Count > 0)
                {
                    FolderElement element = pending.Pop();
                    if (element == null)
                    {
                        continue;
                    }

                    if (element.IsFile)
                    {
                        string name = element.DisplayName;
                        if (name != null && (longest == null || name.Length > longest.Length))
                        {
                            longest = name;
                        }
                    }
                    else if (element.SubFolders != null)
                    {
                        element.SubFolders.ForEach(pending.Push);
                    }
                }

                return longest;
            }
        }

        public static PresetManager SharedPresetManager
        {
            get
            {
                // Created on first access and returned on every later access. The constructor
                // subscribes to the services, so the first access also wires those events, but
                // Init remains a separate call.
                return m_Instance ?? (m_Instance = new PresetManager());
            }
        }

        private PresetManager()
        {
            RegisterEvents();
        }

        /// <summary>
        /// Must run before any tree operation. The localized names are set before the container is
        /// built, and the container is published through PresetsContainer before
        /// UpdatePresetDataList, which reads that property.
        /// </summary>
        public void Init()
        {
            m_NewPresetFolderName = LandeZa.OpticsPro.Properties.Resources.Preset_NewFolderName;
            m_NewPresetFileName = LandeZa.OpticsPro.Properties.Resources.Preset_NewFileName;
            m_PresetContainer = new PresetContainer(applicationPaths.PresetsPath);
            PresetsContainer = m_PresetContainer;

            UpdatePresetDataList();

            return;
        }

        public Nullable<bool> EditActivated
        {
            get { return (Nullable<bool>)GetValue(EditActivatedProperty); }
            set { SetValue(EditActivatedProperty, value); }
        }

        /// <summary>
        /// Typed as bool? with a default of false. Every change, from code or from a binding, goes
        /// through _OnEditActivatedChanged.
        /// </summary>
        public static readonly DependencyProperty EditActivatedProperty = DependencyProperty.Register("EditActivated", typeof(Nullable<bool>), typeof(PresetManager),
             new PropertyMetadata(false, _OnEditActivatedChanged));

        private static void _OnEditActivatedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Static property-changed callback. The property is registered on this class, so the
            // cast recovers the instance, and EditChanged is raised on it.
            PresetManager mng = (PresetManager)d;
            _NotifyNewEditState(mng);
        }

        private static void _NotifyNewEditState(PresetManager mng)
        {
            // Handlers receive EditActivated.Value, which requires the property to hold true or
            // false at that point.
            if (mng.EditChanged != null)
            {
                mng.EditChanged(mng.EditActivated.Value);
            }
        }

        /// <summary>
        /// - renvoi FALSE si un autre element est déjà en edition
        /// - signale le demarrage d'une modification 
        /// - renvoi TRUE si aFolderElement = null pour signifier que le preset renvoye par DevelopDataProvider est proprietaire des données
        /// - sinon le commit sera effectué par savePresetChanged()
        /// </summary>
        /// <param name="aFolderElement"></param>
        /// <returns></returns>
        public bool StartModifyPreset(FolderElement aFolderElement)
        {
            // si un élément est déja en cours d'édition (autre que celui ci)
            // alors on termine l'edition pour commiter les donnees s'il y a lieu
            if (m_ModifiedElement != null && !ReferenceEquals(m_ModifiedElement, aFolderElement))
            {
                // Ending the previous edit can show the save prompt. If the user cancels it, the
                // old edit stays active and the new one is refused. Passing the element that is
                // already being edited skips this step.
                if (!EndModifyPreset())
                    return false;
            }

            // FolderElement null, l'utilisateur peut modifier la source de son preset actuel a sa guise
            if (aFolderElement == null)
                return true;

            // Only logged. A non-null m_ModifiedElement here means the same element is started
            // again, and it is simply reassigned below.
            if (m_ModifiedElement != null)
            {
                OpticsProLogExtension.Presets(Log.Helper).Debug("PresetManager:StartModifyPreset m_ModifiedElement != null");
            }

            //memorisation du FolderElement pour commit ulterieur
            m_ModifiedElement = aFolderElement;

            // Read-only presets enter edit mode with IsModified false, which later sends
            // EndModifyPreset(bool) to its read-only branch. Writable presets get IsModified true.
            bool blockState = true;
            if (m_ModifiedElement.PresetDataObject != null && m_ModifiedElement.PresetDataObject.IsPresetReadOnly)
            {
                blockState = false;
            }

            //on signale qu'un element entre en mode modif
            m_ModifiedElement.IsModified = blockState;
            // Routes the preset into the customize context and starts listening for user changes.
            // The method returns true even for a read-only preset.
            SendBeginPresetEditionEvent(m_ModifiedElement);

            return true;
        }

        /// <summary>
        /// termine le sch=uffer du preset lors de la "desactivation" du preset
        /// </summary>
        /// <returns>true si on peut valider l"annulation, false si l'utilisateur annule </returns>
        public bool EndModifyPreset() //type de signal
        {
            // With no pending change, the edit ends as a cancel, so nothing is written.
            bool cancelModifify = !IsPresetChanged;

            if (IsPresetChanged)
            {
                LandeZaMessageBoxResult res = LandeZaMessageBoxResult.Yes;
                // AlwaysYes keeps res at Yes and skips the dialog entirely.
                if (!m_bAlwaysYes)
                {
                    res = LandeZaMessageBox.Show(LandeZa.OpticsPro.Properties.Resources.Preset_SaveAlertText, LandeZa.OpticsPro.Properties.Resources.Preset_SaveAlertTitle, LandeZaMessageBoxButton.YesNoCancel, LandeZaMessageBoxImage.Question, LandeZaMessageBoxResult.Yes, LandeZaMessageBoxResult.Cancel, false);
                }

                // Yes commits and No reverts. Any other result, such as Cancel from the
                // three-button dialog, returns false before anything is ended, leaving
                // m_ModifiedElement and IsPresetChanged as they were.
                switch (res)
                {
                    case LandeZaMessageBoxResult.Yes:
                        {
                            cancelModifify = false;
                            break;
                        }
                    case LandeZaMessageBoxResult.No:
                        {
                            cancelModifify = true;
                            break;
                        }
                    default:
                        return false;
                }
            }

            // Reached only after Yes, after No, or when nothing changed, so a true return tells
            // the caller the edit is closed.
            EndModifyPreset(cancelModifify);

            return true;
        }

        /// <summary>
        /// 1) SI le preset etait modifie signal de fin d'edition de preset = commit sur preset file
        /// 2) procedure commune
        /// </summary>
        /// <param name="cancelModifify">vrai si on refuse de sauver les modifications sur le preset</param>
        public void EndModifyPreset(bool cancelModifify)
        {
            // si le dernier element modifie n'etait pas un preset
            if (m_ModifiedElement == null)
            {
                // Only logged. The method still clears m_ModifiedElement at its end.
                OpticsProLogExtension.Presets(Log.Helper).Error("Erreur : PresetManager:EndModifyPreset() :  l'element selectionné est nul");
            }
            else
            {
                // For a writable preset in edit mode, the flag is cleared before the end event, so
                // the element no longer reads as modified while the save or revert runs.
                if (m_ModifiedElement.IsModified)
                {
                    m_ModifiedElement.IsModified = false;
                    SendEndPresetEditionEvent(m_ModifiedElement, cancelModifify);
                }
                else if (m_ModifiedElement.PresetDataObject != null && m_ModifiedElement.PresetDataObject.IsPresetReadOnly)
                {
                    // Read-only presets were started with IsModified false, so this branch catches
                    // them. The end event runs with cancel set to true, which means SavePreset
                    // never writes such a preset.
                    SendEndPresetEditionEvent(m_ModifiedElement, true); // only need to cancel modifications on readonly preset
                    IsPresetChanged = false;
                }
                else
                {
                    // A writable element that is not in edit mode only produces an error entry,
                    // and no event is sent.
                    OpticsProLogExtension.Presets(Log.Helper).Error("Erreur : PresetManager:EndModifyPreset() :  l'element selectionné n'est pas en modification");
                }
            }

            // dans tous les cas on oublie le lock, sans toucher au preset                  
            m_ModifiedElement = null;
        }

        /// <summary>
        /// Always returns true. Whether the preset had data is only logged by SendApplyPresetEvent.
        /// </summary>
        public bool ApplyPreset(FolderElement aFolderElementToApply)
        {
            SendApplyPresetEvent(aFolderElementToApply);
            return true;
        }

        // crée un preset a partir du folderElement et de son parent
        // le preset généré est en lecture seule
        public FolderElement CreatePresetFile(FolderElement i_eltParent, PresetDataObject i_data, string i_strNewName)
        {
            // Working copy of the parent. It is replaced below by the file's folder when a file
            // was selected.
            FolderElement eltParent = i_eltParent;
            FolderElement newFolderElement = null;
            try
            {
                //l'element est en mode "file" donc pas de sous dossier, on prend le dossuer parent
                if (eltParent != null && eltParent.IsFile)
                {
                    // A file cannot hold children, so the new preset goes beside it in its folder.
                    eltParent = eltParent.ParentFolderElement;
                }

                // A null parent, meaning none was given or a file had no parent, is refused and
                // logged.
                if (eltParent == null)
                {
                    OpticsProLogExtension.Presets(Log.Helper).Error("CreatePresetFile : Tentative de creation d'un preset a la racine");
                    return null;
                }

                // A null name picks the next free default file name. A given name is used as it
                // is, without adding an extension.
                string strNewName = (i_strNewName == null) ? GetNewFileName(eltParent) : i_strNewName;

                // check if name already exists
                FolderElement exist = eltParent.ContainsNamedPreset(strNewName);
                // An existing preset of that name in the same folder is returned instead of a new
                // one, so repeating the call does not create duplicates. A match found in another
                // folder does not stop creation.
                if (exist != null && ReferenceEquals(exist.ParentFolderElement, eltParent))
                    return exist;

                FolderElement createdElement = new FolderElement(eltParent, strNewName, true, false, i_data, true);
                // If the parent rejects the element, null is returned. Otherwise the folder is
                // re-sorted so the new entry takes its sorted place.
                if (eltParent.AddElement(createdElement))
                {
                    newFolderElement = createdElement;
                    eltParent.SortSubFolders(true);
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and turned into null, the same result as a refused
                // creation.
                UILogExtension.UI(Log.Helper).Error("CreatePresetFile : Exception {0}", e.ToString());
                return null;
            }

            return newFolderElement;
        }

        //Fin d'edition du renommage (ou annulation)
        public bool EndRenameFolderElement(FolderElement i_eltToRename, string i_strNewName, out string o_strPreviousName)
        {
            // Trimmed first, so a name made only of spaces counts as empty and is rejected below.
            string newName = i_strNewName.Trim();
            o_strPreviousName = null;

            try
            {
                // security check
                if (i_eltToRename == null || i_eltToRename.ParentFolderElement == null)
                {
                    // An element without a parent fails here, with o_strPreviousName still null.
                    UILogExtension.UI(Log.Helper).Error("EndRenameFolderElement : FolderElement est invalide");
                    return false;
                }

                // Captured before the checks, so on any later failure the caller still has the old
                // name to restore.
                o_strPreviousName = i_eltToRename.DisplayName;

                // empty (ie cancelled) or same as previous
                if (string.IsNullOrEmpty(newName) || (string.Compare(o_strPreviousName, newName, true) == 0))
                {
                    // The comparison ignores case, so renaming "Portrait" to "portrait" counts as
                    // unchanged and returns false.
                    UILogExtension.UI(Log.Helper).Error("EndRenameFolderElement : nouveau nom vide ou identique au nom precedent");
                    return false;
                }

                //on ajoute l'extension avec un rename
                if (i_eltToRename.IsFile)
                {
                    // Files keep the .preset extension: renaming a file to "Warm" asks the element
                    // to become "Warm.preset", while folders take the bare name.
                    string newExtensionName = string.Format("{0}.{1}", newName, "preset");
                    if (!i_eltToRename.Rename(newExtensionName))
                    {
                        UILogExtension.UI(Log.Helper).Error("EndRenameFolderElement : error renaming the file element");
                        return false;
                    }
                }
                else
                {
                    if (!i_eltToRename.Rename(newName))
                    {
                        UILogExtension.UI(Log.Helper).Error("EndRenameFolderElement : error renaming the folder element");
                        return false;
                    }
                }

                // Re-sorted only after a successful rename, so the entry moves to its new sorted
                // place.
                i_eltToRename.ParentFolderElement.SortSubFolders(true);
            }
            catch (Exception e)
            {
                UILogExtension.UI(Log.Helper).Error("EndRenameFolderElement : Exception {0}", e.ToString());
                return false;
            }

            return true;
        }

        // duplique le preset en dossier "absolu" qui est celui de base
        // le folderElement renvoyé n'est pas écrit sur disque
        public FolderElement DuplicatePresetFile(FolderElement i_eltToDuplicate)
        {
            // Folders and null cannot be duplicated.
            if (i_eltToDuplicate == null || !i_eltToDuplicate.IsFile)
            {
                return null;
            }

            // generate a unique name
            string name = GetUniquePresetName(i_eltToDuplicate.ParentFolderElement, i_eltToDuplicate.DisplayName);
            // The new name is built from the display name and placed in the original file's
            // directory. This full path is then used both as the data name and as the element
            // name.
            string path = Path.Combine(Path.GetDirectoryName(i_eltToDuplicate.FullPath), name);

            // create duplicate PDO; update name in ext data too
            PresetDataObject data = new PresetDataObject(i_eltToDuplicate.GetPresetDataObject, true, false);
            // The cloned data object is renamed to the new path, and DumpLocalisation is then
            // called on it, as ExportPreset also does for its clone.
            data.Rename(path);
            data.DumpLocalisation();

            // Goes through CreatePresetFile, so an element that already has this name in the
            // folder is returned instead of a new one. The result, new or existing, is then
            // written with WriteInFile.
            FolderElement newFolder = CreatePresetFile(i_eltToDuplicate.ParentFolderElement, data, path);
            if (newFolder != null)
                newFolder.WriteInFile();

            return newFolder;
        }

        //Supprime le preset ou le répertoire specifié
        public bool RemoveFolderElement(FolderElement aFolderElementToRemove)
        {
            try
            {
                // Read-only presets are refused. Elements with no data object, such as folders,
                // count as removable.
                if (aFolderElementToRemove.PresetDataObject == null || !aFolderElementToRemove.PresetDataObject.IsPresetReadOnly)
                {
                    if (aFolderElementToRemove.IsFile)
                    {
                        String letMeKnowText = LandeZa.OpticsPro.Properties.Resources.Preset_RemoveFileAlertText;

                        // Declining returns false with no change. After confirmation, Delete is
                        // announced while the element is still in the tree, and if RemoveFile
                        // fails the element stays in its parent.
                        if (LandeZaMessageBox.Show(letMeKnowText, LandeZa.OpticsPro.Properties.Resources.Preset_RemoveAlertTitle, LandeZaMessageBoxButton.YesNo, LandeZaMessageBoxImage.Question, LandeZaMessageBoxResult.Yes, LandeZaMessageBoxResult.Cancel, false) == LandeZaMessageBoxResult.Yes)
                        {
                            // send event to delete some Ui elements
                            SendPresetListChangeEvent(PresetRoutedEventArgs.PresetAction.Delete, aFolderElementToRemove, null);

                            // remove file
                            if (aFolderElementToRemove.RemoveFile())
                                aFolderElementToRemove.ParentFolderElement.RemoveElement(aFolderElementToRemove);
                        }
                        else
                            return false;
                    }
                    else
                    {
                        String letMeKnowText = LandeZa.OpticsPro.Properties.Resources.Preset_RemoveFolderAlertText;

                        // For a folder, the disk removal goes through the preset service and must
                        // succeed before the tree entry is removed. If either step fails, a
                        // warning message is shown, and the method still returns true.
                        if (LandeZaMessageBox.Show(letMeKnowText, LandeZa.OpticsPro.Properties.Resources.Preset_RemoveFolderAlertTitle, LandeZaMessageBoxButton.YesNo, LandeZaMessageBoxImage.Question, LandeZaMessageBoxResult.Yes, LandeZaMessageBoxResult.Cancel, false) == LandeZaMessageBoxResult.Yes)
                        {
                            // send event to delete some Ui elements
                            SendPresetListChangeEvent(PresetRoutedEventArgs.PresetAction.Delete, aFolderElementToRemove, null);

                            // remove folder
                            if (!presetService.RemoveFolder(aFolderElementToRemove.FullPath)   // remove file
                                || !aFolderElementToRemove.ParentFolderElement.RemoveElement(aFolderElementToRemove))
                            {
                                String letMeKnowRemoveROElement = LandeZa.OpticsPro.Properties.Resources.Preset_RemoveROElementText;
                                LandeZaMessageBox.Show(letMeKnowRemoveROElement, LandeZa.OpticsPro.Properties.Resources.Preset_RemoveAlertTitle, LandeZaMessageBoxButton.Ok, LandeZaMessageBoxImage.Warning, LandeZaMessageBoxResult.Ok, LandeZaMessageBoxResult.Cancel, false);
                            }
                        }
                        else
                        {
                            //suppression d'un repertoire avec un preset en mode "edition de preset", on termine l'édition en mode cancel
                            EndModifyPreset(true);
                            // Declining a folder removal ends any current edit as a cancel.
                            // Declining a file removal does not.
                            return false;
                        }
                    }

                    // The parent is re-sorted after either kind of removal.
                    if (aFolderElementToRemove != null && aFolderElementToRemove.ParentFolderElement != null)
                        aFolderElementToRemove.ParentFolderElement.SortSubFolders(true);
                }
                else
                {
                    // A read-only element is logged and refused without a prompt.
                    OpticsProLogExtension.Presets(Log.Helper).Error("RemovePresetFile erreur : on essaye de supprimer un element readOnly ");
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including one from a null element, are logged and return false.
                OpticsProLogExtension.Presets(Log.Helper).Error(ex, "RemovePresetFile exception {0}", ex.ToString());

                return false;
            }

            return true;
        }

        //empèrement d'un nouveau sous répertoire avec le nom "nouveau répertoire" 
        //Si l'element selectionné est un fichier on crée le nouveau répertoire au niveau 
        //du fichier
        public FolderElement CreatePresetDirectory(FolderElement aSelectedFolderElement)
        {
            // Same parent rule as CreatePresetFile: a selected file means its folder.
            FolderElement pSelectedFolderElement = aSelectedFolderElement;
            FolderElement newFolderElement = null;

            try
            {
                //controle sur l'element parent
                if (pSelectedFolderElement != null && pSelectedFolderElement.IsFile)
                {
                    pSelectedFolderElement = aSelectedFolderElement.ParentFolderElement;
                }

                //si null on ne peut pas créer de show répertoires
                if (pSelectedFolderElement != null)
                {
                    //Generation d'un nom de répertoire unique
                    string strNewName = GetNewFolderName(pSelectedFolderElement);

                    // The name is unique among the parent's children. With the default base this
                    // gives "PresetFolder", then "PresetFolder 1", then "PresetFolder 2". The
                    // element is created in memory and handed to AddElement, and sorting only
                    // follows a successful add.
                    newFolderElement = new FolderElement(pSelectedFolderElement, strNewName, false, false, null, false);
                    if (pSelectedFolderElement.AddElement(newFolderElement))
                    {

                        //reote le trie des sous-repertoires
                        pSelectedFolderElement.SortSubFolders(true);
                    }
                }
                else
                {
                    // No parent means no folder is created, and null is returned.
                    OpticsProLogExtension.Presets(Log.Helper).Error("Erreur PresetManager.CreatePresetDirectory : l'element parent est null ");
                }
            }
            catch (Exception ex)
            {
                OpticsProLogExtension.Presets(Log.Helper).Error(ex, "CreatePresetDirectory : Exception {0}", ex.ToString());
            }

            return newFolderElement;
        }

        private bool ValidateFolderName(ref string io_strFilename)
        {
            // Returns true only when the chosen file lies under the presets root, using a
            // case-insensitive prefix match. Otherwise the user is told, the path is replaced by
            // the bare file name under the root, and false makes CreatePresetFromSettings reopen
            // the dialog there. Example: Warm.preset picked outside the root becomes <root>\Warm.
            // An empty presets path also gives false without changing the path.
            if (string.IsNullOrEmpty(applicationPaths.PresetsPath))
                return false;

            string parentFolder = Path.GetDirectoryName(io_strFilename);
            if (!parentFolder.StartsWith(applicationPaths.PresetsPath, StringComparison.CurrentCultureIgnoreCase))
            {
                var letMeKnowReadOnly = LandeZa.OpticsPro.Properties.Resources.Preset_FromImageOutbound;
                LandeZaMessageBox.Show(letMeKnowReadOnly, LandeZa.OpticsPro.Properties.Resources.Preset_DreateFromImageDialogTitle, LandeZaMessageBoxButton.Ok, LandeZaMessageBoxImage.Information, LandeZaMessageBoxResult.None, LandeZaMessageBoxResult.Cancel, false);

                string filename = Path.GetFileNameWithoutExtension(io_strFilename);
                io_strFilename = Path.Combine(applicationPaths.PresetsPath, filename);
                return false;
            }

            return true;
        }

        public bool CreatePresetFromSettings(ICorrectionSettings settings)
        {
            // Asks for a target file, then saves the given settings as a preset there and
            // refreshes the tree. Returns false for null settings, a cancelled dialog or a missing
            // presets folder. Returns true once a path was accepted, even if the service fails to
            // save.
            if (settings == null)
                return false;

            // default to preset folder
            string lastFile = null;

            // Repeats until the chosen file is under the presets root. The first pass starts in
            // the last remembered directory if it is inside the root, and in the root otherwise.
            // Later passes start from the path that ValidateFolderName rewrote.
            do
            {
                System.Windows.Forms.SaveFileDialog dlgSave = new System.Windows.Forms.SaveFileDialog();
                dlgSave.Filter = LandeZa.OpticsPro.Properties.Resources.ExportPreset_Filter;
                string newfilename = LandeZa.OpticsPro.Properties.Resources.Preset_NewFileName;
                string lastDirCreatePresetFromSettings = LandeZa.OpticsPro.Properties.Settings.Default.LastDir_CreatePresetFromSettings;
                if (!lastDirCreatePresetFromSettings.StartsWith(applicationPaths.PresetsPath, StringComparison.InvariantCultureIgnoreCase))
                    lastDirCreatePresetFromSettings = applicationPaths.PresetsPath;
                if (string.IsNullOrEmpty(lastDirCreatePresetFromSettings))
                    lastDirCreatePresetFromSettings = applicationPaths.PresetsPath;

                // On a retry, the rewritten path supplies both the directory and the suggested
                // name without extension.
                if (!string.IsNullOrEmpty(lastFile))
                {
                    newfilename = Path.GetFileNameWithoutExtension(lastFile);
                    lastDirCreatePresetFromSettings = Path.GetDirectoryName(lastFile);
                }
                // A remembered directory that no longer exists falls back to the root, and if even
                // the root is missing the operation stops.
                if (!Directory.Exists(lastDirCreatePresetFromSettings))
                {
                    lastDirCreatePresetFromSettings = applicationPaths.PresetsPath;
                    if (!Directory.Exists(lastDirCreatePresetFromSettings))
                        return false;
                }
                // OverwritePrompt has the dialog confirm replacing an existing file. DefaultExt
                // together with AddExtension appends .preset when the user types a bare name.
                dlgSave.OverwritePrompt = true;
                dlgSave.CheckPathExists = true;
                dlgSave.InitialDirectory = lastDirCreatePresetFromSettings;
                dlgSave.RestoreDirectory = true;
                dlgSave.DefaultExt = "preset";
                dlgSave.FileName = newfilename;
                dlgSave.Title = LandeZa.OpticsPro.Properties.Resources.Preset_DreateFromImageDialogTitle;
                dlgSave.AddExtension = true;
                var result = dlgSave.ShowDialog();
                if (result != System.Windows.Forms.DialogResult.OK)
                    return false;

                lastFile = dlgSave.FileName;
            } while (!ValidateFolderName(ref lastFile));

            string parentFolder = Path.GetDirectoryName(lastFile);

            // store the current folder for next time
            LandeZa.OpticsPro.Properties.Settings.Default.LastDir_CreatePresetFromSettings = parentFolder;
            // Only the validated folder is remembered, so the next call starts where this one
            // saved.
            LandeZa.OpticsPro.Properties.Settings.Default.Save();

            // rebuild the tree if required
            FolderElement folder = FindElement(parentFolder);
            // A folder created from inside the dialog is not yet in the tree, so its branch is
            // built under the root before saving.
            if (folder == null)
                PresetContainer.BuildPresetsFromPathRecurse(parentFolder, m_PresetContainer.Root);

            // The tree data is refreshed only when the service reports success.
            if (presetService.SavePreset(settings, lastFile))
                PresetsContainer.UpdatePresetData();

            return true;

        }

        //export le preset sélectionné vers un emplacement défini par l'utilisateur
        public bool ExportPreset(FolderElement aFolderElementToExport)
        {
            // Returns false for a null element, a folder, a failed write or an exception, and each
            // of these cases is logged as a warning.
            bool bRetValue = false;

            try
            {
                if (aFolderElementToExport != null && aFolderElementToExport.IsFile)
                {
                    // The export works on a clone with DumpLocalisation applied, wrapped in a
                    // temporary FolderElement under the same parent and storage name. The result
                    // of WriteToXML becomes the return value.
                    PresetDataObject clonedData = new PresetDataObject(aFolderElementToExport.GetPresetDataObject, true, false);
                    clonedData.DumpLocalisation();

                    FolderElement eltExport = new FolderElement(aFolderElementToExport.ParentFolderElement, aFolderElementToExport.StorageName, clonedData);
                    bRetValue = eltExport.WriteToXML();
                    eltExport = null;
                }
                else
                {
                    OpticsProLogExtension.Presets(Log.Helper).Warn("PresetManager.ExportPreset() : L'element selectionné est null ou n'est pas un preset");
                }
            }
            catch (Exception e)
            {
                OpticsProLogExtension.Presets(Log.Helper).Warn("PresetManager.ExportPreset() : Exception " + e.Message);
            }

            return bRetValue;
        }

        //import un preset dans l'emplacement selectionné
        public FolderElement ImportPreset(FolderElement aFolderElementParent)
        {
            // Returns the element built for the last imported path. It returns null when the
            // dialog is cancelled, nothing was imported or an exception occurred.
            FolderElement eltRet = null;
            try
            {
                // The target folder is the root when nothing is selected, the parent folder of a
                // selected file, or the selected folder itself.
                var eltParent = aFolderElementParent == null ? m_PresetContainer.Root
                    : aFolderElementParent.IsFile ? aFolderElementParent.ParentFolderElement
                    : aFolderElementParent;

                // A local service resolved with GetService hides the presetService field for the
                // rest of the method.
                var presetService = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetService<IPresetService>();
                System.Windows.Forms.OpenFileDialog dlgOpen = new System.Windows.Forms.OpenFileDialog();

                var supportExts = presetService.GetSupportedExtensions();
                var exts = OpticsPro.Properties.Resources.Preset_FileTypeDescription + " (*";
                // The filter is built from the service's supported extensions. For two extensions
                // E1 and E2 it reads "Description (*E1,*E2)|*E1;*E2", and a single extension gives
                // "Description (*E1)|*E1". No extensions throws, which the catch below turns into
                // a warning and a null result.
                if (supportExts.Count > 1)
                {
                    exts += string.Join(",*", supportExts) + ")|*" + string.Join(";*", supportExts);
                }
                else if (1 == supportExts.Count)
                {
                    string theExt = supportExts.First();
                    exts += theExt + ")|*" + theExt;
                }
                else
                    throw new ApplicationException("Could not find supported preset extensions");

                dlgOpen.Filter = exts;

                // The start folder is the last import/export directory, or else the presets root.
                // A directory that no longer exists becomes empty, which leaves the choice to the
                // dialog.
                string lastDirPresetImport = LandeZa.OpticsPro.Properties.Settings.Default.LastDir_PresetImportExport;
                if (string.IsNullOrEmpty(lastDirPresetImport))
                    lastDirPresetImport = applicationPaths.PresetsPath;
                if (!Directory.Exists(lastDirPresetImport))
                    lastDirPresetImport = string.Empty;
                dlgOpen.InitialDirectory = lastDirPresetImport;
                dlgOpen.RestoreDirectory = true;
                dlgOpen.Multiselect = true;
                dlgOpen.Title = OpticsPro.Properties.Resources.ImportPresetTitle;
                dlgOpen.AddExtension = true;
                System.Windows.Forms.DialogResult result = dlgOpen.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    // With Multiselect, FileName is the first selected file, and its directory is
                    // remembered for next time.
                    LandeZa.OpticsPro.Properties.Settings.Default.LastDir_PresetImportExport = System.IO.Path.GetDirectoryName(dlgOpen.FileName);
                    LandeZa.OpticsPro.Properties.Settings.Default.Save();
                    var importDir = eltParent.FullPath;
                    // The service imports the files into the target folder on disk. Each returned
                    // path is then built into the tree under eltParent, and only the last built
                    // element is kept as the result.
                    var pathes = presetService.ImportPresets(dlgOpen.FileNames, importDir);

                    foreach (var importedPath in pathes)
                    {
                        eltRet = PresetContainer.BuildPresetsFromPathRecurse(importedPath, eltParent);
                    }

                    // Sorting happens once after all imports, and only if the last build produced
                    // an element.
                    if (eltRet != null)
                        eltParent.SortSubFolders(true);
                }
            }
            catch (Exception e)
            {
                OpticsProLogExtension.Presets(Log.Helper).Warn("PresetManager.ImportPreset() : Exception " + e.Message);
            }
            return eltRet;
        }

        public FolderElement MoveFolderElement(FolderElement i_eltMoving, FolderElement i_eltNewParent)
        {
            // Returns the moved element, or null when the move is not allowed or when Move fails.
            if (CanMoveFolderElement(i_eltMoving, i_eltNewParent))
            {
                // The old parent is captured before Move changes ParentFolderElement, so both
                // folders can be re-sorted afterwards.
                FolderElement parent = i_eltMoving.ParentFolderElement;

                if (i_eltMoving.Move(i_eltNewParent))
                {

                    parent.SortSubFolders(true);

                    i_eltNewParent.SortSubFolders(true);

                    return i_eltMoving;
                }
            }

            return null;
        }

        // new ui-preset event => PresetListChange
        private void SendPresetListChangeEvent(PresetRoutedEventArgs.PresetAction action, FolderElement presetFolder, string newName)
        {
            // Builds the args for the list-change event, and NewName is set only for a Rename
            // action. Exceptions thrown by handlers are logged here and not passed to the caller.
            OpticsProLogExtension.Presets(Log.Helper).Debug("PresetManager : SendPresetListChangeEvent");

            PresetRoutedEventArgs e = new PresetRoutedEventArgs(PresetManager.PresetListChangeEvent, action, presetFolder);

            if (action.Equals(PresetRoutedEventArgs.PresetAction.Rename))
            {
                e.NewName = newName;
            }
            // ----------------------------------
            try
            {
                RaiseEvent(e);
            }
            catch (Exception ex)
            {
                OpticsProLogExtension.Presets(Log.Helper).Error(ex, "SendPresetListChangeEvent exception : " + ex.ToString());
            }
        }

        // signale le debut d'edition d'un preset
        private void SendBeginPresetEditionEvent(FolderElement i_file)
        {
            // Hands the preset to the customize context. The context is emptied, then filled with
            // a CompositeContextSource that pairs the preset with the item of the current context,
            // or with no item if there is no context.
            if (i_file == null)
                return;

            ICustomizeContextService m_service = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<ICustomizeContextService>();

            //On simule un changement de pipeline Correction
            IPreset settings = i_file.PresetDataObject.Preset;
            // The listener is attached to the stored preset's settings, and presetChanged turns
            // user modifications into IsPresetChanged. SendEndPresetEditionEvent detaches it.
            settings.CorrectionSettings.SettingsChanged += presetChanged;

            IDopItem item = null;
            if (m_service.Context != null)
            {
                // The item is read from the context before SetEmptyContext clears it.
                item = m_service.Context.Source.AssociatedItem;
            }

            if (i_file.PresetDataObject.Preset.IsSystem)
            {
                // For system presets, the context receives a new DopPreset built from cloned
                // correction settings, so the context works on that copy rather than on the stored
                // system preset.
                settings = new DopPreset(i_file.PresetDataObject.Preset.CorrectionSettings.Clone(), true);
            }

            ICustomizeContextSource source2 = new CompositeContextSource(item, settings);
            m_service.SetEmptyContext();
            m_service.UpdateContext(source2);
        }

        void presetChanged(ICorrectionSettings sender)
        {
            // Changes not flagged as user-made are ignored. The flag is set through the dispatcher
            // at DataBind priority, since IsPresetChanged is a dependency property.
            if (sender.UserModified)
            {
                DispatcherHelper.Instance.DispatchAsync(() => IsPresetChanged = true, System.Windows.Threading.DispatcherPriority.DataBind);
            }
        }

        // termine l"edition du preset: informe l'UI, et commit
        private void SendEndPresetEditionEvent(FolderElement anEditedFolderElement, bool cancelModify)
        {
            // Detached first, so changes raised by the cleanup and the reload below no longer
            // reach presetChanged.
            anEditedFolderElement.PresetDataObject.Preset.CorrectionSettings.SettingsChanged -= presetChanged;

            // The order matters here. The composite source is asked to clean up first. SavePreset
            // then writes or reloads while m_ModifiedElement is still set, and only after that is
            // the context rebuilt from its associated item.
            UpdateEditedPreset();
            SavePreset(cancelModify);

            //On reactualise le contexte automatique du preset
            var m_service = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<ICustomizeContextService>();
            // The item is read from the current context before that context is emptied.
            // GetDopItemSource then restores the item's own context in place of the preset.
            var item = m_service.Context.Source.AssociatedItem;
            m_service.SetEmptyContext();
            m_service.UpdateContext(m_service.GetDopItemSource(item));
        }

        public void SavePreset(bool cancelModify)
        {
            // Does nothing when no change is pending. System presets are never written or
            // reloaded. For other presets, cancel reloads the element from its file and discards
            // the edits, while otherwise the edits are written. IsPresetChanged is reset in both
            // cases, and m_ModifiedElement must be set whenever it is true.
            if (IsPresetChanged)
            {
                if (!m_ModifiedElement.PresetDataObject.Preset.IsSystem)
                {
                    if (cancelModify)
                        m_ModifiedElement.ReadFromFile();
                    else
                        m_ModifiedElement.WriteInFile();
                }
                IsPresetChanged = false;
            }
        }

        public void UpdateEditedPreset()
        {
            //On reactualise le contexte automatique du preset
            ICustomizeContextService m_service = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<ICustomizeContextService>();

            //preset a vide ? pas de projectwindow en cours ?
            if (m_service.Context != null)
            {
                // Acts only when the current context source is a CompositeContextSource, as set up
                // by SendBeginPresetEditionEvent. Other sources and a null context are left alone.
                var compositeSource = m_service.Context.Source as CompositeContextSource;
                if (compositeSource != null)
                    compositeSource.RequestCleanupPresetSettings();
            }

       }

        // applique le preset sur la sélection
        private void SendApplyPresetEvent(FolderElement i_file)
        {
            // The command is resolved by name on every call and run with the preset data and the
            // main window. No routed ApplyPresetEvent is raised here.
            OpticsProLogExtension.Presets(Log.Helper).Debug("PresetManager : SendApplyPresetEvent");

            if (i_file != null && i_file.GetPresetDataObject != null)
            {
                ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("ApplyPresetCommand").Execute(i_file.PresetDataObject, Application.Current.MainWindow);
            }
            else
            {
                OpticsProLogExtension.Presets(Log.Helper).Debug("PresetManager : SendApplyPresetEvent : le PresetDataObject du folderElement est null");
            }
        }

        /// <summary>
        /// called when the DOP mode changes (inactive/mini/normal)
        /// </summary>
        private void OnActivationChanged()
        {
            // Leaving elite mode turns edit mode off through Dispatcher.BeginInvoke. IsElite
            // bindings are notified in every case.
            if (!IsElite)
            {
                if (EditActivated == true)
                {
                    Dispatcher.BeginInvoke(new Action(() => EditActivated = false));
                }
            }
            RaisePropertyChanged(() => IsElite);
        }

        public void RaisePropertyChanged(Expression<Func<object>> expression)
        {
            // The property name comes from the lambda, so () => IsElite gives "IsElite". Nothing
            // is computed when no handler is attached.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                object owner;
                string name;
                PelveNex.DataBinding.Extensions.PropertyChangedExtension.GetPropertyNameFromExpression(expression, out owner, out name);
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }

        public delegate void DispatchAsynchronousCall(PresetManager caller);

        public bool CanMoveFolderElement(FolderElement folderElementToMove, FolderElement folderElementDestination)
        {
            // A move is refused onto the element itself, into its current parent, into one of its
            // own descendants, or into a folder that already holds an element with the same
            // storage name. Example: moving folder A into its subfolder B fails on the descendant
            // rule.
            bool isMovingPossible = true;

            if (folderElementToMove == folderElementDestination)
            {
                isMovingPossible = false;
            }
            // no move into the current parent folder
            else if (folderElementToMove.ParentFolderElement == folderElementDestination)
            {
                isMovingPossible = false;
            }
            else if (folderElementDestination.IsDescendantOf(folderElementToMove))
            {
                isMovingPossible = false;
            }
            else if (folderElementDestination.ContainsFolderElement(folderElementToMove.StorageName) != null)
            {
                isMovingPossible = false;
            }

            return isMovingPossible;
        }

        private string GetNewFolderName(FolderElement aParentFolderElement)
        {
            // Returns an empty string when the parent is null or a file. Otherwise the base name
            // is tried first, then "<base> 1", "<base> 2" and so on, until no child has that name.
            int iCount = 0;

            if (aParentFolderElement != null && !aParentFolderElement.IsFile)
            {
                string strNewName = m_NewPresetFolderName;
                while (aParentFolderElement.ContainsFolderElement(strNewName) != null)
                {
                    iCount += 1;
                    strNewName = string.Format("{0} {1}", m_NewPresetFolderName, iCount);
                }

                return strNewName;
            }

            return string.Empty;
        }

        private string GetNewFileName(FolderElement aParentFolderElement)
        {
            // Same scheme for files, with the .preset extension placed after the number. With the
            // default base this gives "PresetFile.preset", then "PresetFile 1.preset", then
            // "PresetFile 2.preset".
            int iCount = 0;

            if (aParentFolderElement != null && !aParentFolderElement.IsFile)
            {
                string strNewName = string.Format("{0}.{1}", m_NewPresetFileName, "preset");
                while (aParentFolderElement.ContainsFolderElement(strNewName) != null)
                {
                    iCount += 1;
                    strNewName = string.Format("{0} {1}.{2}", m_NewPresetFileName, iCount, "preset");
                }

                return strNewName;
            }

            return string.Empty;
        }

        public string GetUniquePresetName(FolderElement parentFolderElement, string baseName)
        {
            // Builds the name for a duplicate. The localized copy prefix plus a space is put in
            // front unless the name already contains it, and the result is returned if it is
            // unused in the folder. Otherwise indexes from 1 upward are tried until a free one is
            // found. parentFolderElement must not be null.
            FolderElement parent = parentFolderElement;
            string result = baseName;

            // Check for copy prefix
            string copyPrefix = LandeZa.OpticsPro.Properties.Resources.CopyOf + " ";
            // The check uses Contains, not StartsWith, so a prefix anywhere in the name counts as
            // present and copying a copy does not stack prefixes.
            if (!result.Contains(copyPrefix))
            {
                result = result.Insert(0, copyPrefix);
            }

            // does the name already exists in this folder?
            if (parent.ContainsFolderElement(result) == null)
            {
                return result;
            }

            // if so, iterate through index until we get with count until we get a unique one
            int iCount = 1;
            // With prefix P and base Warm, if "P Warm" is taken, "P Warm[1]" is tried, then "P
            // Warm[2]". The loop ends only when a free name turns up.
            while (true)
            {
                // if name contains index build it that way
                int headBracket = result.LastIndexOf("[");
                int tailBracket = result.LastIndexOf("]");
                string modified;
                // When the name already ends its last bracket pair with some content, that content
                // is replaced by the index. "P Warm[1]" therefore tries "P Warm[1]", then "P
                // Warm[2]". An empty pair fails the length test and gets a new index appended, so
                // "X[]" becomes "X[][1]".
                if (headBracket != -1 && tailBracket != -1 && tailBracket > headBracket + 1)
                {
                    modified = result.Remove(headBracket + 1, tailBracket - headBracket - 1);
                    modified = modified.Insert(headBracket + 1, iCount.ToString());
                }
                else
                {
                    // else, add an index
                    modified = string.Format("{0}[{1}]", result, iCount.ToString());
                }

                if (parent.ContainsFolderElement(modified) == null)
                {
                    return modified;
                }

                ++iCount;
            }
        }

        private void OnSourceAvailabilityChanged()
        {
            // An availability change of an item's source recomputes CanApplyPreset the same way as
            // a source swap.
            SourceChanged();
        }

        public void UpdatePresetDataList()
        {
            // Reads the PresetsContainer property, so it needs Init to have run.
            PresetsContainer.UpdatePresetData();
        }
    }
}
