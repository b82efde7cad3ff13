/*
 * Maps a boolean to an icon: true gives the preset image and false the folder image. Both are
 * loaded from application pack resources as a new BitmapImage on each call.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace LandeZa.OpticsPro.PresetManager
{
  public class ContentTypeToImage : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // The value must be a boxed bool; the cast rejects any other value.
      bool isContent = (bool)value;
      BitmapImage img = new BitmapImage();
      img.BeginInit();
      img.UriSource = new Uri(isContent ? @"pack://application:,,,/Dictionaries/Resources/preset_preset.png" : @"pack://application:,,,/Dictionaries/Resources/preset_folder.png");
      img.EndInit();
      return img;
    }

    /// <summary>
    /// Converting back always throws, so the converter only suits one-way bindings.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new Exception("The method or operation is not implemented.");
    }
  }
}
