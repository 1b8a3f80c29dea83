// The console start: `dotnet run --project host [-- --data DIR] [--amazon]`, then one command a line on stdin.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Returns 2 after printing a usage line for any unknown argument, and 0 after a normal end.
    /// </summary>
    public static int Main(string[] args)
    {
        string dataDir = Path.Combine(Directory.GetCurrentDirectory(), "saves");
        bool amazon = false;
        for (int i = 0; i < args.Length; i++)
        {
            // A trailing --data with no value falls through to the usage branch, and a relative
            // DIR becomes absolute.
            if (args[i] == "--data" && i + 1 < args.Length) { dataDir = Path.GetFullPath(args[++i]); }
            else if (args[i] == "--amazon") { amazon = true; }
            else
            {
                Console.Error.WriteLine("usage: host [--data DIR] [--amazon]  (commands on standard input)");
                return 2;
            }
        }

        Host.Start(dataDir, amazon);
        string line;
        // HasQuit is checked before each read, so a quit command stops the loop without waiting
        // for more input.
        while (!Engine.HasQuit && (line = Console.In.ReadLine()) != null)
        {
            string output = Host.Command(line);
            if (output.Length > 0) { Console.WriteLine(output); }
        }
        // If input ends without a quit, one is sent.
        if (!Engine.HasQuit) { Host.Command("quit"); }
        return 0;
    }
}
