using System.Runtime.CompilerServices;

// DopCor.exe (032) overrides the module paths through ProfilesConfig.SetProfileConfig.
[assembly: InternalsVisibleTo("DopCor")]
