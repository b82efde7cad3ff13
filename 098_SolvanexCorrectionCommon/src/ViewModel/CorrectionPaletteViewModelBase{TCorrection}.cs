namespace Solvanex.Correction.Common.ViewModel
{
   using System;
   using System.Linq;
   using System.Linq.Expressions;
   using System.Reflection;
   using System.Windows.Input;
   using LandeZa.OpticsPro.CorrectionEngine.Settings;
   using LandeZa.OpticsPro.Interfaces;
   using PelveNex.CorrectionEngine.Settings.Interfaces;
   using PelveNex.DataBinding.Extensions;
   using PelveNex.Logger.Extension;
   using PelveNex.ViewModel;
   using Mvvm.Commands;

   /// <summary>
   /// Base View Model for Correction palettes
   /// </summary>
   /// <typeparam name="TCorrection">Correction type of the data</typeparam>
   public abstract class CorrectionPaletteViewModelBase<TCorrection> : CorrectionPaletteViewModelBase, ITransactionCommands
      where TCorrection : IBaseCorrection
   {
      #region Constructors

      /// <summary>
      /// Initializes a new instance of the <see cref="CorrectionPaletteViewModelBase{TCorrection}"/> class.
      /// </summary>
      protected CorrectionPaletteViewModelBase()
      {
         // Commands are only created outside the designer, so in design mode they stay null and
         // bound buttons do nothing.
         if (!this.IsInDesignMode)
         {
            this.BeginTransactionCommand = new RelayCommand(this.BeginTransaction);
            this.EndTransactionCommand = new RelayCommand(this.EndTransaction);
            // Reset ignores the command parameter and always clears every parameter of this
            // correction type.
            this.ResetCommand = new RelayCommand(e => this.ResetParametersValues());
         }
      }

      #endregion

      #region Properties

      /// <summary>
      /// Gets the Active state.
      /// </summary>
      /// <value>
      /// The Active state.
      /// </value>
      public override abstract bool Active { get; set; }
      private bool isGlobalAuto;

      /// <summary>
      /// Gets a value indicating whether [Auto state].
      /// </summary>
      /// <value>
      ///   <c>true</c> if [Auto state]; otherwise, <c>false</c>.
      /// </value>
      public sealed override bool IsGlobalAuto
      {
         get
         {
            return this.isGlobalAuto;
         }

         protected set
         {
            // Equal values return early so no change notification is raised when nothing changed.
            if (this.isGlobalAuto == value)
            {
               return;
            }

            this.isGlobalAuto = value;
            this.RaisePropertyChanged(() => this.IsGlobalAuto);
         }
      }
      private bool isEditable;
      /// <summary>
      /// Can the palette been Edited ?
      /// </summary>
      /// <value>
      ///   <c>true</c> if this instance is editable_; otherwise, <c>false</c>.
      /// </value>
      public sealed override bool IsEditable
      {
         get
         {
            return this.isEditable;
         }

         protected internal set
         {
            if (this.isEditable == value)
            {
               return;
            }

            this.isEditable = value;
            this.RaisePropertyChanged(() => this.IsEditable);
         }
      }
      private bool isPresetEdition;

      /// <summary>
      /// Gets a value indicating whether this instance is preset edition.
      /// </summary>
      /// <value>
      /// <c>true</c> if this instance is preset edition; otherwise, <c>false</c>.
      /// </value>
      public sealed override bool IsPresetEdition
      {
         get
         {
            return this.isPresetEdition;
         }

         protected internal set
         {
            if (this.isPresetEdition == value)
            {
               return;
            }

            this.isPresetEdition = value;
            this.RaisePropertyChanged(() => this.IsPresetEdition);
         }
      }

      /// <summary>
      /// Call when the viewmodel is cleared
      /// </summary>
      public override void Cleanup()
      {
         // Preset edition is cleared before unsubscribing so bindings see the palette leave that
         // mode first.
         this.IsPresetEdition = false;
         // Handlers are removed from the current Controller, which must still be set here; a null
         // Controller would throw.
         this.UnregisterPresetEditionEvents(this.Controller);
         base.Cleanup();
      }

      private bool isPresetIncluded;

      /// <summary>
      /// Gets or sets a value indicating whether this instance is ICP included.
      /// </summary>
      /// <value>
      /// <c>true</c> if this instance is ICP included; otherwise, <c>false</c>.
      /// </value>
      public override bool IsPresetIncluded
      {
         get
         {
            return this.isPresetIncluded;
         }

         set
         {
            if (this.isPresetIncluded == value)
            {
               return;
            }

            // Only in preset edition does toggling inclusion mark the preset dirty and tell the
            // controller; otherwise just the local flag changes.
            if (this.IsPresetEdition)
            {
               // This will force the preset to be dirty
               ((CorrectionSettings)this.Controller.Source.SourceSettings).RaiseSettingsChanged();

               // The controller is told before the field is updated, so handlers that read
               // IsPresetIncluded during this call still see the old value.
               this.Controller.OnInPresetIncludedStateChanged<TCorrection>(value);
            }

            this.isPresetIncluded = value;
            this.RaisePropertyChanged(() => this.IsPresetIncluded);
         }
      }
      private bool isVisible = true;

      /// <summary>
      /// Gets the visibility state.
      /// </summary>
      /// <value>
      /// The visibility state.
      /// </value>
      public sealed override bool IsVisible
      {
         get
         {
            return this.isVisible;
         }
         protected set
         {
            if (this.isVisible == value)
            {
               return;
            }

            this.isVisible = value;
            this.RaisePropertyChanged(() => this.IsVisible);
         }
      }
      private bool isActiveVisible = true;

      /// <summary>
      /// Gets a value indicating whether this instance is Active visible.
      /// </summary>
      /// <value>
      /// <c>true</c> if this instance is Active visible; otherwise, <c>false</c>.
      /// </value>
      public sealed override bool IsActiveVisible
      {
         get
         {
            return this.isActiveVisible;
         }
         protected set
         {
            if (this.isActiveVisible == value)
            {
               return;
            }

            this.isActiveVisible = value;
            this.RaisePropertyChanged(() => this.IsActiveVisible);
         }
      }
      #endregion

      #region Methods/Functions Internal
      /// <summary>
      /// Called from the parent to initialize the new controller.
      /// </summary>
      /// <param name="newController">The new controller.</param>
      internal override void ControllerInitializedInternal(ICorrectionSettingsController newController)
      {
         // Handlers are attached before the flags are set, so inclusion changes raised by the new
         // controller during setup are already received.
         this.RegisterPresetEditionEvents(newController);

         // The cast assumes every controller passed in is a CorrectionSettingsController; another
         // implementation throws InvalidCastException.
         this.IsPresetIncluded = ((CorrectionSettingsController)newController).IsCorrectionActive<TCorrection>();
         this.IsPresetEdition = newController.Source is IPresetEdition;
         bool isEmptyController = newController == CorrectionSettingsController.Empty;
         // Editable when editing a non-system preset, or when not editing a preset and the
         // controller is not the empty one. System presets and the empty controller are read-only.
         this.IsEditable = (!this.IsPresetEdition && !isEmptyController) ||
                           (this.IsPresetEdition && !((IPresetEdition)newController.Source).AssociatedPreset.IsSystem);

         // As sub class finished to use the raw controller, we want the sub class to be called at last.
         base.ControllerInitializedInternal(newController);
      }

      #endregion

      #region Properties         
      /// <summary>
      /// Gets the begin transaction command.
      /// </summary>
      /// <value>
      /// The begin transaction command.
      /// </value>
      public ICommand BeginTransactionCommand { get; private set; }

      /// <summary>
      /// Gets the end transaction command.
      /// </summary>
      /// <value>
      /// The end transaction command.
      /// </value>
      public ICommand EndTransactionCommand { get; private set; }

      /// <summary>
      /// Gets the reset command for Palette
      /// </summary>
      /// <value>
      /// The reset command for Palette.
      /// </value>
      public ICommand ResetCommand { get; private set; }

      #endregion

      #region Methods/Functions

      /// <summary>
      /// Resets the parameters values.
      /// </summary>
      protected void ResetParametersValues()
      {
         // Removing parameters and restoring Active share one transaction, so the reset counts as
         // a single undoable step.
         using (this.Controller.OpenTransaction())
         {
            // We store the active value to not reset it
            bool active = this.Active;
            // Removing the parameters would also reset Active, so it was saved above and is put
            // back here.
            this.Controller.RemoveParameters<TCorrection>();
            this.Active = active;
         }
      }

      /// <summary>
      /// Handles ValueChanged event for this Controller.
      /// </summary>
      /// <param name="correctionType">Type of the correction.</param>
      /// <param name="propertyName">Name of the property that has been changed.</param>
      protected override void ControllerValueChanged(Type correctionType, string propertyName)
      {
         base.ControllerValueChanged(correctionType, propertyName);

         // Notification is raised only for this palette's correction type and only when the view
         // model has a public property of the same name, so engine fields with no matching
         // property are ignored.
         if (correctionType == typeof(TCorrection) && this.GetType().GetProperty(propertyName) != null)
         {
            this.RaisePropertyChanged(propertyName);
         }
      }

      /// <summary>
      /// Called when palette is included in preset.
      /// </summary>
      /// <param name="correctionType">Type of the correction.</param>
      /// <param name="state">if set to <c>true</c> [state].</param>
      private void PresetIncludedStateChanged(Type correctionType, bool state)
      {
         // The controller broadcasts to every palette; only the one whose type matches reacts.
         if (typeof(TCorrection) == correctionType)
         {
            // The backing field is written directly, bypassing the setter so the controller is not
            // notified again and no loop starts.
            this.isPresetIncluded = state;
            this.RaisePropertyChanged(() => this.IsPresetIncluded);
         }
      }

      /// <summary>
      /// Retrieves the state of the ICP.
      /// </summary>
      /// <param name="correctionType">Type of the correction.</param>
      /// <param name="state">if set to <c>true</c> [state].</param>
      private void RetrieveInPresetIncludedState(Type correctionType, ref bool state)
      {
         // State is left untouched for other types so the palette that owns the type can answer
         // through the ref parameter.
         if (typeof(TCorrection) == correctionType)
         {
            state = this.isPresetIncluded;
         }
      }

      /// <summary>
      /// Registers the preset edition events.
      /// </summary>
      /// <param name="controller">The controller.</param>
      private void RegisterPresetEditionEvents(ICorrectionSettingsController controller)
      {
         var presetEdition = controller.Source as IPresetEdition;
         if (presetEdition != null)
         {
            // Only preset sources raise cleanup requests; other sources skip this subscription.
            presetEdition.PresetSettingsCleanupRequested += this.UpdatePresetSettings;
         }
         // Subscribes on this.Controller rather than the argument; both must refer to the same
         // controller here.
         this.Controller.InPresetIncludedStateChanged += this.PresetIncludedStateChanged;
         this.Controller.RetrieveInPresetIncludedState += this.RetrieveInPresetIncludedState;
      }

      /// <summary>
      /// Unregisters the ICP edition events.
      /// </summary>
      /// <param name="controller">The controller.</param>
      private void UnregisterPresetEditionEvents(ICorrectionSettingsController controller)
      {
         var presetEdition = controller.Source as IPresetEdition;
         if (presetEdition != null)
         {
            presetEdition.PresetSettingsCleanupRequested -= this.UpdatePresetSettings;
         }
         this.Controller.InPresetIncludedStateChanged -= this.PresetIncludedStateChanged;
         this.Controller.RetrieveInPresetIncludedState -= this.RetrieveInPresetIncludedState;
      }

      /// <summary>
      /// Updates the settings for preset.
      /// </summary>
      private void UpdatePresetSettings()
      {
         if (this.IsPresetEdition)
         {
            // Included corrections get default values filled in, excluded ones are stripped from
            // the preset.
            if (this.IsPresetIncluded)
            {
               this.Controller.SetDefaultValuesIfMissing<TCorrection>();
            }
            else
            {
               this.Controller.RemoveParameters<TCorrection>();
            }
         }
      }

      /// <summary>
      /// Begin a correction transaction when mouse is down from a slider.
      /// </summary>
      /// <param name="data">The data.</param>
      private void BeginTransaction(object data)
      {
         // The flag is set before opening so EndTransaction can tell a matched pair from a stray
         // mouse-up.
         this.isInTransaction = true;
         this.Controller.BeginTransaction(true);
      }
      private bool isInTransaction = false;
      /// <summary>
      /// End a correction transaction when mouse is up from a slider.
      /// </summary>
      /// <param name="data">The data.</param>
      private void EndTransaction(object data)
      {
         // An end without a matching begin is logged with a stack trace instead of closing a
         // transaction that this palette never opened.
         if (this.isInTransaction)
         {
            this.Controller.EndTransaction();
            this.isInTransaction = false;
         }
         else
         {
            UILogExtension.UI(Log.Helper).Warn("Not in a transaction: " + new System.Diagnostics.StackTrace() );
         }
      }

      /// <summary>
      /// Initializes the value of the min max and default value.
      /// </summary>
      /// <param name="property">The property.</param>
      /// <param name="minProperty">The min property.</param>
      /// <param name="maxProperty">The max property.</param>
      /// <param name="defaultProperty">The default property.</param>
      protected void InitMinMaxDefaultValue<TValue>(Expression<Func<TCorrection, object>> property, Expression<Func<object>> minProperty, Expression<Func<object>> maxProperty, Expression<Func<object>> defaultProperty)
      {
         // Default is set before the range; bindings may see the default before min and max are
         // updated.
         this.InitDefaultValue<TValue>(property, defaultProperty);
         this.InitMinMaxValues<TValue>(property, minProperty, maxProperty);
      }

      /// <summary>
      /// Initializes the value of the default value.
      /// </summary>
      /// <param name="property">The property.</param>
      /// <param name="defaultProperty">The default property.</param>
      protected void InitDefaultValue<TValue>(Expression<Func<TCorrection, object>> property, Expression<Func<object>> defaultProperty)
      {
         if (this.Controller.HasDefaultValue(property))
         {
            // The cast needs the stored default to be exactly TValue; a boxed value of another
            // type throws InvalidCastException.
            this.SetValue(defaultProperty, (TValue)this.Controller.GetDefaultValue(property));
            this.RaisePropertyChanged(defaultProperty);
         }
      }

      /// <summary>
      /// Initializes the value of the min and max values.
      /// </summary>
      /// <param name="property">The property.</param>
      /// <param name="minProperty">The min property.</param>
      /// <param name="maxProperty">The max property.</param>
      protected void InitMinMaxValues<TValue>(Expression<Func<TCorrection, object>> property, Expression<Func<object>> minProperty, Expression<Func<object>> maxProperty)
      {
         IAppKitValueRangeValidator validator = this.Controller.GetValueValidator(property) as IAppKitValueRangeValidator;

         // Properties without a range validator keep their current min and max.
         if (validator != null)
         {
            // Convert.ChangeType allows the validator to store bounds in another numeric type,
            // such as a double range for an int slider.
            this.SetValue(minProperty, (TValue)Convert.ChangeType(validator.MinValue, typeof(TValue)));
            this.SetValue(maxProperty, (TValue)Convert.ChangeType(validator.MaxValue, typeof(TValue)));

            this.RaisePropertyChanged(minProperty);
            this.RaisePropertyChanged(maxProperty);
         }
      }

      /// <summary>
      /// Sets the value.
      /// </summary>
      /// <param name="property">The property.</param>
      /// <param name="value">The value.</param>
      private void SetValue<TValue>(Expression<Func<object>> property, TValue value)
      {
         object data;
         string propertyName;

         // Only the property name from the expression is used to find the target.
         PropertyChangedExtension.GetPropertyNameFromExpression(property, out data, out propertyName);

         // The property must be public, instance and writable on the runtime type, or GetProperty
         // returns null and this throws.
         this.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance).SetValue(this, value, null);
      }

      #endregion
   }
}
