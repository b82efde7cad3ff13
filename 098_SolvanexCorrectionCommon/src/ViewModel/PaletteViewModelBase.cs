namespace Solvanex.Correction.Common.ViewModel
{
   using System;
   using System.Collections.Generic;
   using LandeZa.OpticsPro.CorrectionEngine.Settings;
   using LandeZa.OpticsPro.Interfaces;
   using PelveNex.ViewModel;

   /// <summary>
   /// Base View Model for Correction palettes
   /// </summary>
   public abstract class PaletteViewModelBase : ViewModelBase
   {
      #region Properties/Indexers/Events
      /// <summary>
      /// Gets the Controller.
      /// </summary>
      /// <value>
      /// The Controller.
      /// </value>
      public CorrectionSettingsController Controller { get; private set; }

      /// <summary>
      /// Gets a value indicating whether this instance is initializing the controller.
      /// </summary>
      /// <value>
      ///   <c>true</c> if this instance is initializing; otherwise, <c>false</c>.
      /// </value>
      public bool IsControllerInitializing { get; private set; }
      #endregion

      #region Methods/Functions
      /// <summary>
      /// called when the controller has been initialized.
      /// </summary>
      /// <param name="newController">The new controller.</param>
      public virtual void ControllerInitialized(ICorrectionSettingsController newController)
      {
      }

      /// <summary>
      /// Called from the parent to indicate that the controller has been initialized.
      /// </summary>
      /// <param name="newController">The new controller.</param>
      internal virtual void ControllerInitializedInternal(ICorrectionSettingsController newController)
      {
         // The palette itself is told first, then each attached view model, in the order they were
         // attached.
         this.ControllerInitialized(newController);
         this.attachedViewModels.ForEach(x => x.ControllerInitialized(newController));
      }

      /// <summary>
      /// Called when the controller is about to be changed.
      /// </summary>
      /// <param name="oldController">The old controller.</param>
      public virtual void ControllerInitializing(ICorrectionSettingsController oldController)
      {
      }

      /// <summary>
      /// Call when the viewmodel is cleared
      /// </summary>
      public override void Cleanup()
      {
         // Unsubscribing needs Controller to be set; cleaning up before InitializeController would
         // throw NullReferenceException.
         this.Controller.ValueChanged -= this.ControllerValueChanged;
         base.Cleanup();
         // Attached view models are cleaned after the base, so they outlive the owner's own
         // cleanup briefly.
         this.attachedViewModels.ForEach(x => x.Cleanup());
      }
      private bool isCleanedUp;
      private readonly object cleanupLock = new object();

      /// <summary>
      /// Calls the Cleanup() if needed.
      /// </summary>
      public void CleanupIfNeeded()
      {
         // Double-checked lock runs Cleanup at most once even when called from several threads.
         if (!this.isCleanedUp)
         {
            lock (this.cleanupLock)
            {
               if (!this.isCleanedUp)
               {
                  this.Cleanup();
                  // The flag is set after Cleanup, so if Cleanup throws the next call retries.
                  this.isCleanedUp = true;
               }
            }
         }
      }

      /// <summary>
      /// Initializes the controller.
      /// </summary>
      /// <param name="controller">The controller.</param>
      public void InitializeController(ICorrectionSettingsController controller)
      {
         try
         {
            this.IsControllerInitializing = true;
            // Palettes receive the outgoing controller, which is null on the first initialization.
            this.ControllerInitializing(this.Controller);
            this.attachedViewModels.ForEach(x => x.ControllerInitializing(this.Controller));
            // The old controller's ValueChanged handler is never removed here, so re-initializing
            // keeps the old subscription alive.
            this.Controller = (CorrectionSettingsController)controller;
            this.attachedViewModels.ForEach(x => x.Controller = this.Controller);
            // Subscribing before ControllerInitializedInternal lets value changes raised during
            // setup reach the palette.
            this.Controller.ValueChanged += this.ControllerValueChanged;
            this.ControllerInitializedInternal(this.Controller);
         }
         finally
         {
            // The flag is reset in finally so a throwing initializer does not leave the palette
            // stuck in the initializing state.
            this.IsControllerInitializing = false;
         }
      }

      /// <summary>
      /// Initializes the view model.
      /// </summary>
      /// <param name="context">The context.</param>
      internal virtual void InitializeViewModel(ICustomizeContext context)
      {
         // A null context, or an idle batch item outside preset edition, gets the empty controller
         // and so a read-only palette.
         if (context == null || (context.Source.AssociatedItem != null &&
             context.Source.AssociatedItem.ProcessingStatus == BatchStatus.CannotProcess &&
             !((CorrectionSettingsController)context.Controller).IsPresetEdition))
         {
            this.InitializeController(CorrectionSettingsController.Empty);
         }
         else
         {
            this.InitializeController(context.Controller);
         }
      }


      private readonly List<PaletteViewModelBase> attachedViewModels = new List<PaletteViewModelBase>();
      protected bool Attach(PaletteViewModelBase viewModel)
      {
         // Attaching is only allowed before the first controller, because attached view models
         // receive the controller only during InitializeController.
         if (this.Controller != null)
         {
            throw new InvalidOperationException("You should not attach a viewmodel after the controller has been initialized.");
         }

         // Null and duplicate view models are rejected, returning false, so each one gets each
         // notification once.
         if (viewModel != null && !this.attachedViewModels.Contains(viewModel))
         {
            this.attachedViewModels.Add(viewModel);
            return true;
         }

         return false;
      }


      /// <summary>
      ///  Handles ValueChanged event for this Controller.
      /// </summary>
      /// <param name="correctionType">Type of the correction.</param>
      /// <param name="propertyName">Name of the property that has been changed.</param>
      internal protected virtual void ControllerValueChanged(Type correctionType, string propertyName, bool isUndoRedoTransaction)
      {
         // The undo/redo flag is dropped; overrides of the two-argument handler cannot tell undo
         // from a normal edit.
         this.ControllerValueChanged(correctionType, propertyName);
         this.attachedViewModels.ForEach(x => x.ControllerValueChanged(correctionType, propertyName));
      }

      /// <summary>
      /// Handles ValueChanged event for this Controller.
      /// </summary>
      /// <param name="correctionType">Type of the correction.</param>
      /// <param name="propertyName">Name of the property that has been changed.</param>
      protected virtual void ControllerValueChanged(Type correctionType, string propertyName)
      {
      }

      #endregion

      #region Constructors

      /// <summary>
      /// Initializes a new instance of the <see cref="PaletteViewModelBase"/> class.
      /// </summary>
      protected PaletteViewModelBase()
      {
      }

      #endregion
   }
}
