/*
 * Holds the two resource keys, view and items-panel template, that LandeZaListView looks up when
 * switching views.
 */
namespace LandeZa.OpticsPro.Controls
{
    public class OneViewInfo
    {
        public string ResourceName { get; private set; }
        public string TemplateName { get; private set; }

     

        public OneViewInfo(string resName, string tplName)
        {
            this.ResourceName = resName;
            this.TemplateName = tplName;
        }

    }
}
