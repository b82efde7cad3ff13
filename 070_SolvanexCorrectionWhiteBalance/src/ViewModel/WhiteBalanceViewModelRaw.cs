using System.Collections.Generic;
using System.Linq;
using System;
using System.ComponentModel.Composition;
using Solvanex.UI;
using Solvanex.Correction.Common;
using Solvanex.Correction.Common.Interfaces;
using Solvanex.Correction.WhiteBalance.Converters;
using GalaSoft.MvvmLight;
using LandeZa.OpticsPro.Interfaces;
using PelveNex;
using PelveNex.UI.Interfaces;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Correction;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using Solvanex.Correction.Common.ViewModel;
using LandeZa.OpticsPro.Interfaces.Metadata;
using PelveNex.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces.Preview;
using System.Windows.Threading;

namespace Solvanex.Correction.WhiteBalance.ViewModel
{
    /// <summary>
    /// Raw white balance palette. The preset list is limited to what the camera body reports. In
    /// auto mode the sliders show the engine's feedback values instead of the stored ones.
    /// </summary>
    internal class WhiteBalanceViewModelRaw : CorrectionToolPaletteViewModelBase<IWhiteBalanceCorrectionRaw>
    {
        /// <summary>
        /// Stays null unless the item is unprocessed and its metadata carries a body id. When it is
        /// null, FillAvailableColorPresets offers every preset.
        /// </summary>
        private CameraBody cameraBody = null;

        public Solvanex.UI.Converters.ISliderValueConverter TemperatureConverter { get; private set; }

        /// <summary>
        /// Set by Cleanup. After that, the temperature and tint setters return without writing, so
        /// late binding updates cannot touch the settings.
        /// </summary>
        private bool isCleanedUp = false;

        public WhiteBalanceViewModelRaw(IPreviewToolViewModelFactory previewToolViewModelFactory, IPreviewTool previewTool)
            : base(previewToolViewModelFactory, previewTool)
        {
            TemperatureConverter = new ExponentialConverter();
        }

        /// <summary>
        /// Guarded by a lock on itself. FillAvailableColorPresets clears and refills it in place.
        /// </summary>
        private readonly List<WhiteBalanceColorPreset> availableWhiteBalancePresets = new List<WhiteBalanceColorPreset>();

        public override bool Active
        {
            get
            {
                return this.Controller.GetValueOrDefault<IWhiteBalanceCorrectionRaw, bool>(c => c.Active);
            }

            // Only the off-to-on transition outside preset edition checks the preset. The check
            // runs before Active is written, so an unsupported preset has already fallen back to
            // AsShot when the correction turns on.
            set
            {
                // activation du bouton
                if ((value && !this.Active) && !this.IsPresetEdition)
                {
                    // on doit vérifier si le preset qui est appliqué fait partie de la liste des presets dispos
                    // si oui => ok
                    // sinon, on doit switcher sur as shot
                    this.CheckCurrentPreset();
                }

                this.Controller.SetValue<IWhiteBalanceCorrectionRaw>(c => c.Active, value, true);
            }
        }

        public IEnumerable<WhiteBalanceColorPreset> AvailableColorPresets
        {
            get
            {
                lock (this.availableWhiteBalancePresets)
                {
                    // A copy is returned so bindings can enumerate it while
                    // FillAvailableColorPresets clears and refills the list.
                    return new List<WhiteBalanceColorPreset>(this.availableWhiteBalancePresets);
                }
            }
        }

