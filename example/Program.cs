// The example plays the loader and the game for the plug-in, over the stand-ins in stubs/: it
// fills the content database from a catalogue file, adds the plug-in to a GameObject as the loader
// does, loads the main menu, runs the started coroutines to their end and prints the faction.
// Usage: dotnet run --project example -- CATALOGUE PROPS WEAPONS
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using VallaTec;
using VallaTec.TABSSimp;

public static class Program
{
    public static void Main(string[] args)
    {
        Load(File.ReadAllLines(args[0]), int.Parse(args[1]), int.Parse(args[2]));
        new GameObject("BepInEx_Manager").AddComponent<Launcher>();
        SceneManager.LoadScene("MainMenu");
        Coroutine.RunAll();
        Print();
    }

    /// <summary>
    /// Puts each catalogue line (kind, internal name, display name, tab-separated) into the
    /// content database, then fills it up to a whole game's size.
    /// </summary>
    public static void Load(string[] catalogue, int props, int weapons)
    {
        foreach (string[] item in catalogue.Select(line => line.Split('\t')).Where(f => f.Length == 3))
        {
            switch (item[0])
            {
                case "weapon": Utilities.database.AddWeapon(item[1], item[2]); break;
                case "prop": Utilities.database.AddCharacterProp(item[1], item[2]); break;
                case "move": Utilities.database.AddMove(item[1], item[2]); break;
                default: throw new FormatException("Unknown catalogue kind: " + item[0]);
            }
        }
        Utilities.database.FillUpTo(props, weapons);
    }

    private static void Print()
    {
        ModFaction faction = Mod.Factions.FirstOrDefault();
        if (faction == null)
        {
            Console.WriteLine("No faction registered.");
            return;
        }
        Console.WriteLine($"Faction {faction.Name}, colour {faction.ColorHex}, icon: {faction.Icon != null}");
        foreach (ModUnit u in faction.Units)
        {
            Console.WriteLine($"{u.Name}: cost {u.Cost}, health {u.Health}, speed {u.Speed}, turn speed {u.TurnSpeed}, mass {u.Mass}, balance {u.Balance}, balance strength {u.BalanceStrength}, priority {u.Priority}, size range {u.SizeRange.x}-{u.SizeRange.y}, icon: {u.Icon != null}");
            ModWeapon w = u.RightWeapon;
            ModExplosion ex = w?.Ranged.Projectile.Explosion;
            Console.WriteLine(w == null ? "  weapon: none" : $"  weapon: {w.Name} (copies {w.Base.name}), damage {w.Damage}, cooldown {w.Cooldown}, range {w.AttackRange}, ammo {w.Ranged.Ammo}, spread {w.Ranged.Spread}, recoil {w.Ranged.Recoil}, projectiles {w.Ranged.ProjectileAmount}"
                + (ex == null ? "" : $", explosion radius {ex.Radius}, damage {ex.Damage}, force {ex.Force}"));
            foreach (ModClothing c in u.Clothes.List)
                Console.WriteLine($"  clothing: {c.Name} ({Utilities.GetProperName(c.Name)}), colour {string.Join(" ", c.Colors.Values.Select(v => v.Hex))}");
            Console.WriteLine("  moves: " + string.Join(", ", u.Moves.List.Select(m => m.Name)));
        }
    }
}
