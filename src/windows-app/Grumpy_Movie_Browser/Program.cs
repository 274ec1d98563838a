namespace Grumpy_Movie_Browser;

public static class Program
{
    [global::System.STAThreadAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 10.0.26100.7705")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    static void Main(string[] args)
    {
        Microsoft.UI.Xaml.Application.Start((p) => {
            var context = new Microsoft.UI.Dispatching.DispatcherQueueSynchronizationContext(Microsoft.UI.Dispatching.DispatcherQueue.GetForCurrentThread());
            global::System.Threading.SynchronizationContext.SetSynchronizationContext(context);
            new App();
        });
    }
}
