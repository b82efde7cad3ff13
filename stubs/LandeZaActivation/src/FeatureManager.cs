// Stand-in for the LandeZaActivation licence manager (outside the tree): it names this computer
// in licence requests (host id) for the licences folder it is given. It grants nothing (see
// Activation.cs).
using System;
using System.Security.Cryptography;
using System.Text;

namespace LandeZaActivation
{
    public sealed class FeatureManager
    {
        public FeatureManager(string licensesFolderPath)
        {
            LicensesFolderPath = licensesFolderPath;
        }

        public string LicensesFolderPath { get; private set; }

        /// <summary>
        /// An id of this computer for the licence server: the first 8 bytes of a SHA-1 of the
        /// machine name, in hexadecimal.
        /// </summary>
        public string GetHostId()
        {
            using (var sha1 = SHA1.Create())
            {
                byte[] hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName));
                return BitConverter.ToString(hash, 0, 8).Replace("-", string.Empty);
            }
        }
    }
}