        public WhiteBalanceColorPreset RawPreset
        {
            get
            {
                // This getter has a side effect: it can rewrite the preset to AsShot if the camera
                // does not offer it.
                CheckCurrentPreset();

                return this.Controller.GetValueOrDefault<IWhiteBalanceCorrectionRaw, WhiteBalanceColorPreset>(c => c.RawPreset);
            }

            set
            {
                // Returning early on an unchanged preset matters. Otherwise IsAuto would be
                // written again, and setting it to true also clears a picked RawColor.
                if (this.Controller.GetValueOrDefault<IWhiteBalanceCorrectionRaw, WhiteBalanceColorPreset>(c => c.RawPreset) == value)
                {
                    return;
                }

                // The preset and the auto flags change in one transaction. Any preset except
                // ManualOrCustom makes temperature and tint automatic.
                using (this.Controller.OpenTransaction())
                {
                    //on set la valeur du preset
                    this.Controller.SetValue<IWhiteBalanceCorrectionRaw>(c => c.RawPreset, value, true);

                    //et on reset les valeurs pour s'assurer qu'à la prochaine modification le preset soit bien pris en compte
                    this.IsAuto = value != WhiteBalanceColorPreset.ManualOrCustom;
                }

                // IsEnabled depends on the preset in preset edition, so it must be refreshed here.
                this.RaisePropertyChanged(() => this.IsEnabled);
            }
        }

        public float RawTemperature
        {
            get
            {
                // While there is no feedback yet, the stored value is shown instead.
                if (this.IsPresetEdition == false && this.IsAuto)
                {
                    // on est pas en preset et le mode est auto, on doit renvoyer la valeur de feedback
                    object feedbackValue;
                    if (this.Controller.TryGetFeedbackValue<IWhiteBalanceCorrectionRaw>(c => c.RawTemperatureFeedback, out feedbackValue))
                    {
                        return (float)feedbackValue;
                    }
                }

                return this.Controller.GetValueOrDefault<IWhiteBalanceCorrectionRaw, float>(c => c.RawTemperature);
            }

            set
            {
                if (isCleanedUp)
                {
                    return;
                }

                // this.RawTint is read before IsAuto becomes false, so in auto mode it still
                // returns the engine feedback. The slider that was not moved therefore keeps the
                // value the user sees.
                using (var transaction = Controller.OpenTransaction())
                {
                    //on doit renseigner la valeur de la tint existante pour conserver les coefficients existants
                    this.Controller.SetValue<IWhiteBalanceCorrectionRaw>(c => c.RawTint, this.RawTint, true);
                    //on doit sortir du mode preset => on passe en manual custom et on reset les valeurs de RawTintAuto et RawTempAuto pour prendre em compte ce que renvoi le Raw feedback
                    this.IsAuto = false;

                    //on doit aussi resetter la Raw color, au risque d'avoir des trams des anciens settings
                    this.Controller.SetValue<IWhiteBalanceCorrectionRaw>(c => c.RawColor, Color.Transparent, true);

                    // on doit egalement resetter la valeur du TintColor (issu du multiple color picking)
                    this.Controller.SetValue<IWhiteBalanceCorrectionRaw>(c => c.RawDeprecatedColor, Color.Transparent, true);

                    // on applique la valeur modifiée
                    this.Controller.SetValue<IWhiteBalanceCorrectionRaw>(c => c.RawTemperature, value, true);
                }
            }
        }

        public float RawTint
        {
            get
            {
                if (this.IsPresetEdition == false && this.IsAuto)
                {
                    // on est pas en preset et le mode est auto, on doit renvoyer la valeur de feedback
                    object feedbackValue;
                    if (this.Controller.TryGetFeedbackValue<IWhiteBalanceCorrectionRaw>(c => c.RawTintFeedback, out feedbackValue))
                    {
                        return (float)feedbackValue;
                    }
                }

                return this.Controller.GetValueOrDefault<IWhiteBalanceCorrectionRaw, float>(c => c.RawTint);
            }

            set
            {
                if (isCleanedUp)
                {
                    return;
                }

                using (var transaction = Controller.OpenTransaction())
                {
                    //on doit renseigner la valeur de la temperature existante pour conserver les coefficients existants
                    this.Controller.SetValue<IWhiteBalanceCorrectionRaw>(c => c.RawTemperature, this.RawTemperature, true);
                    //on doit sortir du mode preset, on passe en manual custom et on reset les valeurs de RawTintAuto et RawTempAuto pour prendre em compte ce que renvoi le Raw feedback
                    this.IsAuto = false;

                    //on doit aussi resetter la Raw color, au risque d'avoir des trams des anciens settings
                    this.Controller.SetValue<IWhiteBalanceCorrectionRaw>(c => c.RawColor, Color.Transparent, true);

                    // on doit egalement resetter la valeur du TintColor (issu du multiple color picking)
                    this.Controller.SetValue<IWhiteBalanceCorrectionRaw>(c => c.RawDeprecatedColor, Color.Transparent, true);

                    // on applique la valeur modifiée
                    this.Controller.SetValue<IWhiteBalanceCorrectionRaw>(c => c.RawTint, value, true);
                }
            }
        }

