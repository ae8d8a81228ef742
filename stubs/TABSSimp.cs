// Stand-in for the unit-making library that the plug-in builds its faction with. It works from
// the game's content database: weapons and moves are copied from the catalogue items of the
// display name asked for, and registered factions are kept where the host can list them.
using System;
using System.Collections.Generic;
using System.Linq;
using Landfall.TABS;
using UnityEngine;

namespace VallaTec
{
    public static class Utilities
    {
        public static ContentDatabase database = new ContentDatabase();

        public static string GetProperName(string internalName) { return database.GetProperName(internalName); }
    }
}

namespace VallaTec.TABSSimp
{
    public class Mod
    {
        public static bool DEV_MODE;

        /// <summary>Host side: the factions registered so far, in order.</summary>
        public static readonly List<ModFaction> Factions = new List<ModFaction>();

        public static ModFaction CreateFaction(string name, Sprite icon)
        {
            ModFaction faction = new ModFaction(name) { Icon = icon };
            Factions.Add(faction);
            return faction;
        }

        /// <summary>A new weapon copied from the catalogue weapon of that display name, or null when there is none.</summary>
        public static ModWeapon CreateWeapon(string name, string baseWeapon)
        {
            GameObject source = Find(Utilities.database.GetWeapons(), baseWeapon);
            return source == null ? null : new ModWeapon { Name = name, Base = source };
        }

        public static ModExplosion CreateExplosion(string name, string baseName) { return new ModExplosion { Name = name }; }

        public static ModMove GetMove(string name)
        {
            GameObject move = Find(Utilities.database.GetMoves(), name);
            return move == null ? null : new ModMove { Name = name };
        }

        private static GameObject Find(IEnumerable<GameObject> items, string properName)
        {
            return items.FirstOrDefault(go => go != null && Utilities.GetProperName(go.name) == properName);
        }
    }

    public class ModFaction
    {
        public readonly string Name;
        public Sprite Icon;
        public string ColorHex;
        public readonly List<ModUnit> Units = new List<ModUnit>();

        public ModFaction(string name) { Name = name; }

        public void Color(string hex) { ColorHex = hex; }

        public ModUnit NewUnit(string name, string baseUnit)
        {
            ModUnit unit = new ModUnit { Name = name, BaseUnit = baseUnit };
            Units.Add(unit);
            return unit;
        }
    }

    public class ModUnit
    {
        public string Name, BaseUnit;
        public float Health, Mass, Balance, BalanceStrength, TurnSpeed, Speed, Size, Priority;
        public Vector2 SizeRange;
        public int Cost;
        public Sprite Icon;
        public ModWeapon RightWeapon;
        public bool TwoHanded;
        public readonly ModList<ModClothing> Clothes = new ModList<ModClothing>();
        public readonly ModList<ModMove> Moves = new ModList<ModMove>();
    }

    public class ModList<T> where T : ICloneable
    {
        public readonly List<T> List = new List<T>();

        public void Clear() { List.Clear(); }

        /// <summary>Adds a copy, so that changing it leaves the original alone.</summary>
        public void AddCloned(T item) { List.Add((T)item.Clone()); }
    }

    public class ModWeapon
    {
        public string Name;
        public GameObject Base;
        public float Cooldown, AttackRange, Damage;
        public bool StartCooldown = true;
        public readonly ModRanged Ranged = new ModRanged();
    }

    public class ModRanged
    {
        public int Ammo;
        public float Spread, Recoil;
        public int ProjectileAmount = 1;
        public readonly ModProjectile Projectile = new ModProjectile();
    }

    public class ModProjectile
    {
        public ModExplosion Explosion;
    }

    public class ModExplosion
    {
        public string Name;
        public float Radius, Damage, Force;
    }

    public class ModClothing : ICloneable
    {
        public readonly string Name;
        /// <summary>Each material's colour and glow, by material index.</summary>
        public Dictionary<int, (string Hex, float Glow)> Colors = new Dictionary<int, (string Hex, float Glow)>();

        public ModClothing(GameObject prop) { Name = prop.name; }

        public void Color(int materialIndex, string hex, float glow) { Colors[materialIndex] = (hex, glow); }

        public object Clone()
        {
            ModClothing copy = (ModClothing)MemberwiseClone();
            copy.Colors = new Dictionary<int, (string Hex, float Glow)>(Colors);
            return copy;
        }
    }

    public class ModMove : ICloneable
    {
        public string Name;

        public object Clone() { return MemberwiseClone(); }
    }
}
