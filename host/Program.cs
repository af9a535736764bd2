using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;

namespace Host
{
    /// <summary>
    /// The start: boots the game as the engine would, then reads one touch-screen action a line from
    /// standard input: `wait SECONDS`, `tap` or `tap X Y` (screen pixels), `click NAME` or `click NAME N`
    /// (the N-th object of that name), `pause` and `resume` (the app to the background and back), `quit`.
    /// End of input quits.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("[scene] " + scene.name + " loaded (" + mode + ")");
            Engine.ResourceLoaded += path => Console.WriteLine("[resource] " + path + " loaded");
            Game.Boot(null);
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                if (!Command(line.Trim()))
                    break;
            }
            Engine.Quit();
            return 0;
        }

        /// <summary>Carries out one command; false on quit.</summary>
        public static bool Command(string line)
        {
            string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return true;
            switch (words[0].ToLowerInvariant())
            {
                case "wait":
                    Engine.Run(words.Length > 1 ? Number(words[1]) : 1f);
                    return true;
                case "tap":
                    Vector2 position = words.Length > 2
                        ? new Vector2(Number(words[1]), Number(words[2]))
                        : new Vector2(Screen.width / 2f, Screen.height / 2f);
                    InputHost.Tap(position);
                    Engine.Run(0.1f);
                    return true;
                case "click":
                    string name = line.Substring(words[0].Length).Trim();
                    int n = 0;
                    if (words.Length > 2 && int.TryParse(words[words.Length - 1], out n) && n > 0)
                        name = name.Substring(0, name.Length - words[words.Length - 1].Length).Trim();
                    if (!(n > 0 ? UIHost.Click(name, n) : UIHost.Click(name)))
                        Console.WriteLine("[host] no button to press: " + name + (n > 0 ? " " + n : ""));
                    Engine.Run(0.1f);
                    return true;
                case "pause":
                case "resume":
                    Engine.Pause(words[0].ToLowerInvariant() == "pause");
                    Engine.Step(); // as Unity, one more frame after the message
                    return true;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("[host] unknown command: " + line);
                    return true;
            }
        }

        static float Number(string word)
        {
            return float.Parse(word, CultureInfo.InvariantCulture);
        }
    }
}
