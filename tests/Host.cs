using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Landfall.TABS;
using UnityEngine;
using UnityEngine.SceneManagement;
using VallaTec;
using VallaTec.TABSSimp;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the loader and the game as the example does, from a clean state each time.</summary>
static class Host
{
    public static readonly string[] Sample = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "catalogue.tsv"));

    /// <summary>A catalogue filled up to the least that the plug-in takes for a whole game.</summary>
    public static void Load(string[] catalogue, int props = 1000, int weapons = 250)
    {
        Utilities.database = new ContentDatabase();
        Mod.Factions.Clear();
        foreach (string field in new[] { "weaponCache", "usedClothingBySlot" })
            ((IDictionary)typeof(MilitaryAssetResolver).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        Program.Load(catalogue, props, weapons);
    }

    /// <summary>Loads the plug-in, then each scene in turn with its coroutines run; returns the log.</summary>
    public static string Run(string[] catalogue, int props = 1000, int weapons = 250, params string[] scenes)
    {
        Load(catalogue, props, weapons);
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        GameObject loader = new GameObject("loader");
        try
        {
            loader.AddComponent<Launcher>();
            foreach (string scene in scenes.DefaultIfEmpty("MainMenu"))
            {
                SceneManager.LoadScene(scene);
                Coroutine.RunAll();
            }
        }
        finally
        {
            GameObject.Destroy(loader);
            Console.SetOut(console);
        }
        return log.ToString();
    }

    public static ModUnit Unit(string name) { return Assert.Single(Mod.Factions).Units.Single(u => u.Name == name); }

    public static string[] Without(string text) { return Sample.Where(line => !line.Contains(text)).ToArray(); }
}