        public bool IsEnabled
        {
            get
            {
                // Outside preset edition the sliders are always enabled. In preset edition they
                // are enabled only for ManualOrCustom, because any other preset drives them
                // automatically.
                return ((this.IsPresetEdition == true) && (this.RawPreset == WhiteBalanceColorPreset.ManualOrCustom)) || (this.IsPresetEdition == false);
            }
        }

        public float DefaultRawTemperature { get; private set; }
        public float DefaultRawTint { get; private set; }

        public float MinRawTemperature { get; private set; }
        public float MinRawTint { get; private set; }

        public float MaxRawTemperature { get; private set; }
        public float MaxRawTint { get; private set; }

        // indique si les valeurs RawTintAuto et RawTemperatureAuto doivent être à 'true'
        // c'est le cas si le preset Raw est != manual/custom ou si une couleur Raw a été pickée
        // le setter envoie les valeurs RawTemperatureAuto et RawTintAuto dans les settings
        private bool IsAuto
        {
            get
            {
                // The getter is derived from the stored preset and colour, not from the Auto
                // flags. Writing the flags alone does not change what it returns.
                var isPreset = this.Controller.GetValueOrDefault<IWhiteBalanceCorrectionRaw, WhiteBalanceColorPreset>(c => c.RawPreset) != WhiteBalanceColorPreset.ManualOrCustom;
                var isColorPicked =  this.Controller.GetValueOrDefault<IWhiteBalanceCorrectionRaw, Color>(c => c.RawColor) != Color.Transparent;

                return isPreset || isColorPicked;
            }

            set
            {
                using (var transaction = this.Controller.OpenTransaction())
                {
                    // on modifie les valeurs en fonction de ce qui est passé
                    this.Controller.SetValue<IWhiteBalanceCorrectionRaw>(c => c.RawTemperatureAuto, value, true);
                    this.Controller.SetValue<IWhiteBalanceCorrectionRaw>(c => c.RawTintAuto, value, true);

                    // Setting false leaves RawColor as it is. The slider setters clear it
                    // themselves right after.
                    if (value)
                    {
                        // si on passe en auto on reset aussi le RawColor issu du COLOR_PICKING
                        this.Controller.SetValue<IWhiteBalanceCorrectionRaw>(c => c.RawColor, Color.Transparent, true);
                    }

                    // check si le preset est toujours à manual si on set à false
                    if (value == false && RawPreset != WhiteBalanceColorPreset.ManualOrCustom)
                    {
                        // This re-enters the RawPreset setter, which sets IsAuto to false again.
                        // The second pass stops here because the preset is now ManualOrCustom.
                        RawPreset = WhiteBalanceColorPreset.ManualOrCustom;
                    }
                }
            }
        }

        public override void Cleanup()
        {
            base.Cleanup();

            // Unsubscribing stops the controller's event from calling back into a view model that
            // has been cleaned up.
            this.Controller.FeedbackValuesChanged -= OnFeedbackValuesChanged;

            isCleanedUp = true;
        }

