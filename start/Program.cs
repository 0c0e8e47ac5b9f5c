// The start: boots the game on its data folder (--data DIR, default ./data) and reads the
// console view's commands from standard input until it ends.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        int data = Array.IndexOf(args, "--data");
        Scenes.Boot(data >= 0 ? args[data + 1] : "data");
        string line;
        while ((line = Console.ReadLine()) != null) ConsoleView.Run(line);
    }
}
