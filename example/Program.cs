// The example player: starts the app as the engine would and reads one command a line from
// standard input (see README); at the end of input the player quits.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        string scene = "Splash";
        bool offline = false;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i];
            else if (args[i] == "--offline") offline = true;
        }
        App.Start(scene, offline, Path.Combine(Path.GetTempPath(), "example-player"));
        string line;
        while (!Player.quit && (line = Console.ReadLine()) != null)
        {
            try
            {
                Commands.Run(line);
            }
            catch (Exception e)
            {
                Player.Print("player: " + (e.InnerException ?? e).Message);
            }
        }
        if (App.server != null) App.server.Dispose();
    }
}
