// The start: does Unity's part. Loads the first scene, or the one named on the command line, then
// runs frames on the commands typed on standard input (see README) and prints what the game shows.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        var runner = new Runner(args.Length > 0 ? args[0] : "publishersplash");
        string line;
        while (!runner.Ended && (line = Console.ReadLine()) != null)
            runner.Execute(line);
        return 0;
    }
}
