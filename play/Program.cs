using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using dorveno;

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
            // The battle reads the tank and the dungeon from the save; the screens that choose them are not here.
            wboglobal.GameData data = wboglobal.GData;
            if (scene.StartsWith("dungeon") && !(data.IsPlayerHaveTank() && StaticDb.Instance.dungeon.ContainsKey(data.selectedDungeonDBID)))
            {
                Console.WriteLine("the save has no tank and dungeon chosen for a battle: start at selecttowerset, type choose tank 44 and choose dungeon 2, then press Start");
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
