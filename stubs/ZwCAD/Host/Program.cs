// Stand-in for the CAD program's executable: ZwHost.exe <drawing> [<plugin.dll> ...]
using System;
using ZwSoft.ZwCAD.ApplicationServices;

namespace ZwHost
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            CadHost.Open(args.Length > 0 ? args[0] : "Drawing1.json");
            for (int i = 1; i < args.Length; i++)
            {
                try { CadHost.LoadPlugin(args[i]); }
                catch (Exception ex) { Console.Error.WriteLine("Cannot load " + args[i] + ": " + ex); }
            }
            CadHost.RunStdin();
            return 0;
        }
    }
}
