using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Markup;

// Information générale comportant l'assemblée se fait par le biais du jeu
// d'attributs suivant. Changez ces valeurs d'attributs pour modifier les informations
// associées à une assemblée.
[assembly: AssemblyProduct("Solvanex.Correction.Horizon")]

// Définissez sur false la valeur ComVisible pour rendre les types de cet assemblage invisibles ;
// aux composants COM. Si vous devez accéder à un type de cet assemblage depuis COM,
// définissez sur true l'attribut ComVisible pour ce type.
[assembly: ComVisible(false)]

[assembly:NeutralResourcesLanguage("en-US")]
[assembly: XmlnsDefinition("http://schemas.vendor.example/opticspro/correction/horizon", "Solvanex.Correction.Horizon.View")]
[assembly: XmlnsDefinition("http://schemas.vendor.example/opticspro/correction/horizon", "Solvanex.Correction.Horizon.ViewModel")]
