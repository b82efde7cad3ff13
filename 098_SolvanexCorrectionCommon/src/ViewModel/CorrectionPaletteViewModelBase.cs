namespace Solvanex.Correction.Common.ViewModel
{
   using LandeZa.OpticsPro.CorrectionEngine.Settings;
   using LandeZa.OpticsPro.Interfaces;
   using PelveNex.ViewModel;

   /// <summary>
   /// Base View Model for Correction palettes
   /// </summary>
   public abstract class CorrectionPaletteViewModelBase : PaletteViewModelBase
   {
      #region Properties
      /// <summary>
      /// Gets the Active state.
      /// </summary>
      /// <value>
      /// The Active state.
      /// </value>
      public abstract bool Active { get; set; }

      /// <summary>
      /// Gets a value indicating whether [Auto state].
      /// </summary>
      /// <value>
      ///   <c>true</c> if [Auto state]; otherwise, <c>false</c>.
      /// </value>
      public abstract bool IsGlobalAuto { get; protected set; }

      /// <summary>
      /// Can the palette been Edited ?
      /// </summary>
      /// <value>
      ///   <c>true</c> if this instance is editable_; otherwise, <c>false</c>.
      /// </value>
      public abstract bool IsEditable { get; protected internal set; }

      /// <summary>
      /// Gets a value indicating whether this instance is preset edition.
      /// </summary>
      /// <value>
      /// <c>true</c> if this instance is preset edition; otherwise, <c>false</c>.
      /// </value>
      public abstract bool IsPresetEdition { get; protected internal set; }

      /// <summary>
      /// Gets or sets a value indicating whether this instance is ICP included.
      /// </summary>
      /// <value>
      /// <c>true</c> if this instance is ICP included; otherwise, <c>false</c>.
      /// </value>
      public abstract bool IsPresetIncluded { get; set; }

      /// <summary>
      /// Gets the visibility state.
      /// </summary>
      /// <value>
      /// The visibility state.
      /// </value>
      public abstract bool IsVisible { get; protected set; }

      /// <summary>
      /// Gets a value indicating whether this instance is Active visible.
      /// </summary>
      /// <value>
      /// <c>true</c> if this instance is Active visible; otherwise, <c>false</c>.
      /// </value>
      public abstract bool IsActiveVisible { get; protected set; }

      #endregion
   }
}
