// The start: boots FirstScene (or the scene named on the command line) and reads one command a line.
using System;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            GameHost.Boot(args.Length > 0 ? args[0] : "FirstScene");
            string line;
            while (!UnityEngine.Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                string output = GameHost.Execute(line);
                if (output.Length > 0) Console.Write(output);
                if (line.Trim() == "quit") break;
            }
            return 0;
        }
    }
}
