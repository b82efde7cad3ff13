/*
 * Ordered list of wizard pages, exposed by exporters as ExportGUI.
 */
using System.Collections.Generic;

namespace LandeZa.OpticsPro.Export
{
    public class Wizard : List<IWizardPage>
    {
    }
}
