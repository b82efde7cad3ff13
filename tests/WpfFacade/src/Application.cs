// Test-only facade of WPF's Application (see PresentationFramework.csproj): a type name for Mono
// (the crash handling service of 010 keeps the application in a field; the program's database
// service reads Application.Current on its restart path, which no test runs: no application
// runs here, so it is null).

namespace System.Windows
{
    public class Application
    {
        public static Application Current
        {
            get { return null; }
        }
    }
}
