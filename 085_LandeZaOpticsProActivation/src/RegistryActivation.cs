using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;

namespace LandeZa.OpticsPro.Activation
{
    /// <summary>
    /// What the trial registration keeps in the user's registry key of the company: the e-mail
    /// address given, offered again at the next registration.
    /// </summary>
    internal class RegistryActivation
    {
        private const string RegistrationMailValueName = "RegistrationMail";

        public string RegistrationMail
        {
            get
            {
                using (var key = Services.Helper.ServiceLocator().GetModule<IApplicationPaths>().GetRegistryUserPathLandeZa())
                {
                    return key.GetValue(RegistrationMailValueName) as string;
                }
            }
            set
            {
                using (var key = Services.Helper.ServiceLocator().GetModule<IApplicationPaths>().GetRegistryUserPathLandeZa())
                {
                    key.SetValue(RegistrationMailValueName, value ?? string.Empty);
                }
            }
        }
    }
}
