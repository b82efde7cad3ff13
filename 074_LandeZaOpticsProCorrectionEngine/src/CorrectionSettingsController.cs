namespace LandeZa.OpticsPro.CorrectionEngine.Settings
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using LandeZa.OpticsPro.CorrectionEngine.Settings.Interfaces;
    using LandeZa.OpticsPro.CorrectionEngine.Settings.Transaction;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Metadata;
    using LandeZa.OpticsPro.Interfaces.Preview;
    using PelveNex.CorrectionEngine.Settings.Interfaces;
    using PelveNex.DataBinding.Extensions;
    using PelveNex.Extensibility;

    /// <summary>
    /// Correction settings controller
    /// </summary>
    public class CorrectionSettingsController : ICorrectionSettingsController
    {
        /// <summary>
        /// Empty correction settings controller
        /// </summary>
        private static readonly ICorrectionSettingsController EmptyCorrectionSettingsController = new CorrectionSettingsController(
            new EmptyCustomizeContextSource(),
            ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<ICustomizeContextService>(),
            ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<ICorrectionSettingsService>(),
            ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IActivationService>());

        /// <summary>
        /// The transaction manager.
        /// </summary>
        private readonly ITransactionManager transactionManager;

        /// <summary>
        /// The customize context service.
        /// </summary>
        private readonly ICustomizeContextService customizeContextService;

        /// <summary>
        /// The correction settings service.
        /// </summary>
        private readonly ICorrectionSettingsService correctionSettingsService;

        /// <summary>
        /// The activation service.
        /// </summary>
        private readonly IActivationService activationService;

        /// <summary>
        /// The parameters.
        /// </summary>
        private readonly ICorrectionsParameters parameters;

        /// <summary>
        /// The feedback parameters lock.
        /// </summary>
        private readonly object feedbackParametersLock = new object();

        /// <summary>
        /// The feedback parameters.
        /// </summary>
        private ICorrectionsParameters feedbackParameters;

        /// <summary>
        /// Initializes a new instance of the <see cref="CorrectionSettingsController"/> class.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="customizeContextService">The customize context service.</param>
        /// <param name="correctionSettingsService">The correction settings service.</param>
        /// <param name="activationService">The activation service.</param>
        public CorrectionSettingsController(ICustomizeContextSource source, ICustomizeContextService customizeContextService, ICorrectionSettingsService correctionSettingsService, IActivationService activationService)
            : this(source, customizeContextService, correctionSettingsService, activationService, new TransactionManager())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CorrectionSettingsController"/> class.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="customizeContextService">The customize context service.</param>
        /// <param name="correctionSettingsService">The correction settings service.</param>
        /// <param name="activationService">The activation service.</param>
        /// <param name="transactionManager">The transaction manager.</param>
        /// <exception cref="System.ArgumentNullException">source
        /// or
        /// customizeContextService
        /// or
        /// correctionSettingsService
        /// or
        /// activationService</exception>
        internal CorrectionSettingsController(ICustomizeContextSource source, ICustomizeContextService customizeContextService, ICorrectionSettingsService correctionSettingsService, IActivationService activationService, ITransactionManager transactionManager)
        {
            // Every dependency is checked before any state is touched, so a failed construction
            // never leaves event handlers attached to the item, the parameters or the activation
            // service.
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (customizeContextService == null)
            {
                throw new ArgumentNullException("customizeContextService");
            }

            if (correctionSettingsService == null)
            {
                throw new ArgumentNullException("correctionSettingsService");
            }

            if (activationService == null)
            {
                throw new ArgumentNullException("activationService");
            }

            // Source must be assigned before InitSourceItemState runs, because that method reads
            // Source.AssociatedItem and may subscribe to the image's events.
            this.Source = source;
            this.customizeContextService = customizeContextService;
            this.correctionSettingsService = correctionSettingsService;
            this.activationService = activationService;
            this.InitSourceItemState();
            this.parameters = this.correctionSettingsService.GetParameters(source.SourceSettings);
            // Every parameter change from here on passes through OnValueChangedAppendTransaction,
            // which records it in the transaction manager; Dispose removes this handler.
            this.parameters.ValueChanged += this.OnValueChangedAppendTransaction;
            this.ResetFeedbackValues();
            // The transaction manager field is assigned after the event subscriptions, so a
            // Reloaded or ValueChanged callback raised during construction would see a null
            // transaction manager.
            this.activationService.Reloaded += this.ActivationServiceReloaded;
            this.transactionManager = transactionManager;
        }

        /// <summary>
        /// Occurs when property value changed.
        /// </summary>
        public event ValueChangedHandler ValueChanged;

        /// <summary>
        /// Occurs when feedback properties value changed.
        /// </summary>
        public event FeedbackValuesChangedHandler FeedbackValuesChanged;

        /// <summary>
        /// Occurs when source item state changed.
        /// </summary>
        public event Action SourceItemStateChanged;

        /// <summary>
        /// Occurs when a in preset included state changed from a correction.
        /// </summary>
        public event Action<Type, bool> InPresetIncludedStateChanged;

        /// <summary>
        /// Occurs when in preset state is retrieved.
        /// </summary>
        public event RetrieveInPresetIncludedStateHandler RetrieveInPresetIncludedState;

        /// <summary>
        /// Occurs when setting apply finished.
        /// </summary>
        public event Action SettingsApplied;

        /// <summary>
        /// Represents retrieve in preset included state handler.
        /// </summary>
        /// <param name="correctionType">Type of the correction.</param>
        /// <param name="state">The current in preset included state.</param>
        public delegate void RetrieveInPresetIncludedStateHandler(Type correctionType, ref bool state);

        /// <summary>
        /// Gets the empty.
        /// </summary>
        public static ICorrectionSettingsController Empty
        {
            // This instance is shared by all callers; its source has no associated item, so its
            // state is IsPreset and it never propagates to the selection.
            get
            {
                return EmptyCorrectionSettingsController;
            }
        }

        /// <summary>
        /// Gets the source settings.
        /// </summary>
        public ICustomizeContextSource Source { get; private set; }

        /// <summary>
        /// Gets the source item state.
        /// </summary>
        public virtual SourceItemState SourceItemState { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is in transaction.
        /// </summary>
        public bool IsInTransaction
        {
            get
            {
                return this.transactionManager.IsInTransaction;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is processing preset.
        /// </summary>
        public bool IsPresetEdition
        {
            get
            {
                return this.Source is IPresetEdition;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is applying settings.
        /// </summary>
        public bool IsApplyingSettings { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance in order to know if this controller can be reset..
        /// </summary>
        public bool CanReset
        {
            get
            {
                // Reset needs both overrides to undo and an item that can process; a preset source
                // with no associated item cannot be reset.
                return this.Source.SourceSettings.HasOverrides && this.Source.AssociatedItem != null && this.Source.AssociatedItem.CanProcess;
            }
        }

        /// <summary>
        /// Begins the transaction.
        /// </summary>
        /// <param name="propagateToSelection">if set to <c>true</c> [propagate to selection].</param>
        public void BeginTransaction(bool propagateToSelection = true)
        {
            // Each selected controller opens its own transaction with propagation turned off, so
            // the nesting is only one level deep.
            this.BeginTransaction(
                this.GetCustomizeContextsToPropagateTo(propagateToSelection)
                    .Select(x => x.Controller).ToArray());
        }

        /// <summary>
        /// Ends the transaction.
        /// </summary>
        public void EndTransaction()
        {
            IEnumerable<ICorrectionSettingsController> selectionContexts;

            // A zero result from the transaction manager marks the outermost transaction closing,
            // and only then is the end of the settings change raised, paired with the begin raised
            // when the count was zero on opening.
            if (this.transactionManager.EndTransaction(out selectionContexts) == 0)
            {
                this.RaiseEndSettingsChanged();
            }

            // The selection controllers opened in BeginTransaction are closed here in turn, so
            // each of their own transaction counts returns to balance.
            if (selectionContexts != null)
            {
                foreach (ICorrectionSettingsController context in selectionContexts)
                {
                    context.EndTransaction();
                }
            }
        }

        /// <summary>
        /// Undoes this instance.
        /// </summary>
        /// <param name="propagateToSelection">if set to <c>true</c> [propagate to selection].</param>
        /// <returns></returns>
        public bool Undo(bool propagateToSelection = true)
        {
            // The result is true when this controller or any selected controller applied an undo
            // step, so a caller can tell whether anything changed across the selection.
            bool result = false;

            IEnumerable<TransactionItem> undo = this.transactionManager.Undo();
            if (undo != null)
            {
                this.RaiseBeginSettingsChanged();
                foreach (TransactionItem item in undo)
                {
                    // Handlers are told that this change comes from undo, which lets them tell it
                    // apart from a live edit that opens a new transaction.
                    this.OnValueChanged(item.CorrectionType, item.PropertyName, true);
                }

                this.RaiseEndSettingsChanged();

                result = true;
            }

            foreach (ICustomizeContext context in this.GetCustomizeContextsToPropagateTo(propagateToSelection))
            {
                // Propagation is turned off so that a selected controller does not undo across the
                // selection a second time.
                result |= context.Controller.Undo(false);
            }

            return result;
        }

        /// <summary>
        /// Determines whether this instance can undo.
        /// </summary>
        /// <param name="propagateToSelection">if set to <c>true</c> [propagate to selection].</param>
        /// <returns>
        ///     <c>true</c> if this instance can undo otherwise, <c>false</c>.
        /// </returns>
        public bool CanUndo(bool propagateToSelection = true)
        {
            // The non-short-circuit operator means the selection is always enumerated, even when
            // this controller can already undo.
            return this.transactionManager.CanUndo
                   | this.GetCustomizeContextsToPropagateTo(propagateToSelection)
                          .Any(x => x.Controller.CanUndo(false));
        }

        /// <summary>
        /// Determines whether this instance can redo.
        /// </summary>
        /// <param name="propagateToSelection">if set to <c>true</c> [propagate to selection].</param>
        /// <returns>
        ///     <c>true</c> if this instance can redo otherwise, <c>false</c>.
        /// </returns>
        public bool CanRedo(bool propagateToSelection = true)
        {
            return this.transactionManager.CanRedo
                   | this.GetCustomizeContextsToPropagateTo(propagateToSelection)
                          .Any(x => x.Controller.CanRedo(false));
        }

        /// <summary>
        /// Redoes this instance.
        /// </summary>
        /// <param name="propagateToSelection">if set to <c>true</c> [propagate to selection].</param>
        /// <returns></returns>
        public bool Redo(bool propagateToSelection = true)
        {
            bool result = false;
            // This mirrors Undo: null means there is nothing to redo, and the selected controllers
            // are still asked to redo.
            IEnumerable<TransactionItem> rods = this.transactionManager.Redo();
            if (rods != null)
            {
                this.RaiseBeginSettingsChanged();
                foreach (TransactionItem rod in rods)
                {
                    this.OnValueChanged(rod.CorrectionType, rod.PropertyName, true);
                }

                this.RaiseEndSettingsChanged();

                result = true;
            }

            foreach (ICustomizeContext context in this.GetCustomizeContextsToPropagateTo(propagateToSelection))
            {
                result |= context.Controller.Redo(false);
            }

            return result;
        }

        /// <summary>
        /// Sets the value of the correction.
        /// </summary>
        /// <typeparam name="TCorrection">Type of the correction.</typeparam>
        /// <param name="property">The correction property.</param>
        /// <param name="value">The value.</param>
        /// <param name="notify">if set to <c>true</c>, notify value changed.</param>
        /// <param name="propagateToSelection">if set to <c>true</c> [propagate to selection].</param>
        /// <returns>If value changed; otherwise, <c>false</c>.</returns>
        public bool SetValue<TCorrection>(System.Linq.Expressions.Expression<Func<TCorrection, object>> property, object value, bool notify = true, bool propagateToSelection = true) 
            where TCorrection : IBaseCorrection
        {
            string propertyName = PropertyChangedExtension.GetPropertyNameFromExpression(property);
            return this.SetValue<TCorrection>(propertyName, value, notify, propagateToSelection);
        }

        /// <summary>
        /// Sets the value of the correction.
        /// </summary>
        /// <typeparam name="TCorrection">Type of the correction.</typeparam>
        /// <param name="propertyName">The correction property.</param>
        /// <param name="value">The value.</param>
        /// <param name="notify">if set to <c>true</c>, notify value changed.</param>
        /// <param name="propagateToSelection">if set to <c>true</c> [propagate to selection].</param>
        /// <returns>If value changed; otherwise, <c>false</c>.</returns>
        internal bool SetValue<TCorrection>(string propertyName, object value, bool notify = true, bool propagateToSelection = true) 
            where TCorrection : IBaseCorrection
        {
            // The current value is read only to decide whether to log a trace entry; the
            // parameter's own SetValue reports whether anything changed.
            object currentValue = this.GetValue<TCorrection>(propertyName);
            // A null value means removal, so it is logged on every call, even when the parameter
            // had no value to begin with.
            if (value == null || !value.Equals(currentValue))
            {
                DopCorrectionEngine.Settings.IO.Log.CorrectionSettingsLogExtension.CorrectionSettings(PelveNex.Logger.Extension.Log.Helper).Trace(
                    "Set value - Correction: {0} - Property: {1} - Value: {2}",
                    new object[]
                        {
                            typeof(TCorrection).Name,
                            propertyName,
                            value ?? "NULL"
                        });
            }

            // The finally block closes the transaction that was opened inside the try block,
            // including when GetCorrectionParameter or a propagated SetValue throws; a throw
            // before BeginTransaction still reaches EndTransaction with nothing opened.
            try
            {
                ICorrectionParameter correctionParameter = this.parameters.GetCorrectionParameter<TCorrection>(propertyName);

                // propagate to customize context selection
                ICustomizeContext[] toPropagate = this.GetCustomizeContextsToPropagateTo(propagateToSelection);
                // The transaction is opened on this controller and on every selected controller
                // before any value changes, so all the changes land in one undo step for each
                // image.
                this.BeginTransaction(toPropagate.Select(x => x.Controller).ToArray());

                bool result;
                if (value == null)
                {
                    result = correctionParameter.RemoveValue(notify);
                }
                else
                {
                    // Follow-up changes run only when the value actually changed; they happen
                    // inside the same transaction, so undo reverts them together with the edit.
                    result = correctionParameter.SetValue(value, notify);
                    if (result)
                    {
                        // Is a preset Edit
                        if (this.Source is IPresetEdition)
                        {
                            // get the default values for the current correction engine
                            this.SetDefaultValuesIfMissing<TCorrection>();
                        }
                        else
                        {
                            // For an image, the whole settings set is validated against the
                            // associated item after each change, and this can change other
                            // parameters as well.
                            this.correctionSettingsService.ValidateSettings(
                                this.parameters,
                                this.Source.AssociatedItem, ValidatorCompatibility.WhenApplyingPreset);
                        }

                        // Activate the correction the changed parameter belongs to
                        ICorrectionParameter activatorOfChanged = this.parameters.GetCorrectionActivation<TCorrection>();
                        // Setting the activation parameter itself does not set it a second time; a
                        // correction with no activation parameter is left as it is.
                        if (correctionParameter != activatorOfChanged && activatorOfChanged != null)
                        {
                            activatorOfChanged.SetValue(true);
                        }
                    }
                }

                // only one propagation depth
                foreach (ICustomizeContext context in toPropagate)
                {
                    ((CorrectionSettingsController)context.Controller).SetValue<TCorrection>(propertyName, value, true, false);
                }

                return result;
            }
            finally
            {
                this.EndTransaction();
            }
        }

        /// <summary>
        /// Gets the value of the correction.
        /// </summary>
        /// <typeparam name="TCorrection">Type of the correction.</typeparam>
        /// <param name="property">The correction property.</param>
        /// <returns>Returns the property's value.</returns>
        public object GetValue<TCorrection>(System.Linq.Expressions.Expression<Func<TCorrection, object>> property) 
            where TCorrection : IBaseCorrection
        {
            string propertyName = PropertyChangedExtension.GetPropertyNameFromExpression(property);
            return this.GetValue<TCorrection>(propertyName);
        }

        /// <summary>
        /// Gets the value of the correction.
        /// </summary>
        /// <typeparam name="TCorrection">Type of the correction.</typeparam>
        /// <param name="propertyName">The correction property name.</param>
        /// <returns>Returns the property's value.</returns>
        private object GetValue<TCorrection>(string propertyName) where TCorrection : IBaseCorrection
        {
            return this.parameters.GetCorrectionParameter<TCorrection>(propertyName).GetValue();
        }

        /// <summary>
        /// Removes the value of the correction.
        /// </summary>
        /// <typeparam name="TCorrection">Type of the correction.</typeparam>
        /// <param name="property">The correction property.</param>
        public void RemoveValue<TCorrection>(System.Linq.Expressions.Expression<Func<TCorrection, object>> property) 
            where TCorrection : IBaseCorrection
        {
            // A null value goes through the removal path of SetValue, which also propagates the
            // removal to the selection.
            this.SetValue<TCorrection>(property, null, true, true);
        }

        /// <summary>
        /// Attempts to get value of feedback property.
        /// </summary>
        /// <typeparam name="TCorrection">Type of the correction.</typeparam>
        /// <param name="property">The property.</param>
        /// <param name="value">The value.</param>
        /// <returns>
        /// Returns true if value is defined.
        /// </returns>
        public bool TryGetFeedbackValue<TCorrection>(System.Linq.Expressions.Expression<Func<TCorrection, object>> property, out object value) 
            where TCorrection : IBaseCorrection
        {
            // feedbackParameters is replaced as a whole by UpdateFeedbackValues, so reads take the
            // same lock to avoid seeing a half-swapped reference.
            lock (this.feedbackParametersLock)
            {
                return this.feedbackParameters.GetCorrectionParameter(property).TryGetValue(out value);
            }
        }

        /// <summary>
        /// Determines whether has feedback property value.
        /// </summary>
        /// <typeparam name="TCorrection">Type of the correction.</typeparam>
        /// <param name="property">The property.</param>
        /// <returns>
        ///   <c>true</c> if the value is defined; otherwise, <c>false</c>.
        /// </returns>
        public bool HasFeedbackValue<TCorrection>(System.Linq.Expressions.Expression<Func<TCorrection, object>> property) 
            where TCorrection : IBaseCorrection
        {
            lock (this.feedbackParametersLock)
            {
                return this.feedbackParameters.GetCorrectionParameter(property).HasValue;
            }
        }

        /// <summary>
        /// Gets the value or default.
        /// </summary>
        /// <typeparam name="TCorrection">Type of the correction.</typeparam>
        /// <typeparam name="TPropertyType">Type of the property.</typeparam>
        /// <param name="property">The correction property.</param>
        /// <returns>Returns the property's value or null.</returns>
        /// <exception cref="System.Collections.Generic.KeyNotFoundException">Parameter not found and no default value defined</exception>
        public TPropertyType GetValueOrDefault<TCorrection, TPropertyType>(System.Linq.Expressions.Expression<Func<TCorrection, object>> property) 
            where TCorrection : IBaseCorrection
        {
            // An explicit null value falls back to the default; a result that is still null throws
            // instead of returning default(TPropertyType). A wrong TPropertyType throws
            // InvalidCastException at the cast.
            object value = this.parameters.GetCorrectionParameter(property).GetValue();
            if (value == null && this.HasDefaultValue(property))
            {
                value = this.GetDefaultValue(property);
            }

            if (value == null)
            {
                throw new KeyNotFoundException("Parameter not found and no default value defined");
            }

            return (TPropertyType)value;
        }

        /// <summary>
        /// Resets the specified correction.
        /// </summary>
        /// <typeparam name="TCorrection">The type of the t correction.</typeparam>
        public void ResetCorrection<TCorrection>() where TCorrection : IBaseCorrection
        {
            // Where never returns null, so a correction type with no parameters gives an empty
            // loop rather than the KeyNotFoundException.
            IEnumerable<ICorrectionParameter> corrections = this.parameters.GetCorrection().Where(p => p.CorrectionType == typeof(TCorrection));
            if (corrections == null)
            {
                throw new KeyNotFoundException("Couldn't find correction " + typeof(TCorrection).FullName);
            }

            foreach (ICorrectionParameter cp in corrections)
            {
                // Activation parameters are skipped, so resetting a correction restores its values
                // to the defaults without switching the correction on or off.
                if (!cp.IsCorrectionActivation && cp.HasDefaultValue)
                {
                    // Each call opens its own transaction, so resetting a correction can give one
                    // undo step per property.
                    this.SetValue<TCorrection>(cp.PropertyName, cp.GetDefaultValue());
                }
            }
        }

        /// <summary>
        /// Determines whether the specified property has value.
        /// </summary>
        /// <typeparam name="TCorrection">Type of the correction.</typeparam>
        /// <param name="property">The correction property.</param>
        /// <returns>
        /// Boolean that indicates if the property has value or not.
        /// </returns>
        public bool HasValue<TCorrection>(System.Linq.Expressions.Expression<Func<TCorrection, object>> property) 
            where TCorrection : IBaseCorrection
        {
            return this.parameters.GetCorrectionParameter(property).HasValue;
        }

        /// <summary>
        /// Determines whether the correction property has default value.
        /// </summary>
        /// <typeparam name="TCorrection">Type of the correction.</typeparam>
        /// <param name="property">The correction property.</param>
        /// <returns>
        /// Boolean that indicates if the property has a default value or not.
        /// </returns>
        public bool HasDefaultValue<TCorrection>(System.Linq.Expressions.Expression<Func<TCorrection, object>> property) 
            where TCorrection : IBaseCorrection
        {
            return this.parameters.GetCorrectionParameter(property).HasDefaultValue;
        }

        /// <summary>
        /// Determines whether the correction is active.
        /// </summary>
        /// <typeparam name="TCorrection">Type of the correction.</typeparam>
        /// <returns>Boolean that indicates if the correction is active or not.</returns>
        public bool IsCorrectionActive<TCorrection>() where TCorrection : IBaseCorrection
        {
            ICorrectionParameter parameter = this.parameters.GetCorrectionActivation<TCorrection>();
            if (parameter == null)
            {
                return false;
            }

            // Only the presence of a value counts as active; the stored value itself is never
            // read, so an activation set to false still counts as active.
            return parameter.HasValue;
        }

        /// <summary>
        /// Gets the default value of the correction.
        /// </summary>
        /// <typeparam name="TCorrection">Type of the correction.</typeparam>
        /// <param name="property">The correction property.</param>
        /// <returns>Returns the property's default value.</returns>
        public object GetDefaultValue<TCorrection>(System.Linq.Expressions.Expression<Func<TCorrection, object>> property) 
            where TCorrection : IBaseCorrection
        {
            return this.parameters.GetCorrectionParameter(property).GetDefaultValue();
        }

        /// <summary>
        /// Gets the value validator.
        /// </summary>
        /// <typeparam name="TCorrection">The type of the correction.</typeparam>
        /// <param name="property">The correction property.</param>
        /// <returns>
        /// Returns the value validator of value previously set.
        /// </returns>
        public IAppKitValueValidator GetValueValidator<TCorrection>(
            System.Linq.Expressions.Expression<Func<TCorrection, object>> property) where TCorrection : IBaseCorrection
        {
            return this.parameters.GetCorrectionParameter(property).GetValueValidator();
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Every subscription made in the constructor and in InitSourceItemState is removed
            // here; otherwise the service and the image would keep this controller alive.
            this.activationService.Reloaded -= this.ActivationServiceReloaded;
            IDopItem picture = this.Source.AssociatedItem;
            if (picture != null)
            {
                var image = picture.Source as IDopSingleSource;
                if (image != null)
                {
                    image.CafStatusChanged -= this.CafStatusChanged;
                    image.MetadataChanged -= this.MetadataChanged;
                }
            }

            this.parameters.ValueChanged -= this.OnValueChangedAppendTransaction;
        }

        /// <summary>
        /// Applies the correction settings.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <param name="propagateToSelection">if set to <c>true</c> [propagate to selection].</param>
        public void ApplyCorrectionSettings(ICorrectionSettings settings, bool propagateToSelection)
        {
            try
            {
                ICustomizeContext[] toPropagate = this.GetCustomizeContextsToPropagateTo(propagateToSelection);
                this.BeginTransaction(toPropagate.Select(x => x.Controller).ToArray());

                // The flag is cleared in the finally block, so observers see it set only while the
                // settings are applied and validated.
                this.IsApplyingSettings = true;
                this.correctionSettingsService.ApplyCorrectionSettings(settings, this.parameters, false);

                this.correctionSettingsService.ValidateSettings(
                                this.parameters,
                                this.Source.AssociatedItem, ValidatorCompatibility.WhenApplyingPreset);

                // only one propagation depth
                foreach (ICustomizeContext context in toPropagate)
                {
                    context.Controller.ApplyCorrectionSettings(settings, false);
                }
            }
            finally
            {
                this.IsApplyingSettings = false;
                this.EndTransaction();
                // SettingsApplied is raised after EndTransaction, even when applying throws, so
                // listeners can rely on always getting it.
                this.RaiseSettingsApplied();
            }
        }

        /// <summary>
        /// Updates the feedback values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="updateSource">The update source.</param>
        public void UpdateFeedbackValues(IDictionary<string, object> values, UpdateSource updateSource)
        {
            // Changed feedback properties are grouped by correction type. For example, two
            // properties of one correction and one of another give two keys with lists of two and
            // one names.
            var dic = new Dictionary<Type, List<string>>();
            lock (this.feedbackParametersLock)
            {
                // The whole feedback set is replaced rather than merged, so properties missing
                // from values are cleared.
                this.feedbackParameters = this.correctionSettingsService.GetFeedbackParameters(values);

                foreach (var coorection in this.feedbackParameters.GetCorrection())
                {
                    List<string> props;
                    if (!dic.TryGetValue(coorection.CorrectionType, out props))
                    {
                        props = new List<string>();
                        dic.Add(coorection.CorrectionType, props);
                    }

                    props.Add(coorection.PropertyName);
                }
            }

            // The event is raised outside the lock, so a handler that reads feedback values cannot
            // deadlock against this thread.
            this.OnFeebackValueChanged(dic, updateSource);
        }

        /// <summary>
        /// Called when in preset included state changed.
        /// </summary>
        /// <typeparam name="TCorrection">The type of the correction.</typeparam>
        /// <param name="value">if set to <c>true</c> [value].</param>
        public void OnInPresetIncludedStateChanged<TCorrection>(bool value)
        {
            Action<Type, bool> handler = this.InPresetIncludedStateChanged;
            if (handler != null)
            {
                handler(typeof(TCorrection), value);
            }
        }

        /// <summary>
        /// Determines whether [is in preset included] [the specified correction type].
        /// </summary>
        /// <typeparam name="TCorrection">The type of the correction.</typeparam>
        /// <returns>
        ///     <c>true</c> if [is in preset included] [the specified correction type]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsInPresetIncluded<TCorrection>()
        {
            RetrieveInPresetIncludedStateHandler retrieve = this.RetrieveInPresetIncludedState;
            if (retrieve != null)
            {
                bool state = false;
                // Handlers can set state by reference; with several handlers, the last one to
                // write it decides the result, and false is used when none writes it.
                retrieve(typeof(TCorrection), ref state);
                return state;
            }

            return false;
        }

        /// <summary>
        /// Sets the default value if missing.
        /// </summary>
        /// <typeparam name="TCorrection">Type of the correction.</typeparam>
        public void SetDefaultValuesIfMissing<TCorrection>() where TCorrection : IBaseCorrection
        {
            // The transaction propagates to the selection by default, so the selected controllers
            // also open and close a transaction around this change.
            using (this.OpenTransaction())
            {
                this.parameters.SetDefaultValuesIfMissing<TCorrection>();
            }
        }

        /// <summary>
        /// Removes the parameters.
        /// </summary>
        /// <typeparam name="TCorrection">Type of the correction.</typeparam>
        public void RemoveParameters<TCorrection>() where TCorrection : IBaseCorrection
        {
            using (this.OpenTransaction())
            {
                this.parameters.RemoveParameters<TCorrection>();
            }
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public void Reset()
        {
            using (this.OpenTransaction())
            {
                foreach (ICorrectionParameter parameter in this.parameters.GetCorrection())
                {
                    // All the removals sit in one transaction, so a single undo restores the whole
                    // reset.
                    parameter.RemoveValue();
                }
            }
        }

        /// <summary>
        /// Resets the feedback values.
        /// </summary>
        public void ResetFeedbackValues()
        {
            lock (this.feedbackParametersLock)
            {
                this.feedbackParameters = this.correctionSettingsService.GetFeedbackParameters(new Dictionary<string, object>());
            }
        }

        /// <summary>
        /// Updates the state of the source item.
        /// </summary>
        private void UpdateSourceItemState()
        {
            // clear metadata flags and ProcessingFlags
            this.SourceItemState &= ~SourceItemState.HasCaf;
            // Both missing-information flags are cleared first so that recomputing them cannot
            // leave a stale flag set; all other flags are kept.
            this.SourceItemState &= ~SourceItemState.IsCalibrated;
            IDopItem picture = this.Source.AssociatedItem;
            if (picture == null)
            {
                return;
            }

            var image = picture.Source as IDopSingleSource;
            if (image != null)
            {
                bool bodyProfileEnabled = image.Metadata != null && image.Metadata.IsBodyAllowed;
                // The non-short-circuit & still evaluates both operands; the flag is set only when
                // both are true.
                if (image.HasInstalledCaf & bodyProfileEnabled)
                {
                    this.SourceItemState |= SourceItemState.HasCaf;
                }

                if (image.Metadata != null && image.Metadata.IsBodyCalibrated)
                {
                    this.SourceItemState
                        |= SourceItemState.IsCalibrated;
                }
            }
        }

        /// <summary>
        /// Initializes the state of the source item.
        /// </summary>
        private void InitSourceItemState()
        {
            IDopItem picture = this.Source.AssociatedItem;
            if (picture == null)
            {
                // A source with no associated item is treated as a preset and gets no image flags
                // or event subscriptions.
                this.SourceItemState = SourceItemState.NoSourceItem;
                return;
            }

            this.SourceItemState = SourceItemState.HasSourceItem;
            if (picture.HasMetadata)
            {
                this.SourceItemState |= SourceItemState.HasMetadata;
                var metadata = ((IDopMetadataHolder)picture.Source).Metadata;
                // Exactly one of IsRaw or IsNotRaw is set whenever metadata exists.
                this.SourceItemState |= metadata.IsRaw ? SourceItemState.SourceItemRaw : SourceItemState.SourceItemRgb;
                if (picture.Source.CannotProcessReason == null)
                {
                    this.SourceItemState |= SourceItemState.IsSupportedSourceItem;
                }

                if (metadata.IsCreatedByLandeZa)
                {
                    this.SourceItemState |= SourceItemState.IsCreatedByLandeZa;
                }

                if (metadata.IsBodyAllowed)
                {
                    this.SourceItemState |= SourceItemState.IsSupportedBody;
                }

                if (metadata.IsMultiFrame)
                {
                    this.SourceItemState |= SourceItemState.IsMultiFrame;
                }

                var image = picture.Source as IDopSingleSource;
                if (image != null)
                {
                    // These subscriptions are made only for single-source images with metadata,
                    // and Dispose removes them.
                    image.CafStatusChanged += this.CafStatusChanged;
                    image.MetadataChanged += this.MetadataChanged;

                    this.UpdateSourceItemState();
                }
            }
            else
            {
                this.SourceItemState |= SourceItemState.NoMetadata;
            }
        }

        /// <summary>
        /// Metadatas the changed.
        /// </summary>
        /// <param name="metadata">The metadata.</param>
        private void MetadataChanged(IDOPMetadata metadata)
        {
            this.UpdateSourceItemState();
            this.OnSourceItemStateChanged();
        }

        /// <summary>
        /// Cafs the status changed.
        /// </summary>
        /// <param name="source">The source.</param>
        private void CafStatusChanged(IDopSingleSource source)
        {
            this.UpdateSourceItemState();

            this.OnSourceItemStateChanged();

            // force preview
            if (this.customizeContextService.Context != null)
            {
                // A change in status is followed by a processing request on the current context,
                // so the preview is rebuilt with the new state.
                this.customizeContextService.Context.RequestProcessing();
            }
        }

        /// <summary>
        /// Called when [source item information changed].
        /// </summary>
        private void OnSourceItemStateChanged()
        {
            Action handler = this.SourceItemStateChanged;
            if (handler != null)
            {
                handler();
            }
        }

        /// <summary>
        /// Called when [value changed append transaction].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PelveNex.CorrectionEngine.Settings.ValueChangedEventArgs"/> instance containing the event data.</param>
        private void OnValueChangedAppendTransaction(ICorrectionParameter sender, PelveNex.CorrectionEngine.Settings.ValueChangedEventArgs e)
        {
            // The change is recorded before listeners are notified, so a listener that makes
            // further changes appends them after this one in the same transaction.
            this.transactionManager.AppendToTransaction(sender, e);
            this.OnValueChanged(sender.CorrectionType, sender.PropertyName, false);
        }

        /// <summary>
        /// Called when [value changed].
        /// </summary>
        /// <param name="correctionType">Type of the correction.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="isUndoRedoTransaction">if set to <c>true</c> [is undo redo transaction].</param>
        private void OnValueChanged(Type correctionType, string propertyName, bool isUndoRedoTransaction)
        {
            ValueChangedHandler handler = this.ValueChanged;
            if (handler != null)
            {
                handler(correctionType, propertyName, isUndoRedoTransaction);
            }
        }

        /// <summary>
        /// Called when [feeback value changed].
        /// </summary>
        /// <param name="param">The parameter.</param>
        /// <param name="updateSource">The update source.</param>
        private void OnFeebackValueChanged(Dictionary<Type, List<string>> param, UpdateSource updateSource)
        {
            FeedbackValuesChangedHandler handler = this.FeedbackValuesChanged;
            if (handler != null)
            {
                handler(param, updateSource);
            }
        }

        /// <summary>
        /// Raises the begin settings changed.
        /// </summary>
        private void RaiseBeginSettingsChanged()
        {
            // Begin and end notifications are sent only when the settings object supports them;
            // otherwise the changes stay silent at the settings level.
            if (this.parameters.CorrectionSettings is ICorrectionSettingsNotifier)
            {
                ((ICorrectionSettingsNotifier)this.parameters.CorrectionSettings).RaiseBeginSettingsChanged();
            }
        }

        /// <summary>
        /// Raises the end settings changed.
        /// </summary>
        private void RaiseEndSettingsChanged()
        {
            if (this.parameters.CorrectionSettings is ICorrectionSettingsNotifier)
            {
                ((ICorrectionSettingsNotifier)this.parameters.CorrectionSettings).RaiseEndSettingsChanged();
            }
        }

        /// <summary>
        /// Activations the service reloaded.
        /// </summary>
        private void ActivationServiceReloaded()
        {
            this.UpdateSourceItemState();
            this.OnSourceItemStateChanged();
        }

        /// <summary>
        /// Called when apply settings is finished.
        /// </summary>
        private void RaiseSettingsApplied()
        {
            var handler = this.SettingsApplied;
            if (handler != null)
            {
                handler();
            }
        }

        /// <summary>
        /// Gets all customize context affected by setting changed on this controller.
        /// </summary>
        /// <param name="propagateToSelection">if set to <c>true</c> [include all selection].</param>
        /// <returns>
        /// Array of all concerned customize context.
        /// </returns>
        private ICustomizeContext[] GetCustomizeContextsToPropagateTo(bool propagateToSelection)
        {
            // Propagation is allowed only for an image item that has a processing status other
            // than the default and is not being edited as a preset.
            if (propagateToSelection && this.CanPropagate())
            {
                return this.GetCustomizeContextsExceptCurrent();
            }

            return new ICustomizeContext[0];
        }

        /// <summary>
        /// Gets all customize context affected by setting changed on this controller except the current one.
        /// </summary>
        /// <returns>
        /// Array of all concerned customize context.
        /// </returns>
        private ICustomizeContext[] GetCustomizeContextsExceptCurrent()
        {
            // This controller is excluded so that propagation never calls back into itself.
            return this.customizeContextService.GetSelectedItemsContexts()
                .Where(x => x.Controller != this).ToArray();
        }

        /// <summary>
        /// Determines whether this instance can propagate correction settings changed on other items.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can propagate; otherwise, <c>false</c>.
        /// </returns>
        private bool CanPropagate()
        {
            return !(this.Source is IPresetEdition)
                && this.Source.AssociatedItem != null
                && this.Source.AssociatedItem.ProcessingStatus != default(BatchStatus);
        }

        /// <summary>
        /// Called when [value changed].
        /// </summary>
        /// <param name="selectionControllers">The selection controllers.</param>
        private void BeginTransaction(ICorrectionSettingsController[] selectionControllers)
        {
            // The settings-changed begin notification is raised only when the outermost
            // transaction opens, at count zero, so nested begins do not raise it again.
            if (this.transactionManager.BeginTransaction(selectionControllers) == 0)
            {
                this.RaiseBeginSettingsChanged();
            }

            foreach (ICorrectionSettingsController controller in selectionControllers)
            {
                controller.BeginTransaction(false);
            }
        }

        /// <summary>
        /// Opens the transaction.
        /// </summary>
        /// <returns>an <see cref="IDisposable"/> instance that will end the transaction</returns>
        public IDisposable OpenTransaction()
        {
            // The returned object must be disposed to balance the count; using blocks do this even
            // when the body throws.
            return new TransactionHelper(this);
        }

        /// <summary>
        /// Helper for a transaction
        /// </summary>
        private class TransactionHelper : IDisposable
        {
            /// <summary>
            /// The controller.
            /// </summary>
            private readonly ICorrectionSettingsController controller;

            /// <summary>
            /// Initializes a new instance of the <see cref="TransactionHelper"/> class.
            /// </summary>
            /// <param name="controller">The controller.</param>
            public TransactionHelper(ICorrectionSettingsController controller)
            {
                this.controller = controller;
                // The public BeginTransaction is called with its default, so this transaction
                // propagates to the current selection.
                controller.BeginTransaction();
            }

            /// <summary>
            /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
            /// </summary>
            public void Dispose()
            {
                controller.EndTransaction();
            }
        }

        /// <summary>
        /// Represents an empty customize context source.
        /// </summary>
        private class EmptyCustomizeContextSource : ICustomizeContextSource
        {
            /// <summary>
            /// The empty correction settings
            /// </summary>
            private readonly ICorrectionSettings emptyCorrectionSettings = new CorrectionSettings();
            
            /// <summary>
            /// Gets the associated picture.
            /// </summary>
            public IDopItem AssociatedItem
            {
                get
                {
                    // With no associated item, the empty controller is classed as a preset and
                    // CanPropagate is false for it.
                    return null;
                }
            }

            /// <summary>
            /// Gets the correction settings.
            /// </summary>
            public ICorrectionSettings SourceSettings
            {
                get
                {
                    return this.emptyCorrectionSettings;
                }
            }

            /// <summary>
            /// Called on rotation changed.
            /// </summary>
#pragma warning disable 67
            public event Action RotationChanged;
#pragma warning restore 67
        }
    }
}
