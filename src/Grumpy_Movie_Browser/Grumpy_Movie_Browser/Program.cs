/*
 * Starts the Windows XAML application with App on a single-threaded apartment thread, as XAML
 * requires.
 */
namespace Grumpy_Movie_Browser;

public static class Program
{
    [global::System.STAThreadAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 10.0.26100.7705")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    static void Main(string[] args)
    {
        global::Windows.UI.Xaml.Application.Start((p) => new App());
    }
}
