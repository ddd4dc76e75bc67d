// Reads one command a line from standard input and prints what it did to the Main scene
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        MainScene.Build(args.Length > 0 ? args[0] : "Main");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            try
            {
                Console.WriteLine(MainScene.Command(line));
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + e.Message);
            }
        }
    }
}
