namespace Solvanex.Correction.Common.ViewModel
{
   using System;
   using PelveNex.CorrectionEngine.Settings.Interfaces;
   using PelveNex.UI.Interfaces;
   using PelveNex.UI.Mvvm;
   using Interfaces;

   /// <summary>
   /// ViewModel base for correction Control palettes.
   /// </summary>
   /// <typeparam name="TCorrection">Correction Type.</typeparam>
   public abstract class CorrectionToolPaletteViewModelBase<TCorrection> : CorrectionPaletteViewModelBase<TCorrection>, ICorrectionToolPalette
      where TCorrection : IBaseCorrection
   {

      /// <summary>
      /// Owned by this palette: created from the factory here and cleaned up in Cleanup.
      /// </summary>
      private readonly PreviewToolViewModel previewToolViewModel;

      /// <summary>
      /// Initializes a new instance of the <see cref="CorrectionToolPaletteViewModelBase{TCorrection}"/> class.
      /// </summary>
      /// <param name="previewToolViewModelFactory">The preview tool view model factory.</param>
      /// <param name="previewTool">The preview tool.</param>
      /// <exception cref="System.ArgumentNullException">
      /// previewToolViewModelFactory
      /// or
      /// previewTool
      /// </exception>
      protected CorrectionToolPaletteViewModelBase(IPreviewToolViewModelFactory
         previewToolViewModelFactory, IPreviewTool previewTool)
         : base()
      {
         if (previewToolViewModelFactory == null)
         {
            throw new ArgumentNullException("previewToolViewModelFactory");
         }

         if (previewTool == null)
         {
            throw new ArgumentNullException("previewTool");
         }

         // The factory is called only after both null checks pass.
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
         // The preview tool view model is cleaned after the palette, mirroring the restricted
         // variant.
         base.Cleanup();
         this.previewToolViewModel.Cleanup();
      }
   }
}