        public override void ControllerInitialized(ICorrectionSettingsController newController)
        {
            base.ControllerInitialized(newController);

            // The camera body must be known before the preset list is filled. Visibility must be
            // set before ranges and feedback are wired.
            cameraBody = GetCameraBody();

            this.FillAvailableColorPresets();

            this.InitPaletteVisibility();

            // A hidden palette neither reads ranges nor listens to feedback.
            if (this.IsVisible)
            {
                this.InitMinMaxDefault();

                this.Controller.FeedbackValuesChanged += OnFeedbackValuesChanged;
            }
        }

        private void InitPaletteVisibility()
        {
            // Outside preset edition, the palette is shown only once the source reports both its
            // size and its loaded state.
            this.IsVisible = this.IsPresetEdition || (this.Controller.SourceItemState.HasFlag(SourceItemState.HasMetadata) && this.Controller.SourceItemState.HasFlag(SourceItemState.HasSourceItem));
        }

        protected override void ControllerValueChanged(Type correctionType, string propertyName)
        {
            base.ControllerValueChanged(correctionType, propertyName);

            if (correctionType == typeof(IWhiteBalanceCorrectionRaw) &&
                propertyName == nameof(IWhiteBalanceCorrectionRaw.RawPreset))
            {
                // A preset change switches the slider getters between feedback and stored values,
                // so all three are refreshed.
                base.RaisePropertyChanged(() => this.RawPreset);
                base.RaisePropertyChanged(() => this.RawTint);
                base.RaisePropertyChanged(() => this.RawTemperature);
            }
        }

        private CameraBody GetCameraBody()
        {
            CameraBody cameraBody = null;

            // Only unprocessed items yield a body. Any other state returns null.
            if (Controller.SourceItemState.HasFlag(SourceItemState.HasMetadata))
            {
                var metadataHolder = Controller.Source.AssociatedItem.Source as IDopMetadataHolder;
                if (metadataHolder != null)
                {
                    var metaData = metadataHolder.Metadata;
                    if (metaData.BodyId.HasValue)
                    {
                        cameraBody = new CameraBody(metaData.BodyId.Value);
                    }
                }
            }
            return cameraBody;
        }

        private void InitMinMaxDefault()
        {
            this.InitMinMaxDefaultTint();
            this.InitMinMaxDefaultTemperature();
        }

        private void InitMinMaxDefaultTemperature()
        {
            var valueValidator = Controller.GetValueValidator<IWhiteBalanceCorrectionRaw>(k => k.RawTemperature) as IAppKitValueRangeValidator;
            // Without a range validator, the bounds keep their previous values and the temperature
            // converter is left unchanged.
            if (valueValidator != null)
            {
                MinRawTemperature = (float)valueValidator.MinValue;
                // The converter gets its bound before the change is raised, so the slider maps
                // with the new range.
                TemperatureConverter.Minimum = this.MinRawTemperature;
                base.RaisePropertyChanged(() => this.MinRawTemperature);

                MaxRawTemperature = (float)valueValidator.MaxValue;
                TemperatureConverter.Maximum = this.MaxRawTemperature;
                base.RaisePropertyChanged(() => this.MaxRawTemperature);
            }

            if (Controller.HasDefaultValue<IWhiteBalanceCorrectionRaw>(k => k.RawTemperature))
            {
                DefaultRawTemperature = (float)Controller.GetDefaultValue<IWhiteBalanceCorrectionRaw>(k => k.RawTemperature);
                base.RaisePropertyChanged(() => this.DefaultRawTemperature);
            }
        }

        private void InitMinMaxDefaultTint()
        {
            var valueValidator = Controller.GetValueValidator<IWhiteBalanceCorrectionRaw>(k => k.RawTint) as IAppKitValueRangeValidator;
            if (valueValidator != null)
            {
                MinRawTint = (float)valueValidator.MinValue;
                base.RaisePropertyChanged(() => this.MinRawTint);

                MaxRawTint = (float)valueValidator.MaxValue;
                base.RaisePropertyChanged(() => this.MaxRawTint);
            }

            if (Controller.HasDefaultValue<IWhiteBalanceCorrectionRaw>(k => k.RawTint))
            {
                DefaultRawTint = (float)Controller.GetDefaultValue<IWhiteBalanceCorrectionRaw>(k => k.RawTint);
                base.RaisePropertyChanged(() => this.DefaultRawTint);
            }
        }

