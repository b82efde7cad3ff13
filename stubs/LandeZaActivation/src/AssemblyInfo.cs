// Stand-in for LandeZaActivation.dll: only the tests named here may set another state
// (Restrictions.cs TestGrant).
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("DopActivation.Tests")]
