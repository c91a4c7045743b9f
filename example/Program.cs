using System;
using UnityEngine;

/// <summary> The start: plays the game from typed commands, one a line, until the end of input or Application.Quit. </summary>
public static class Program
{
    public static void Main()
    {
        Game.Setup();
        string line;
        while (!Host.QuitCalled && (line = Console.ReadLine()) != null)
            Game.Command(line.Trim());
        if (Host.QuitCalled)
            Console.WriteLine("Application.Quit");
    }
}
