// Plays the game on the engine stand-in: starts at init (or the scene named), reads one command a
// line from standard input and prints what the screen shows. SEED fixes Random for repeatable runs.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        var seed = Environment.GetEnvironmentVariable("SEED");
        if (seed != null) UnityEngine.Random.InitState(int.Parse(seed));
        Console.Write(Player.Start(args.Length > 0 ? args[0] : "init"));
        string line;
        while ((line = Console.ReadLine()) != null) Console.Write(Player.Do(line));
    }
}
