namespace Solvanex.Correction.Common.ViewModel
{
   using System;
   using LandeZa.OpticsPro.Interfaces;
   using PelveNex.CorrectionEngine.Settings.Interfaces;
   using PelveNex.Interfaces;
   using PelveNex.UI.Interfaces;
   using PelveNex.UI.Mvvm;
   using Interfaces;

   /// <summary>
   /// ViewModel base for restricted correction tool palettes.
   /// </summary>
   /// <typeparam name="TCorrection">Correction Type.</typeparam>
   public abstract class CorrectionToolPaletteRestrictedViewModelBase<TCorrection> :
      CorrectionPaletteRestrictedViewModelBase<TCorrection>, ICorrectionToolPalette
      where TCorrection : IBaseCorrection
   {
      /// <summary>
      /// Created once in the constructor and cleaned up with the palette.
      /// </summary>
      private readonly PreviewToolViewModel previewToolViewModel;

      /// <summary>
      /// Initializes a new instance of the <see cref="CorrectionToolPaletteRestrictedViewModelBase{TCorrection}"/> class.
      /// </summary>
      /// <param name="activationService">The activation service.</param>
      /// <param name="dispatcherHelper">The dispatcher helper.</param>
      /// <param name="previewToolViewModelFactory">The preview tool view model factory.</param>
      /// <param name="previewTool">The preview tool.</param>
      /// <exception cref="System.ArgumentNullException">
      /// previewToolViewModelFactory
      /// or
      /// previewTool
      /// </exception>
      protected CorrectionToolPaletteRestrictedViewModelBase(
         IActivationService activationService,
         IDispatcherHelper dispatcherHelper,
         IPreviewToolViewModelFactory
            previewToolViewModelFactory, IPreviewTool previewTool)
         : base(activationService, dispatcherHelper)
      {
         // Both arguments are checked before the factory is called so a missing dependency fails
         // at construction.
         if (previewToolViewModelFactory == null)
         {
            throw new ArgumentNullException("previewToolViewModelFactory");
         }

         if (previewTool == null)
         {
            throw new ArgumentNullException("previewTool");
         }

         this.previewToolViewModel = previewToolViewModelFactory.Create(previewTool);
      }

      /// <summary>
      /// Gets the preview tool view model.
      /// </summary>
      /// <value>
      /// The preview tool view model.
      /// </value>
      public PreviewToolViewModel PreviewToolViewModel
      {
         get
         {
            return this.previewToolViewModel;
         }
      }

      /// <inheritdoc/>
      public override void Cleanup()
      {
         // The base cleanup runs first, so the preview tool view model is still alive while the
         // palette unsubscribes.
         base.Cleanup();
         this.previewToolViewModel.Cleanup();
      }
   }
}
