// Stand-in for LandeZaActivation's strong-name check (outside the tree): it finds no signature
// valid, whatever the file and the expected public-key token.
namespace LandeZaActivation.Helpers
{
    public static class AssemblyValidator
    {
        public static bool ValidateStrongNameSignature(string assemblyPath, byte[] publicKeyToken)
        {
            return false;
        }
    }
}
