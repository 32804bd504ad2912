using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Play
{
    /// <summary>
    /// The start: does Unity's part for the scripts. Usage: play [scene] [prefs-folder]; then one command
    /// a line on standard input (type "help"); the end of the input quits.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string scene = args.Length > 0 ? args[0] : "selectcharacter";
            string prefs = args.Length > 1 ? args[1] : Path.Combine(Environment.CurrentDirectory, "playerdata");
            Host.Setup(prefs);
            if (!Engine.HasScene(scene))
            {
                Console.WriteLine("unknown scene: " + scene);
                return 1;
            }
            SceneManager.sceneLoaded += (s, mode) => Console.WriteLine("[scene " + s.name + "]");
            SceneManager.LoadScene(scene);
            Engine.Step();
            string line;
            while ((line = Console.ReadLine()) != null)
                Commands.Execute(line);
            Engine.Quit();
            return 0;
        }
    }
}
