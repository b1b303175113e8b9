// The start: builds the scene, wakes it and reads one command a line, printing the screen after each.
using System;

public static class Program
{
    public static void Main()
    {
        Host Game = Host.Build();
        Console.WriteLine(Host.Show());
        string Line;
        while((Line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + Line);
            Console.WriteLine(Game.Command(Line));
            if(Game.HasQuit)
                return;
        }
        // The end of input closes the app.
        Console.WriteLine(Game.Command("quit"));
    }
}
