using System.Windows;

using Solvanex.UI.Helpers;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.UI
{
  /// <summary>
  /// The visual tree searches of <see cref="UIHelper" />, called on the element they start from.
  /// </summary>
  internal static class DependencyObjectExtensions
  {
    public static T FindParent<T>(this DependencyObject source) where T : DependencyObject
    {
      return UIHelper.FindParent<T>(source);
    }

    /// <summary>
    /// The first child of type <typeparamref name="T" />, or the one named <paramref name="childName" />.
    /// </summary>
    public static T FindChild<T>(this DependencyObject parent, string childName) where T : DependencyObject
    {
      return UIHelper.FindChild<T>(parent, childName);
    }
  }
}
