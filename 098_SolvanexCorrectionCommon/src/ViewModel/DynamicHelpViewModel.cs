namespace Solvanex.Correction.Common.ViewModel
{
   using System;
   using PostSharp.Patterns.Contracts;

   /// <summary>
   /// Help view model bound to a palette view model.
   /// </summary>
   /// <typeparam name="T">Type of the palette view model.</typeparam>
   public abstract class DynamicHelpViewModel<T> : HelpViewModel
      where T : PaletteViewModelBase
   {
      /// <summary>
      /// Gets the palette view model.
      /// </summary>
      /// <value>
      /// The palette view model.
      /// </value>
      public T PaletteViewModel { get; private set; }

      /// <summary>
      /// Attaches the palette view model.
      /// </summary>
      /// <param name="viewModel">The palette view model.</param>
      /// <exception cref="System.ArgumentNullException">viewModel</exception>
      internal void Attach([NotNull] T viewModel)
      {
         // PaletteViewModel is set before OnAttached so overrides can use it.
         this.PaletteViewModel = viewModel;

         this.OnAttached();
      }

      /// <summary>
      /// Called when [attached].
      /// </summary>
      public abstract void OnAttached();

      /// <summary>
      /// Detaches the palette view model.
      /// </summary>
      internal void Detach()
      {
         // PaletteViewModel is kept after detaching; overrides must not assume it becomes null.
         this.OnDetached();
      }

      /// <summary>
      /// Called when [detached].
      /// </summary>
      public abstract void OnDetached();
   }
}
