using System;

using UnityEngine;

/// <summary>
/// Starts the game at the main menu and reads the host's commands from standard input until its end
/// or Quit.
/// </summary>
public static class Program
{
    public static void Main()
    {
        var t_Host = new Host(Console.Out);
        t_Host.Start();
        string t_Line;
        while (!EngineHost.quitRequested && (t_Line = Console.ReadLine()) != null)
        {
            t_Host.Command(t_Line);
        }

        Console.WriteLine(EngineHost.quitRequested ? "quit" : "end of input");
    }
}
