using System.Runtime.CompilerServices;

// DopCor.exe (032) overrides the module paths through ProfilesConfig.SetProfileConfig.
[assembly: InternalsVisibleTo("DopCor")]

// The tests read the network connection helper's rule on interfaces they describe.
[assembly: InternalsVisibleTo("LandeZa.OpticsPro.DopCommon.Tests")]
