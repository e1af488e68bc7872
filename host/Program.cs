// The start: `dotnet run --project host [--data DIR] [--verbose]`. Builds the first scene, then reads commands from
// standard input, one a line, until end of input, `quit` or the game quits.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string data = "userdata";
        bool verbose = false;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
            else if (args[i] == "--verbose") verbose = true;
            else
            {
                Console.Error.WriteLine("usage: dotnet run --project host [--data DIR] [--verbose]");
                return 2;
            }
        }
        var host = new GameHost(data, (type, message) => Print(type, message, verbose));
        host.Start();
        string line;
        while (!host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string command = line.Trim();
            if (command == "quit") break;
            string output = host.Execute(command);
            if (output.Length > 0) Console.WriteLine(output);
        }
        return 0;
    }

    // Errors and warnings always (an exception's stack only when verbose); plain lines when verbose; OpenURL always.
    static void Print(LogType type, string message, bool verbose)
    {
        switch (type)
        {
            case LogType.Error:
            case LogType.Assert:
            case LogType.Exception:
                Console.WriteLine("[error] " + (verbose ? message : message.Split('\n')[0]));
                break;
            case LogType.Warning:
                Console.WriteLine("[warning] " + message);
                break;
            default:
                if (verbose || message.StartsWith("OpenURL: ")) Console.WriteLine(message);
                break;
        }
    }
}
