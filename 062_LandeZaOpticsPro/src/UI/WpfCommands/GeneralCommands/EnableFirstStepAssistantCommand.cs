using System;
using System.Windows.Input;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using LandeZa.OpticsPro.FirstSteps;

namespace LandeZa.OpticsPro.UI.WpfCommands.GeneralCommands
{
    using Services = PelveNex.Extensibility.Services;
    /// <summary>
    /// Command that can be called to enable first step assistant tips or not
    /// 
    /// Will toggle First step assitant tips. Can accept a boolean as parameter :
    ///     - If true, assistants will be displayed again at next first start of the application
    ///     - If false, assistants will never be displayed
    /// </summary>
    [ExportModuleType("EnableFirstStepAssistantCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    public class EnableFirstStepAssistantCommand : GeneralCommand
    {
        #region Overrides

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // With no parameter, enable stays false, so the command turns the assistant off.
            bool enable = false;
            if (e.Parameter != null)
            {
                string paramAsString = e.Parameter as string;
                // A string parameter is parsed as "true"/"false". Anything else is tried as a
                // boxed bool. A value that is neither aborts without changing any setting.
                if (paramAsString == null || !bool.TryParse(paramAsString, out enable))
                {
                    try
                    {
                        enable = (bool)e.Parameter;
                    }
                    catch (InvalidCastException exINvCast)
                    {
                        return;
                    }
                }                
            }

            FirstStepsManager firstStepsManager = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetService<FirstStepsManager>();
            if (enable)
            {
                // Flags are reset before enabling, so ShowCurrent finds the current tab's tip
                // marked to show again.
                firstStepsManager.ResetAllTopicsShowAgain();

                firstStepsManager.Enabled = true;

                firstStepsManager.ShowCurrent();
            }
            else
            {
                firstStepsManager.Enabled = false;
                firstStepsManager.CloseWindow();
            }
        }

        #endregion
    }
}
