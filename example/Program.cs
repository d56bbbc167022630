using System;

/// <summary>
/// Starts the game on the engine stand-in and reads commands from the keyboard or a piped file.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Host host = new Host(Console.Out);
        host.Boot();
        Console.WriteLine("ready: tap NAME [N] | press NAME X Y [N] | move X Y | release X Y | back | wait SECONDS | show | quit");
        string line;
        while ((line = Console.ReadLine()) != null && host.Execute(line))
        {
        }
    }
}
