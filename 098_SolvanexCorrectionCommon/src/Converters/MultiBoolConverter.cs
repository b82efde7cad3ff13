/*
 * Combines several bound boolean values into one for a WPF multi-binding, using AND or OR as
 * chosen by a MultiBoolMode passed as the converter parameter; it converts one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Solvanex.Correction.Common.Converters
{
  public class MultiBoolConverter: IMultiValueConverter
  {
    #region Instance field

    public static MultiBoolConverter Instance = new MultiBoolConverter();

    #region enum

    public enum MultiBoolMode
    {
      And,
      Or
    }

    #endregion enum

    #endregion Instance field

    #region IMultiValueConverter implementation

    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      if (parameter == null)
      {
        throw new ArgumentException("Please specify MultiBoolMode as parameter");
      }

      MultiBoolMode mode = (MultiBoolMode) parameter;

      // The result starts as the identity for the mode: true for And and false for Or. An empty
      // values array therefore yields true or false, and any other mode value leaves it false.
      bool res = mode == MultiBoolMode.And;

      foreach (object value in values)
      {
        switch (mode)
        {
          case MultiBoolMode.And:
            // Every value is cast, so a non-bool value throws even after the result is already
            // decided.
            res = res & (bool) value;
            break;

          case MultiBoolMode.Or:
            res = res | (bool) value;
            break;
        }
      }

      return res;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }

    #endregion IMultiValueConverter implementation
  }
}
