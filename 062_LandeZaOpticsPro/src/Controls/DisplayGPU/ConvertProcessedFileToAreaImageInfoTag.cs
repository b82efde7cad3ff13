using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;

namespace LandeZa.OpticsPro.Controls.DisplayGPU
{
  /// <summary>
  /// Converter for the area image info tag. A value that is not an item yields null. A null value
  /// yields the AsShot label.
  /// </summary>
  public class ConvertProcessedFileToAreaImageInfoTag : IValueConverter
  {
    #region Implementation of IValueConverter

    /// <summary>
    /// Converts a value. 
    /// </summary>
    /// <returns>
    /// A converted value. If the method returns null, the valid null value is used.
    /// </returns>
    /// <param name="value">The value produced by the binding source.</param><param name="targetType">The type of the binding target property.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // A null value still reaches MakeProofName, which returns the AsShot resource for it.
      IDopItem dataItem = value as IDopItem;
      if (dataItem == null && value != null)
      {
        return null;
      }
      return ProcessedFileToMultiProofLabelConverter.MakeProofName(dataItem);
    }

    /// <summary>
    /// Converts a value. 
    /// </summary>
    /// <returns>
    /// A converted value. If the method returns null, the valid null value is used.
    /// </returns>
    /// <param name="value">The value that is produced by the binding target.</param><param name="targetType">The type to convert to.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // One-way bindings only; converting back always throws.
      throw new NotSupportedException();
    }

    #endregion
  }

  /// <summary>
  /// Label converter. Unlike the tag converter, a non-item value yields an empty string instead of
  /// null.
  /// </summary>
  public class ProcessedFileToMultiProofLabelConverter : IValueConverter
    {
        #region Constants
        /// <summary>
        /// Joins two values with " - ". For example, "IMG_1" and "2" give "IMG_1 - 2".
        /// </summary>
        private const string ImagePlusOutputFormat = "{0} - {1}";
        #endregion

        #region public
        /// <summary>
        /// Gives an empty string for a null item, otherwise the item's name.
        /// </summary>
        public static string MakeImagePlusCopyName(IDopItem item)
        {
            if (item == null)
            {
                return string.Empty;
            }

            return item.Name;
        }

        /// <summary>
        /// Only a null item gets the AsShot resource. Any item gets the fixed text below.
        /// </summary>
        public static string MakeProofName(IDopItem item)
        {
            if (item == null)
                return PelveNex.UI.Properties.Resources.AsShot;
            return "No Name ???";
        }
        #endregion

        #region Implementation of IValueConverter
        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <param name="value">The value produced by the binding source.</param><param name="targetType">The type of the binding target property.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            IDopItem dataItem = value as IDopItem;
            if (dataItem == null)
            {
                if (value != null)
                    return String.Empty;
                return MakeProofName(null);
            }
            
            return MakeProofName(dataItem);
        }

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <param name="value">The value that is produced by the binding target.</param><param name="targetType">The type to convert to.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way bindings only; converting back always throws.
            throw new NotSupportedException();
        }
        #endregion
    }
}
