using System;

namespace Example
{
    /// <summary>
    /// The start: plays the Unity player's part. Options: --seed N, --data DIR (where PlayerPrefs and
    /// the PlayFab stand-in keep their files), --editor (the map editor view). Then one command a line:
    /// tap Type.Method [item], aim dx dy, release, wait S, drag B x0 y0 x1 y1, show, quit.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int? seed = null;
            string data = null;
            var editor = false;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--seed": seed = int.Parse(args[++i]); break;
                    case "--data": data = args[++i]; break;
                    case "--editor": editor = true; break;
                }
            }

            var session = new Session(data, seed, editor);
            Console.WriteLine(session.Screen());
            string line;
            while (!session.Quit && (line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                Console.WriteLine("> " + line);
                Console.WriteLine(session.Execute(line));
            }
            return 0;
        }
    }
}
