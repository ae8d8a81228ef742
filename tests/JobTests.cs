/*
 * Runs the plug-in end to end and checks the faction it builds. Each test goes through Host.Run,
 * which clears the content database, the registered factions and the resolver's caches, loads a
 * catalogue, adds the Launcher, and loads each scene with its coroutines run to their end. The
 * test then reads Mod.Factions. That list is static and shared, so test parallelization is turned
 * off and every check comes after a run.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using VallaTec.TABSSimp;
using Xunit;

/// <summary>One test a job, each through the plug-in's start as the example runs it.</summary>
public class JobTests
{
    [Fact]
    public void StartRegistersOnceOnTheMainMenuWhenContentIsReady()
    {
        // Two main-menu loads in one run still give a single faction, and a "MainMenu_Farmer" load
        // registers it as well.
        Host.Run(Host.Sample, 1000, 250, "MainMenu", "MainMenu");
        Assert.Single(Mod.Factions);
        Host.Run(Host.Sample, 1000, 250, "MainMenu_Farmer");
        Assert.Single(Mod.Factions);

        // A scene that is not a main menu starts nothing, so the faction list stays empty.
        Host.Run(Host.Sample, 1000, 250, "Battle");
        Assert.Empty(Mod.Factions);

        // With 999 props, one under the 1000 the plug-in waits for, the content check is logged on
        // attempts 1, 6, …, 56. That is every fifth attempt, twelve in all. The run then reports
        // that the startup window ran out and registers nothing.
        string log = Host.Run(Host.Sample, 999, 250);
        Assert.Empty(Mod.Factions);
        Assert.Equal(new[] { 1, 6, 11, 16, 21, 26, 31, 36, 41, 46, 51, 56 },
            Regex.Matches(log, @"Content check: props=999, weapons=250, attempt=(\d+)").Select(m => int.Parse(m.Groups[1].Value)));
        Assert.Contains("[Error] [Military Forces] Content was not ready within the startup window", log);

        // With 249 weapons, one short of 250, no faction is registered either.
        Host.Run(Host.Sample, 1000, 249);
        Assert.Empty(Mod.Factions);
        // The launcher was destroyed, so it no longer answers the main menu once content is ready.
        VallaTec.Utilities.database.FillUpTo(1000, 250);
        SceneManager.LoadScene("MainMenu");
        Coroutine.RunAll();
        Assert.Empty(Mod.Factions);
    }

    [Fact]
    public void FactionHoldsTheFifteenUnitsInOrderWithTheirStatsAndIcons()
    {
        Host.Run(Host.Sample);
        ModFaction faction = Assert.Single(Mod.Factions);
        Assert.Equal("Военные силы", faction.Name);
        Assert.Equal("#26382B", faction.ColorHex);
        Assert.NotNull(faction.Icon);
        Assert.Equal(new[] { "Стрелок", "Разведчик", "Штурмовик", "Пулемётчик", "Тяжёлый пулемётчик", "Снайпер", "Гренадёр", "ПТ-боец", "Штурмовик-дробовик", "Боевой медик", "Боевой инженер", "Командир", "Оператор ССО", "Штурмовой ветеран", "Медик ССО" },
            faction.Units.Select(u => u.Name));
        // Health and cost values line up with the unit order checked just above.
        Assert.Equal(new[] { 175f, 150, 190, 225, 290, 155, 185, 190, 210, 185, 210, 245, 260, 300, 245 }, faction.Units.Select(u => u.Health));
        Assert.Equal(new[] { 230, 250, 270, 350, 440, 370, 400, 420, 315, 335, 355, 520, 720, 760, 680 }, faction.Units.Select(u => u.Cost));
        // Every unit is built on Peasant at size 1 with a size range of 1 to 1.
        Assert.All(faction.Units, u => Assert.Equal(("Peasant", 1f, 1f, 1f), (u.BaseUnit, u.Size, u.SizeRange.x, u.SizeRange.y)));

        // The combat profile has the last word over what the Create method set.
        ModUnit scout = Host.Unit("Разведчик");
        Assert.Equal((1.18f, 1.28f, 0.92f, 1.0f, 0.98f, 1.35f), (scout.Speed, scout.TurnSpeed, scout.Mass, scout.Balance, scout.BalanceStrength, scout.Priority));

        Assert.All(faction.Units, u => Assert.NotNull(u.Icon));
        // MilitaryIcons makes one sprite per role, so fifteen distinct icons means each unit got
        // its own role.
        Assert.Equal(15, faction.Units.Select(u => u.Icon).Distinct().Count());
    }

    [Fact]
    public void UnitsWearRecolouredCopiesOfTheirSlotsClothing()
    {
        Host.Run(Host.Sample);
        ModUnit rifleman = Host.Unit("Стрелок");
        // Each piece of clothing is compared by its internal name and the hex colour of material
        // 0.
        Assert.Equal(new[] { ("PROP_M1HELMETLOOSE", "#3A4638"), ("PROP_FLAKTJACKET001", "#3A4638"), ("PROP_PANTS004", "#1E251F"), ("PROP_WW_AMERICANBOOTS001", "#141815"), ("PROP_WW_AMMOBELT001", "#3A4638") },
            rifleman.Clothes.List.Select(c => (c.Name, c.Colors[0].Hex)));

        ModUnit specialOperator = Host.Unit("Оператор ССО");
        Assert.Equal(new[] { "PROP_KEVLARHELMET001GOGGLES", "PROP_BULLETPROOFVEST004", "PROP_PANTS004", "PROP_WW_BRITISHBOOTS001", "PROP_WW_AMMOBELT001", "PROP_NIGHTVISIONGOGGLES001", "PROP_WW_BACKPACK001", "PROP_WILNYL_GLOVES001", "PROP_WW_GASMASK001" },
            specialOperator.Clothes.List.Select(c => c.Name));
        // These are the same pants as the rifleman's but in a different colour, so the colour
        // comes from the unit and not from the prop.
        Assert.Equal("#202921", specialOperator.Clothes.List[2].Colors[0].Hex);
        Assert.Equal("#182A22", specialOperator.Clothes.List[8].Colors[0].Hex);
    }

    [Fact]
    public void UnitsCarryTheBestScoringWeaponWithMainsFigures()
    {
        Host.Run(Host.Sample);
        ModFaction faction = Assert.Single(Mod.Factions);
        // The catalogue base name is compared with its "WEAPON_" prefix stripped. The gunner and
        // the heavy gunner both end up on the MG42.
        Assert.Equal(new[] { "M16_RIFLE", "MP5_SUBMACHINE_GUN", "AK47_ASSAULT_RIFLE", "MG42_MACHINEGUN", "MG42_MACHINEGUN", "BARRETT_SNIPER_RIFLE", "GRENADE_LAUNCHER", "ROCKET_LAUNCHER", "AA12_SHOTGUN", "M16_RIFLE", "AUG_CARBINE", "AK47_ASSAULT_RIFLE", "AK47_ASSAULT_RIFLE", "AK47_ASSAULT_RIFLE", "SCAR_RIFLE" },
            faction.Units.Select(u => u.RightWeapon.Base.name.Substring("WEAPON_".Length)));
        Assert.All(faction.Units, u => Assert.True(u.TwoHanded));

        ModWeapon m16 = Host.Unit("Стрелок").RightWeapon;
        // The name is the plug-in's own "M16", while Base is the catalogue weapon it copies.
        Assert.Equal(("M16", 34f, 0.11f, 27f, false, 30, 0.045f, 10f, 1), (m16.Name, m16.Damage, m16.Cooldown, m16.AttackRange, m16.StartCooldown, m16.Ranged.Ammo, m16.Ranged.Spread, m16.Ranged.Recoil, m16.Ranged.ProjectileAmount));
        Assert.Equal(8, Host.Unit("Штурмовик-дробовик").RightWeapon.Ranged.ProjectileAmount);

        ModExplosion grenade = Host.Unit("Гренадёр").RightWeapon.Ranged.Projectile.Explosion;
        ModExplosion rocket = Host.Unit("ПТ-боец").RightWeapon.Ranged.Projectile.Explosion;
        Assert.Equal((2.7f, 95f, 125f), (grenade.Radius, grenade.Damage, grenade.Force));
        Assert.Equal((2.4f, 160f, 190f), (rocket.Radius, rocket.Damage, rocket.Force));
        Assert.Null(m16.Ranged.Projectile.Explosion);

        // With every weapon line dropped, CreateWeapon finds nothing, so each unit is left unarmed
        // and a warning is logged.
        string log = Host.Run(Host.Sample.Where(line => !line.StartsWith("weapon")).ToArray());
        Assert.All(Assert.Single(Mod.Factions).Units, u => Assert.Null(u.RightWeapon));
        Assert.Contains("[Warning] [Military Forces] No installed ranged weapon available for M16", log);
    }

    [Fact]
    public void FiveRolesGetTheDodgeMoveWhenTheGameHasIt()
    {
        Host.Run(Host.Sample);
        ModUnit[] dodging = Assert.Single(Mod.Factions).Units.Where(u => u.Moves.List.Any(m => m.Name == "Quickdraw Projectile Dodge")).ToArray();
        Assert.Equal(new[] { "Разведчик", "Снайпер", "Боевой медик", "Оператор ССО", "Медик ССО" }, dodging.Select(u => u.Name));
        // Each dodging unit holds exactly one move. ModMove does not override equality, so five
        // distinct objects means each unit got its own clone.
        Assert.Equal(5, dodging.Select(u => u.Moves.List.Single()).Distinct().Count());

        // Host.Without removes every catalogue line that contains "Quickdraw", so no unit gets any
        // move.
        Host.Run(Host.Without("Quickdraw"));
        Assert.All(Assert.Single(Mod.Factions).Units, u => Assert.Empty(u.Moves.List));
    }
}
