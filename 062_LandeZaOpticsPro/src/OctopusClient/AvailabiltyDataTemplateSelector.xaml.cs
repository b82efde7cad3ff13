/*
 * Picks templateAvailable for a OneLensInfo item whose OneCafInfoList has an entry with Body equal
 * to ConcernedBody. Any other item, including items of other types, gets templateNotAvailable.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace LandeZa.OpticsPro.OctopusClient
{
  public class AvailabiltyDataTemplateSelector : DataTemplateSelector
  {
    /// <summary>
    /// Body value to look for; it is compared with ==, so a null value matches only null bodies.
    /// </summary>
    public string ConcernedBody;

    public override System.Windows.DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
    {
      var listView = item as OneLensInfo;
      var framework = container as System.Windows.FrameworkElement;

      if (listView != null)
      {
        foreach (var oneCafInfo in listView.OneCafInfoList)
        {
          if (oneCafInfo.Body == ConcernedBody)
          {
            return framework.FindResource("templateAvailable") as System.Windows.DataTemplate;
          }
        }
      }
      return framework.FindResource("templateNotAvailable") as System.Windows.DataTemplate;
    }
  }
}
