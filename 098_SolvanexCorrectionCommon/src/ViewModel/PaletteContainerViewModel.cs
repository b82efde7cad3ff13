namespace Solvanex.Correction.Common.ViewModel
{
   using System;
   using System.Windows;
   using LandeZa.OpticsPro.Interfaces;
   using PelveNex.ViewModel;
   using Mvvm.Commands;
   using View;


   /// <summary>
   /// Properties to use on the Palette container (such as button to display help), this class should be used as the DataContext for containing palette.
   /// </summary>
   public class PaletteContainerViewModel : ViewModelBase
   {
      /// <summary>
      /// The workspace service
      /// </summary>
      private readonly IWorkspaceService workspaceService;

      /// <summary>
      /// Factory Method to create the callback for the palette container view.
      /// </summary>
      private readonly Func<System.Windows.Controls.UserControl> helpControlFactoryMethod;

      /// <summary>
      /// Cache for HelpControl.
      /// </summary>
      private System.Windows.Controls.UserControl helpControl;

      /// <summary>
      /// Cache for IsHelpShowed.
      /// </summary>
      private bool isHelpVisible;

      /// <summary>
      /// Cache for IsPaletteExpanded.
      /// </summary>
      private bool isPaletteExpanded;

      /// <summary>
      /// Cache for IsHelpButtonEnabled.
      /// </summary>
      private bool isHelpButtonEnabled;

      /// <summary>
      /// Initializes a new instance of the <see cref="PaletteContainerViewModel" /> class.
      /// </summary>
      /// <param name="paletteControl">The palette control.</param>
      /// <param name="workspaceService">The workspace service.</param>
      /// <param name="helpControlFactoryMethod">The help control factory method.</param>
      /// <exception cref="System.ArgumentNullException">
      /// paletteControl
      /// or
      /// workspaceService
      /// </exception>
      public PaletteContainerViewModel(IPaletteBase paletteControl, IWorkspaceService workspaceService,
         Func<System.Windows.Controls.UserControl> helpControlFactoryMethod)
      {
         if (paletteControl == null)
         {
            throw new ArgumentNullException("paletteControl");
         }

         if (workspaceService == null)
         {
            throw new ArgumentNullException("workspaceService");
         }

         this.PaletteControl = paletteControl;
         this.workspaceService = workspaceService;
         this.helpControlFactoryMethod = helpControlFactoryMethod;

         // The help button starts in the palette's current enabled state and follows it through
         // IsEnabledChanged.
         this.IsHelpButtonEnabled = this.PaletteControl.IsEnabled;

         this.RegisterEvents();
      }

      /// <summary>
      /// Call when the viewmodel is cleared
      /// </summary>
      public override void Cleanup()
      {
         this.UnregisterEvents();

         base.Cleanup();
      }

      /// <summary>
      /// Gets the palette control (or subclass of).
      /// </summary>
      /// <value>
      /// The palette control.
      /// </value>
      public IPaletteBase PaletteControl { get; private set; }


      /// <summary>
      /// Gets an instance of the help control, this control should have the correct Viewmodel.
      /// </summary>
      /// <value>
      /// The help control.
      /// </value>
      public System.Windows.Controls.UserControl HelpControl
      {
         get
         {
            // The help control is built lazily on first display and then reused; hiding help keeps
            // the cached instance.
            if (this.IsHelpAvailable && this.isHelpVisible && this.helpControl == null)
            {
               this.helpControl = this.helpControlFactoryMethod();
            }
            return this.helpControl;
         }
      }

      /// <summary>
      /// Gets a value indicating whether this instance is help available.
      /// </summary>
      /// <value>
      ///   <c>true</c> if this instance is help available; otherwise, <c>false</c>.
      /// </value>
      public bool IsHelpAvailable
      {
         get
         {
            return this.helpControlFactoryMethod != null;
         }
      }

      /// <summary>
      /// Gets or sets a value indicating whether this instance is palette expanded.
      /// </summary>
      /// <value>
      ///   <c>true</c> if this instance is palette expanded; otherwise, <c>false</c>.
      /// </value>
      public bool IsPaletteExpanded
      {
         get
         {
            return this.isPaletteExpanded;
         }
         set
         {
            this.isPaletteExpanded = value;
            this.RaisePropertyChanged(() => this.IsPaletteExpanded);
            // Collapsing the palette also hides the help panel.
            if (!value && this.IsHelpVisible)
            {
               this.IsHelpVisible = false;
            }
         }
      }

      /// <summary>
      /// Gets a value indicating whether this instance is help button enabled.
      /// </summary>
      /// <value>
      /// <c>true</c> if this instance is help button enabled; otherwise, <c>false</c>.
      /// </value>
      public bool IsHelpButtonEnabled
      {
         get
         {
            return this.isHelpButtonEnabled;
         }
         set
         {
            this.isHelpButtonEnabled = value;
            this.RaisePropertyChanged(() => this.IsHelpButtonEnabled);
         }
      }

      /// <summary>
      /// Gets or sets a value indicating whether this instance is help visible.
      /// </summary>
      /// <value>
      ///   <c>true</c> if this instance is help shown; otherwise, <c>false</c>.
      /// </value>
      public bool IsHelpVisible
      {
         get
         {
            // Disabling the button hides help without clearing the stored request, so re-enabling
            // shows it again.
            return this.IsHelpButtonEnabled && this.isHelpVisible;
         }
         set
         {
            this.isHelpVisible = value;
            this.RaisePropertyChanged(() => this.IsHelpVisible);
            // HelpControl is re-read here so the lazy creation runs once help turns visible.
            this.RaisePropertyChanged(() => this.HelpControl);

            // Showing help expands the palette; this and the collapse rule above cannot loop
            // because each guards on the other's current value.
            if (value && !this.IsPaletteExpanded)
            {
               this.IsPaletteExpanded = true;
            }
         }
      }

      /// <summary>
      /// Registers the events.
      /// </summary>
      private void RegisterEvents()
      {
         this.PaletteControl.IsEnabledChanged += this.IsPaletteEnabledChanged;
         this.workspaceService.WorkspaceChanged += this.OnWorkspaceChanged;
      }

      /// <summary>
      /// Unregisters the events.
      /// </summary>
      private void UnregisterEvents()
      {
         this.PaletteControl.IsEnabledChanged -= this.IsPaletteEnabledChanged;
         this.workspaceService.WorkspaceChanged -= this.OnWorkspaceChanged;
      }

      private void OnWorkspaceChanged(IWorkspace workspace)
      {
         // Switching workspace always closes the help panel.
         this.IsHelpVisible = false;
      }

      /// <summary>
      /// Call when Palette is Enabled/Disabled
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
      private void IsPaletteEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
      {
         this.IsHelpButtonEnabled = (bool)e.NewValue;
         // The effective visibility depends on the button state, so it is re-notified even though
         // its field did not change.
         this.RaisePropertyChanged(() => this.IsHelpVisible);
      }
   }
}