        private void FillAvailableColorPresets()
        {
            lock (this.availableWhiteBalancePresets)
            {
                this.availableWhiteBalancePresets.Clear();

                // Retrieve all the available whitebalance preset associated to the cameraBody
                HashSet<string> bodyWhiteBalancePresets = null;

                if (cameraBody != null)
                {
                    // Body presets are matched against the AppKitEnumAttribute string of each enum
                    // value.
                    bodyWhiteBalancePresets = new HashSet<string>(cameraBody.GetAllValidWhiteBalancePresets());
                }

                // Add As Shot
                this.availableWhiteBalancePresets.Add(WhiteBalanceColorPreset.AsShot);

                // Add all other presets
                foreach (WhiteBalanceColorPreset presetValue in from WhiteBalanceColorPreset preset in Enum.GetValues(typeof(WhiteBalanceColorPreset))
                                                                where (preset != WhiteBalanceColorPreset.ManualOrCustom  &&  preset != WhiteBalanceColorPreset.AsShot)
                                                                select preset)
                {
                    // on ajoute tout seulement si on est en preset: les presets seront déjà filtrés
                    // ou si on est une camera qui a des custom white balance
                    if (this.IsPresetEdition || bodyWhiteBalancePresets == null)
                    {
                        this.availableWhiteBalancePresets.Add(presetValue);
                    }
                        // sinon on ajoute seulement si le preset est connu
                    else if (bodyWhiteBalancePresets.Contains(AppKitEnumAttribute.GetValue(presetValue)))
                    {
                        this.availableWhiteBalancePresets.Add(presetValue);
                    }
                }

                // Add Custom
                this.availableWhiteBalancePresets.Add(WhiteBalanceColorPreset.ManualOrCustom);
            }
        }

        private void CheckCurrentPreset()
        {
            // on récupère la valeur du preset du camera model
            var currentPreset = this.Controller.GetValueOrDefault<IWhiteBalanceCorrectionRaw, WhiteBalanceColorPreset>(c => c.RawPreset);

            // si le preset est en manual, alors pas besoin de faire de checks
            if (currentPreset == WhiteBalanceColorPreset.ManualOrCustom || currentPreset == WhiteBalanceColorPreset.AsShot)
            {
                return;
            }

            // si la liste ne contient pas le preset
            if (!this.availableWhiteBalancePresets.Contains(currentPreset))
            {
                // on set le preset à as shot
                RawPreset = WhiteBalanceColorPreset.AsShot;

                // on propage les infos
                Dispatcher.CurrentDispatcher.BeginInvoke((() =>
                {
                    this.RaisePropertyChanged(() => this.RawPreset);
                    this.RaisePropertyChanged(() => this.RawTint);
                    this.RaisePropertyChanged(() => this.RawTemperature);
                }));
            }
        }

        private void OnFeedbackValuesChanged(Dictionary<Type, List<string>> parameters, UpdateSource source)
        {
            // This is an exception but Only WB can act as an extern server (mainly to get feedback values from RAW).
            if (this.Active && source == UpdateSource.Prepare && this.IsPresetEdition == false)
            {
                object o;

                // RawTemperatureFeedback => RawTemperature
                if (Controller.TryGetFeedbackValue<IWhiteBalanceCorrectionRaw>(c => c.RawTemperatureFeedback, out o))
                {
                    // The getter decides between feedback and stored value; here only the refresh
                    // is triggered.
                    RaisePropertyChanged(() => RawTemperature);
                }

                // RawTintFeedback => RawTint
                if (Controller.TryGetFeedbackValue<IWhiteBalanceCorrectionRaw>(c => c.RawTintFeedback, out o))
                {
                    RaisePropertyChanged(() => RawTint);
                }
            }
        }
    }
}
