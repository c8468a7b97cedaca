// Starts the game in the host and plays the typed lines of standard input (README: "The host").
using System;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var options = new Options();
            // Arguments are read in name-value pairs. The loop needs a value after each name, so a
            // lone name at the end, as in "--friends 3 --data", is ignored without a message.
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--language":
                        // The name must match a SystemLanguage member, such as "Russian". A bad
                        // name throws ArgumentException, which nothing here catches.
                        options.Language = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), args[i + 1]);
                        break;
                    case "--platform":
                        options.Platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1]);
                        break;
                    case "--data":
                        options.DataPath = System.IO.Path.GetFullPath(args[i + 1]);
                        break;
                    case "--friends":
                        options.Friends = int.Parse(args[i + 1]);
                        break;
                    default:
                        Console.Error.WriteLine("unknown option " + args[i]);
                        // Exit code 2 means a bad option, and 0 means a normal end.
                        return 2;
                }
            }

            var host = GameHost.Start(options);
            string line;
            // The loop ends when the game asks to quit or when standard input runs out.
            while (!host.Quit && (line = Console.ReadLine()) != null)
            {
                // Each line is echoed after "> ", so the output reads as a transcript of the
                // input.
                Console.WriteLine("> " + line);
                try
                {
                    // Only the four exception kinds listed below are printed as "error:" and the
                    // loop goes on. Any other exception ends the program.
                    Console.Write(host.Execute(line));
                }
                catch (Exception e) when (e is ArgumentException || e is InvalidOperationException || e is FormatException || e is IndexOutOfRangeException)
                {
                    Console.WriteLine("error: " + e.Message);
                }
            }

            return 0;
        }
    }
}
