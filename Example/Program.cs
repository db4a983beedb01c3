// The example: starts the game at scene 0 and reads commands from stdin (see Host.Help).
//   dotnet run --project Example [-- --data DIR]
// DIR is the phone's persistentDataPath (default: Example/save beside this file's project).
using System;
using System.IO;

public static class Program
{
    public static int Main(string[] args)
    {
        string root = FindRoot();
        string data = Path.Combine(root, "Example", "save");
        for (int i = 0; i + 1 < args.Length; i++) if (args[i] == "--data") data = args[i + 1];
        Host.Start(Path.Combine(root, "Assets"), data);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try { if (!Host.Execute(line)) return 0; }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
        UnityEngine.Player.Quit();
        return 0;
    }

    static string FindRoot()
    {
        foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "Assets", "Resources"))) return d.FullName;
        throw new DirectoryNotFoundException("run the example inside the project (Assets/Resources not found)");
    }
}
