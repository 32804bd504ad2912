using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is one global state, as Unity's is: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game the way play does, with its PlayerPrefs in a folder of its own.</summary>
public static class Support
{
    static Support()
    {
        string dir = Path.Combine(Path.GetTempPath(), "tanktd-tests-" + System.Environment.ProcessId);
        if (Directory.Exists(dir))
            Directory.Delete(dir, true);
        Play.Host.Setup(dir);
    }

    /// <summary>A first start: no stored prefs, and the next wboglobal.GData read builds a new save.</summary>
    public static void FreshSave()
    {
        PlayerPrefs.DeleteAll();
        typeof(dorveno.wboglobal).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Time.timeScale = 1f;
        Engine.Errors.Clear();
    }

    /// <summary>Loads a scene as the game does; it takes effect on the next frame.</summary>
    public static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Step();
    }

    /// <summary>Runs one typed command, as a player would type it into play.</summary>
    public static void Type(string command)
    {
        Play.Commands.Execute(command);
    }

    /// <summary>Dungeon 2 with tank 44, chosen and loaded as the menus do.</summary>
    public static void StartDungeon2()
    {
        FreshSave();
        Type("choose tank 44");
        Type("choose dungeon 2");
        Load("dungeon02");
    }

    /// <summary>Runs frames until done holds or that much time passed; says whether it holds.</summary>
    public static bool RunUntil(Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds; t += Engine.FrameTime)
        {
            if (done())
                return true;
            Engine.Step();
        }
        return done();
    }

    /// <summary>The named object, found as play's commands find it.</summary>
    public static GameObject Obj(string name)
    {
        return Play.Commands.Find(name, false);
    }

    /// <summary>What the action prints to the console.</summary>
    public static string Printed(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>The battle's enemies that are in play now.</summary>
    public static dorveno.enemy[] Alive()
    {
        return dorveno.game.Instance.allenemys.Where(e => e.gameObject.activeSelf).ToArray();
    }
}
