// The start: reads the player's commands from standard input; the screen goes to stdout, the game's log to stderr.
using System;

public static class Program
{
    public static void Main()
    {
        Console.WriteLine("commands: " + Host.Commands);
        Host.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string screen = Host.Execute(line);
            if (screen == null)
            {
                break;
            }
            Console.Write(screen);
        }
    }
}
