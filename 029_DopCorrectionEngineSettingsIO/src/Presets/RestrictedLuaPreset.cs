namespace DopCorrectionEngine.Settings.IO.Presets
{
  /// <summary>
  /// A restricted lua preset is a lua preset which content is adapted depending on the fact that the license enables it or not.
  /// </summary>
  public class RestrictedLuaPreset
    {
      /// <summary>
      /// Gets or sets the required products.
      /// If at least one is present and allowed to the product license, then the product operations allowed are those defined in <see cref="Preset"/>.
      /// </summary>
      /// <value>
      /// The required product.
      /// </value>
      public RequiredProduct[] RequiredProducts { get; set; }

      /// <summary>
      /// Gets or sets the preset.
      /// </summary>
      /// <value>
      /// The preset.
      /// </value>
      public LuaPreset Preset { get; set; }

      /// <summary>
      /// Defines a required product to match against the license restrictions.
      /// </summary>
      public class RequiredProduct
      {
        /// <summary>
        /// Gets or sets the name of the product.
        /// </summary>
        /// <value>
        /// The name of the product.
        /// </value>
        public string ProductName { get; set; }

        /// <summary>
        /// Gets or sets the product edition.
        /// </summary>
        /// <value>
        /// The product edition.
        /// </value>
        public string ProductEdition { get; set; }
      }
    }
}
