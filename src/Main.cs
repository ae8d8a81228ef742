/*
 * Registers one custom faction with fifteen infantry units when the mod object is constructed.
 * Each unit starts from a shared baseline in NewSoldier. Its own Create method then sets health,
 * cost and some stats, and ApplyUniform, ApplyIcon, ApplyCombatProfile and Arm run in that order.
 * Clothing and weapon names are chosen through MilitaryAssetResolver and cloned onto the unit.
 * Every optional step catches its own exceptions and logs a warning, so a missing asset leaves a
 * unit without that piece instead of stopping registration. The static faction field is shared
 * state; it must be set before any unit is created.
 */
using System;
using UnityEngine;
using VallaTec.TABSSimp;

namespace VallaTec
{
    public class Main : Mod
    {
        /// <summary>
        /// Set once in the constructor and read by NewSoldier, so every Create method depends on it
        /// being assigned first.
        /// </summary>
        private static ModFaction faction;

        public Main()
        {
            // Runs before any faction or unit is created, so the flag is in place for all of the
            // registration calls below.
            Mod.DEV_MODE = false;
            Debug.Log("[Military Forces] 1.6.0 FINAL Military Edition starting.");

            // Must come before the Create calls, because NewSoldier calls NewUnit on this field;
            // if the Create calls moved above it, the first one would dereference null.
            faction = CreateFaction("Военные силы", null);
            faction.Icon = MilitaryIcons.CreateFactionIcon();
            faction.Color("#26382B");

            // Each call creates and configures one unit on the shared faction, so the order here
            // is the order in which NewUnit is called. Each call handles its own failures, so a
            // missing asset in one unit does not stop the later ones.
            CreateRifleman();
            CreateScout();
            CreateAssault();
            CreateGunner();
            CreateHeavy();
            CreateMarksman();
            CreateGrenadier();
            CreateAT();
            CreateBreacher();
            CreateMedic();
            CreateEngineer();
            CreateCommander();
            CreateSpecialOperator();
            CreateSpecialAssault();
            CreateSpecialMedic();

            // The count in this message is fixed text. It is logged even when some weapons,
            // clothes or icons could not be resolved.
            Debug.Log("[Military Forces] 1.6.0 registered 15 infantry units.");
        }

        /// <summary>
        /// Creates a unit on the shared faction from the base unit named "Peasant" and resets its
        /// physical stats to a common baseline. Health defaults to 175 when a Create method passes
        /// none, as CreateRifleman does. Callers change stats after this returns, and
        /// ApplyCombatProfile later replaces six of these values again.
        /// </summary>
        private static ModUnit NewSoldier(string name, float health = 175f)
        {
            ModUnit unit = faction.NewUnit(name, "Peasant");
            unit.Health = health;
            unit.Mass = 1f;
            unit.Balance = 1.08f;
            unit.BalanceStrength = 1.05f;
            unit.TurnSpeed = 1.08f;
            unit.Speed = 1f;
            unit.Size = 1f;
            // Both ends of the range equal the Size of 1 set above.
            unit.SizeRange = new Vector2(1f, 1f);
            unit.Priority = 1f;
            return unit;
        }

        /// <summary>
        /// A failure in MilitaryIcons.Get is logged, not rethrown, and the icon assignment is
        /// skipped. The unit keeps whatever icon it had and the rest of setup continues.
        /// </summary>
        private static void ApplyIcon(ModUnit unit, MilitaryIcons.Role role)
        {
            try { unit.Icon = MilitaryIcons.Get(role); }
            catch (Exception ex) { Debug.LogWarning("[Military Forces] Icon error: " + ex.Message); }
        }

        /// <summary>
        /// Overwrites Speed, TurnSpeed, Mass, Balance, BalanceStrength and Priority for each of the
        /// fifteen listed roles. Every Create method calls this after setting its own stats, so for
        /// these six properties the values here are the ones that remain. For example, CreateScout
        /// sets Speed 1.25 and Priority 1.2, and this switch then leaves 1.18 and 1.35. Health and
        /// Cost are not touched here. A role missing from the switch keeps its earlier values.
        /// </summary>
        private static void ApplyCombatProfile(ModUnit unit, MilitaryIcons.Role role)
        {
            switch (role)
            {
                case MilitaryIcons.Role.Rifleman:
                    unit.Speed = 1.02f; unit.TurnSpeed = 1.08f; unit.Mass = 1f; unit.Balance = 1.08f; unit.BalanceStrength = 1.05f; unit.Priority = 1.0f;
                    break;
                case MilitaryIcons.Role.Scout:
                    unit.Speed = 1.18f; unit.TurnSpeed = 1.28f; unit.Mass = 0.92f; unit.Balance = 1.0f; unit.BalanceStrength = 0.98f; unit.Priority = 1.35f;
                    // The same dodge move is added for five roles: Scout, Marksman, Medic,
                    // SpecialOperator and SpecialMedic. If the move cannot be found, TryMove only
                    // logs a warning.
                    TryMove(unit, "Quickdraw Projectile Dodge");
                    break;
                case MilitaryIcons.Role.Assault:
                    unit.Speed = 1.1f; unit.TurnSpeed = 1.15f; unit.Mass = 1.03f; unit.Balance = 1.08f; unit.BalanceStrength = 1.1f; unit.Priority = 1.12f;
                    break;
                case MilitaryIcons.Role.Gunner:
                    unit.Speed = 0.86f; unit.TurnSpeed = 1.0f; unit.Mass = 1.18f; unit.Balance = 1.16f; unit.BalanceStrength = 1.22f; unit.Priority = 1.18f;
                    break;
                case MilitaryIcons.Role.Heavy:
                    unit.Speed = 0.72f; unit.TurnSpeed = 0.92f; unit.Mass = 1.34f; unit.Balance = 1.34f; unit.BalanceStrength = 1.38f; unit.Priority = 1.24f;
                    break;
                case MilitaryIcons.Role.Marksman:
                    unit.Speed = 0.9f; unit.TurnSpeed = 1.02f; unit.Mass = 0.98f; unit.Balance = 1.02f; unit.BalanceStrength = 1.02f; unit.Priority = 1.48f;
                    TryMove(unit, "Quickdraw Projectile Dodge");
                    break;
                case MilitaryIcons.Role.Grenadier:
                    unit.Speed = 0.94f; unit.TurnSpeed = 1.02f; unit.Mass = 1.08f; unit.Balance = 1.1f; unit.BalanceStrength = 1.1f; unit.Priority = 1.28f;
                    break;
                case MilitaryIcons.Role.AT:
                    unit.Speed = 0.86f; unit.TurnSpeed = 0.98f; unit.Mass = 1.15f; unit.Balance = 1.18f; unit.BalanceStrength = 1.2f; unit.Priority = 1.52f;
                    break;
                case MilitaryIcons.Role.Breacher:
                    unit.Speed = 1.08f; unit.TurnSpeed = 1.16f; unit.Mass = 1.08f; unit.Balance = 1.1f; unit.BalanceStrength = 1.12f; unit.Priority = 1.14f;
                    break;
                case MilitaryIcons.Role.Medic:
                    unit.Speed = 1.04f; unit.TurnSpeed = 1.1f; unit.Mass = 1f; unit.Balance = 1.08f; unit.BalanceStrength = 1.06f; unit.Priority = 0.9f;
                    TryMove(unit, "Quickdraw Projectile Dodge");
                    break;
                case MilitaryIcons.Role.Engineer:
                    unit.Speed = 1.0f; unit.TurnSpeed = 1.08f; unit.Mass = 1.06f; unit.Balance = 1.1f; unit.BalanceStrength = 1.1f; unit.Priority = 1.1f;
                    break;
                case MilitaryIcons.Role.Commander:
                    unit.Speed = 1.0f; unit.TurnSpeed = 1.1f; unit.Mass = 1.1f; unit.Balance = 1.16f; unit.BalanceStrength = 1.18f; unit.Priority = 1.55f;
                    break;
                case MilitaryIcons.Role.SpecialOperator:
                    unit.Speed = 1.12f; unit.TurnSpeed = 1.2f; unit.Mass = 1.06f; unit.Balance = 1.18f; unit.BalanceStrength = 1.22f; unit.Priority = 1.60f;
                    TryMove(unit, "Quickdraw Projectile Dodge");
                    break;
                case MilitaryIcons.Role.SpecialAssault:
                    unit.Speed = 0.94f; unit.TurnSpeed = 1.06f; unit.Mass = 1.38f; unit.Balance = 1.34f; unit.BalanceStrength = 1.42f; unit.Priority = 1.46f;
                    break;
                case MilitaryIcons.Role.SpecialMedic:
                    unit.Speed = 1.08f; unit.TurnSpeed = 1.18f; unit.Mass = 1.04f; unit.Balance = 1.12f; unit.BalanceStrength = 1.16f; unit.Priority = 1.24f;
                    TryMove(unit, "Quickdraw Projectile Dodge");
                    break;
            }
        }

        /// <summary>
        /// Clears the unit's clothes and then adds one resolved piece per slot. It then adds
        /// role-specific extras and recolors everything that was added. The three special roles
        /// build their loadout through AddSpecialLoadout and return early, so they skip the shared
        /// slot and extras code below but still get recolored.
        /// </summary>
        private static void ApplyUniform(ModUnit unit, MilitaryIcons.Role role, bool heavy = false, bool recon = false)
        {
            try
            {
                // Clearing first means the outfit comes only from the lists below and not from
                // anything the base unit carried.
                unit.Clothes.Clear();
                // Each branch that does not return assigns all five arrays, including default.
                // This satisfies definite assignment for the calls after the switch.
                string[] helmets, vests, pants, boots, belts;
                switch (role)
                {
                    case MilitaryIcons.Role.Rifleman:
                        helmets = new[] { "TABG M1 Helmet 00", "TABG helmet 01" };
                        vests = new[] { "TABG Flak Jacket 00", "TABG vest 01" };
                        pants = new[] { "TABG pants 09", "TABG pants 06" };
                        boots = new[] { "World War boots 00", "World War boots 01" };
                        belts = new[] { "World War ammo belt 00", "World War belt 00" };
                        break;
                    case MilitaryIcons.Role.Scout:
                        helmets = new[] { "TABG helmet 02", "TABG M1 Helmet 00", "World War helmet 02" };
                        vests = new[] { "TABG vest 05", "TABG vest 01" };
                        pants = new[] { "TABG pants 05", "TABG pants 06", "TABG pants 12" };
                        boots = new[] { "World War boots 01", "TABG boots 01" };
                        belts = new[] { "World War belt 00", "World War ammo belt 00" };
                        break;
                    case MilitaryIcons.Role.Assault:
                        helmets = new[] { "World War helmet 02", "TABG helmet 01", "TABG helmet 00" };
                        vests = new[] { "TABG vest 02", "TABG Flak Jacket 00" };
                        pants = new[] { "TABG pants 05", "TABG pants 06", "TABG pants 12" };
                        boots = new[] { "World War boots 02", "TABG boots 00" };
                        belts = new[] { "World War belt 00", "World War ammo belt 00" };
                        break;
                    case MilitaryIcons.Role.Gunner:
                        helmets = new[] { "World War helmet 00", "World War helmet 01", "TABG helmet 01" };
                        vests = new[] { "TABG vest 00", "TABG vest 02" };
                        pants = new[] { "TABG pants 05", "TABG pants 04", "TABG pants 06" };
                        boots = new[] { "World War boots 03", "World War boots 00" };
                        belts = new[] { "World War ammo belt 00", "World War belt 00" };
                        break;
                    case MilitaryIcons.Role.Heavy:
                        helmets = new[] { "TABG helmet 01", "World War helmet 01", "TABG helmet 00" };
                        vests = new[] { "TABG vest 03", "TABG vest 02" };
                        pants = new[] { "TABG pants 03", "TABG pants 06", "TABG pants 12" };
                        boots = new[] { "World War boots 03", "World War boots 02" };
                        belts = new[] { "World War ammo belt 00", "World War belt 00" };
                        break;
                    case MilitaryIcons.Role.Marksman:
                        helmets = new[] { "World War helmet 03", "TABG helmet 02", "TABG helmet 00" };
                        vests = new[] { "TABG vest 05", "TABG vest 04" };
                        pants = new[] { "TABG pants 12", "TABG pants 05", "TABG pants 04" };
                        boots = new[] { "World War boots 01", "World War boots 03" };
                        belts = new[] { "World War belt 00", "World War ammo belt 00" };
                        break;
                    case MilitaryIcons.Role.Grenadier:
                        helmets = new[] { "TABG helmet 01", "World War helmet 01", "TABG helmet 00" };
                        vests = new[] { "TABG vest 04", "TABG vest 02" };
                        pants = new[] { "TABG pants 05", "TABG pants 12", "TABG pants 04" };
                        boots = new[] { "World War boots 02", "World War boots 03" };
                        belts = new[] { "World War belt 00", "World War ammo belt 00" };
                        break;
                    case MilitaryIcons.Role.AT:
                        helmets = new[] { "TABG helmet 00", "World War helmet 00", "TABG helmet 01" };
                        vests = new[] { "TABG vest 06", "TABG vest 03" };
                        pants = new[] { "TABG pants 03", "TABG pants 04", "TABG pants 06" };
                        boots = new[] { "World War boots 02", "World War boots 03" };
                        belts = new[] { "World War ammo belt 00", "World War belt 00" };
                        break;
                    case MilitaryIcons.Role.Breacher:
                        helmets = new[] { "TABG helmet 03", "TABG helmet 01", "World War helmet 02" };
                        vests = new[] { "TABG vest 04", "TABG vest 03" };
                        pants = new[] { "TABG pants 08", "TABG pants 05" };
                        boots = new[] { "TABG boots 01", "World War boots 01" };
                        belts = new[] { "World War belt 00", "World War ammo belt 00" };
                        break;
                    case MilitaryIcons.Role.Medic:
                        helmets = new[] { "TABG helmet 03", "World War helmet 03", "TABG M1 Helmet 00" };
                        vests = new[] { "TABG vest 03", "TABG vest 05" };
                        pants = new[] { "TABG pants 03", "TABG pants 06", "TABG pants 12" };
                        boots = new[] { "World War boots 03", "World War boots 01" };
                        belts = new[] { "World War belt 00", "World War ammo belt 00" };
                        break;
                    case MilitaryIcons.Role.Engineer:
                        helmets = new[] { "TABG helmet 00", "World War helmet 02", "TABG M1 Helmet 00" };
                        vests = new[] { "TABG vest 04", "TABG vest 02" };
                        pants = new[] { "TABG pants 08", "TABG pants 05" };
                        boots = new[] { "World War boots 00", "World War boots 02" };
                        belts = new[] { "World War ammo belt 00", "World War belt 00" };
                        break;
                    case MilitaryIcons.Role.Commander:
                        helmets = new[] { "TABG helmet 04", "TABG helmet 02", "World War helmet 01" };
                        vests = new[] { "TABG vest 05", "TABG vest 03" };
                        pants = new[] { "TABG pants 07", "TABG pants 10" };
                        boots = new[] { "World War boots 03", "World War boots 01" };
                        belts = new[] { "World War belt 00", "World War ammo belt 00" };
                        break;
                    case MilitaryIcons.Role.SpecialOperator:
                        // Special roles resolve through FindSpecialClothing, not FindClothing, and
                        // get eight slots including goggles, backpack and gloves. SpecialAssault
                        // passes null for the backpack slot.
                        AddSpecialLoadout(unit, new[] { "TABG helmet 02", "TABG M1 Helmet 00" }, new[] { "TABG vest 04", "TABG vest 03" }, new[] { "TABG pants 03", "TABG pants 06", "TABG pants 12" }, new[] { "World War boots 01", "World War boots 02" }, new[] { "World War ammo belt 00", "World War belt 00" }, new[] { "TABG night vision goggles 00" }, new[] { "World War backpack 00" }, new[] { "Wilnyls gloves 00" }, true);
                        // Only SpecialOperator gets a mask among the special roles. It is added
                        // after the loadout so the recolor call below includes it.
                        AddResolvedClothing(unit, MilitaryAssetResolver.FindSpecialClothing("mask", new[] { "World War gas mask 00" }));
                        RecolorUniform(unit, role);
                        // The early return skips the shared slot calls and the backpack, goggles
                        // and mask rules below. Those rules cover only standard roles.
                        return;
                    case MilitaryIcons.Role.SpecialAssault:
                        AddSpecialLoadout(unit, new[] { "TABG helmet 01", "TABG helmet 00" }, new[] { "TABG vest 02", "TABG vest 03" }, new[] { "TABG pants 04", "TABG pants 06", "TABG pants 05" }, new[] { "World War boots 02", "World War boots 03" }, new[] { "World War belt 00", "World War ammo belt 00" }, new[] { "TABG goggles 02" }, null, new[] { "Wilnyls gloves 00" }, true);
                        RecolorUniform(unit, role);
                        return;
                    case MilitaryIcons.Role.SpecialMedic:
                        AddSpecialLoadout(unit, new[] { "TABG helmet 03", "TABG M1 Helmet 00" }, new[] { "TABG vest 05", "TABG vest 03" }, new[] { "TABG pants 05", "TABG pants 12", "TABG pants 06" }, new[] { "World War boots 03", "World War boots 01" }, new[] { "World War belt 00", "World War ammo belt 00" }, new[] { "World War goggles 00", "TABG goggles 02" }, new[] { "World War backpack 00" }, new[] { "Wilnyls gloves 00" }, true);
                        RecolorUniform(unit, role);
                        return;
                    default:
                        helmets = new[] { "TABG M1 Helmet 00" };
                        vests = new[] { "TABG Flak Jacket 00" };
                        pants = new[] { "TABG pants 06" };
                        boots = new[] { "World War boots 00" };
                        belts = new[] { "World War ammo belt 00" };
                        break;
                }

                // The resolver is given a slot keyword and the candidate list for the role, and it
                // returns one asset name or nothing. AddResolvedClothing ignores a null or empty
                // result, so an unresolved slot is just left empty.
                AddResolvedClothing(unit, MilitaryAssetResolver.FindClothing("helmet", helmets));
                AddResolvedClothing(unit, MilitaryAssetResolver.FindClothing("vest", vests));
                AddResolvedClothing(unit, MilitaryAssetResolver.FindClothing("pants", pants));
                AddResolvedClothing(unit, MilitaryAssetResolver.FindClothing("boots", boots));
                AddResolvedClothing(unit, MilitaryAssetResolver.FindClothing("belt", belts));
                // Five roles carry a backpack: Gunner, Heavy, AT, Engineer and Medic.
                if (role == MilitaryIcons.Role.Gunner || role == MilitaryIcons.Role.Heavy || role == MilitaryIcons.Role.AT || role == MilitaryIcons.Role.Engineer || role == MilitaryIcons.Role.Medic)
                    AddResolvedClothing(unit, MilitaryAssetResolver.FindClothing("backpack", new[] { "World War backpack 00" }));
                // Scout and Marksman are the only standard roles that get goggles.
                if (role == MilitaryIcons.Role.Scout || role == MilitaryIcons.Role.Marksman)
                    AddResolvedClothing(unit, MilitaryAssetResolver.FindClothing("goggles", new[] { "TABG goggles 02" }));
                // Medic is the only standard role with a mask, so a Medic ends up with both a
                // backpack and a mask.
                if (role == MilitaryIcons.Role.Medic)
                    AddResolvedClothing(unit, MilitaryAssetResolver.FindClothing("mask", new[] { "World War gas mask 00" }));
                // Recoloring runs last so that every piece added above, extras included, gets the
                // role palette.
                RecolorUniform(unit, role);
            }
            catch (Exception ex)
            {
                // An exception partway through leaves the clothes added up to that point. It also
                // skips RecolorUniform, so those pieces keep their original colors.
                Debug.LogWarning("[Military Forces] Uniform setup failed for " + unit.Name + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Resolves and clones one item for each of eight slots in fixed order: helmet, vest,
        /// pants, boots, belt, goggles, backpack and gloves. The final bool argument is not read in
        /// this method.
        /// </summary>
        private static void AddSpecialLoadout(ModUnit unit, string[] helmet, string[] vest, string[] pants, string[] boots, string[] belt, string[] goggles, string[] backpack, string[] gloves, bool specialNamespace)
        {
            AddResolvedClothing(unit, MilitaryAssetResolver.FindSpecialClothing("helmet", helmet));
            AddResolvedClothing(unit, MilitaryAssetResolver.FindSpecialClothing("vest", vest));
            AddResolvedClothing(unit, MilitaryAssetResolver.FindSpecialClothing("pants", pants));
            AddResolvedClothing(unit, MilitaryAssetResolver.FindSpecialClothing("boots", boots));
            AddResolvedClothing(unit, MilitaryAssetResolver.FindSpecialClothing("belt", belt));
            AddResolvedClothing(unit, MilitaryAssetResolver.FindSpecialClothing("goggles", goggles));
            AddResolvedClothing(unit, MilitaryAssetResolver.FindSpecialClothing("backpack", backpack));
            AddResolvedClothing(unit, MilitaryAssetResolver.FindSpecialClothing("gloves", gloves));
        }

        /// <summary>
        /// Turns a resolved asset name into a cloned clothing item on the unit. A null or empty
        /// name returns without doing anything. If GetExactClothing returns null, nothing is added.
        /// A thrown exception is logged with the name and swallowed, so one missing piece never
        /// aborts the rest of the outfit.
        /// </summary>
        private static void AddResolvedClothing(ModUnit unit, string originalName)
        {
            if (string.IsNullOrEmpty(originalName)) return;
            try
            {
                ModClothing source = MilitaryAssetResolver.GetExactClothing(originalName);
                if (source != null) unit.Clothes.AddCloned(source);
            }
            catch (Exception ex) { Debug.LogWarning("[Military Forces] Clothing clone failed: " + originalName + " | " + ex.Message); }
        }

        /// <summary>
        /// Paints every clothing item on the unit with one of three colors, chosen from the item's
        /// name. Trouser-like items get the trouser color, footwear gets the boot color, and
        /// everything else gets the role's main color.
        /// </summary>
        private static void RecolorUniform(ModUnit unit, MilitaryIcons.Role role)
        {
            // Flat military palette tuned for TABS clothing slots.
            string main = "#283329";
            // The trouser and boot colors are shared defaults. Only Heavy and the three special
            // roles override the trouser color, and no role overrides the boot color.
            string trouser = "#1E251F";
            string boot = "#141815";

            switch (role)
            {
                case MilitaryIcons.Role.Rifleman: main = "#3A4638"; break;
                case MilitaryIcons.Role.Scout: main = "#31464A"; break;
                case MilitaryIcons.Role.Assault: main = "#3F392E"; break;
                case MilitaryIcons.Role.Gunner: main = "#374039"; break;
                case MilitaryIcons.Role.Heavy: main = "#2A322D"; trouser = "#202722"; break;
                case MilitaryIcons.Role.Marksman: main = "#45503B"; break;
                case MilitaryIcons.Role.Grenadier: main = "#4A432F"; break;
                case MilitaryIcons.Role.AT: main = "#40382A"; break;
                case MilitaryIcons.Role.Breacher: main = "#302E2A"; break;
                case MilitaryIcons.Role.Medic: main = "#526157"; break;
                case MilitaryIcons.Role.Engineer: main = "#3E4739"; break;
                case MilitaryIcons.Role.Commander: main = "#34485A"; break;
                case MilitaryIcons.Role.SpecialOperator: main = "#182A22"; trouser = "#202921"; break;
                case MilitaryIcons.Role.SpecialAssault: main = "#433425"; trouser = "#28231E"; break;
                case MilitaryIcons.Role.SpecialMedic: main = "#285043"; trouser = "#263B32"; break;
            }

            // The loop sees only what ApplyUniform added after clearing, so it must run after all
            // AddResolvedClothing calls.
            foreach (ModClothing cloth in unit.Clothes.List)
            {
                if (cloth == null) continue;
                try
                {
                    // A null name becomes an empty string. It matches none of the keywords and so
                    // falls to the main color.
                    string n = cloth.Name ?? string.Empty;
                    // The trouser test runs before the boot test, so a name matching both gets the
                    // trouser color. For example, "TABG pants 06" contains "pant" and gets the
                    // trouser color. "World War boots 00" fails the first test, matches "boot",
                    // and gets the boot color. "TABG helmet 02" matches neither and gets the main
                    // color.
                    if (n.IndexOf("pant", StringComparison.OrdinalIgnoreCase) >= 0 || n.IndexOf("trouser", StringComparison.OrdinalIgnoreCase) >= 0 || n.IndexOf("track", StringComparison.OrdinalIgnoreCase) >= 0)
                        cloth.Color(0, trouser, 0f);
                    else if (n.IndexOf("boot", StringComparison.OrdinalIgnoreCase) >= 0 || n.IndexOf("shoe", StringComparison.OrdinalIgnoreCase) >= 0)
                        cloth.Color(0, boot, 0f);
                    else
                        cloth.Color(0, main, 0f);
                }
                catch { }
            }
        }

        /// <summary>
        /// Asks the resolver for an installed weapon asset that fits the role keyword and the
        /// preferred names. It then creates a named copy and applies the given combat numbers. It
        /// returns null when nothing resolves, when creation returns null or when any setup step
        /// throws, and callers pass that null to Arm, which then leaves the unit unarmed.
        /// </summary>
        private static ModWeapon MakeWeapon(string displayName, string role, float damage, float cooldown, float range, int ammo, float spread, float recoil, params string[] preferred)
        {
            // The preferred names are passed as an array. Callers supply them in what looks like
            // best-first order, but how they are matched is up to the resolver.
            string source = MilitaryAssetResolver.FindWeapon(role, preferred);
            if (string.IsNullOrEmpty(source))
            {
                Debug.LogWarning("[Military Forces] No installed ranged weapon available for " + displayName);
                return null;
            }

            try
            {
                ModWeapon w = Mod.CreateWeapon(displayName, source);
                if (w == null) return null;
                w.Cooldown = cooldown;
                w.AttackRange = range;
                // Turning StartCooldown off is paired with the Cooldown value set just above.
                w.StartCooldown = false;
                w.Damage = damage;
                // Ammo, spread and recoil sit on the Ranged part of the weapon. An exception here
                // is caught below, and null is returned.
                w.Ranged.Ammo = ammo;
                w.Ranged.Spread = spread;
                w.Ranged.Recoil = recoil;
                // The log records which installed asset each display name ended up using, which is
                // the way to see what the resolver picked.
                Debug.Log("[Military Forces] " + displayName + " uses installed asset: " + source);
                return w;
            }
            catch (Exception ex)
            {
                Debug.LogWarning("[Military Forces] Weapon setup failed for " + displayName + ": " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Builds the weapon through MakeWeapon and then attaches a new explosion to its
        /// projectile. The weapon is still returned when it has no projectile or when the explosion
        /// cannot be made, so the unit stays armed but its shots do not explode.
        /// </summary>
        private static ModWeapon MakeExplosive(string displayName, string role, float damage, float cooldown, float range, int ammo, float spread, float recoil, float radius, float blastDamage, float force, params string[] preferred)
        {
            ModWeapon w = MakeWeapon(displayName, role, damage, cooldown, range, ammo, spread, recoil, preferred);
            // A null weapon or a weapon with no projectile returns right away, because there is
            // nothing to attach the explosion to.
            if (w == null || w.Ranged.Projectile == null) return w;
            try
            {
                // The explosion is named after the weapon plus a suffix and is based on
                // "ExplosionBombCannon". Radius, damage and force come from the caller; for the
                // Grenadier they are 2.7, 95 and 125.
                ModExplosion explosion = Mod.CreateExplosion(displayName + " Взрыв", "ExplosionBombCannon");
                if (explosion != null)
                {
                    explosion.Radius = radius; explosion.Damage = blastDamage; explosion.Force = force;
                    // The explosion is attached only when CreateExplosion returned an object.
                    // Otherwise the projectile keeps whatever explosion it already had.
                    w.Ranged.Projectile.Explosion = explosion;
                }
            }
            catch (Exception ex) { Debug.LogWarning("[Military Forces] Explosion setup failed for " + displayName + ": " + ex.Message); }
            return w;
        }

        /// <summary>
        /// A null weapon from MakeWeapon or MakeExplosive returns here, so the unit keeps whatever
        /// weapon it had. Every weapon that is given is put in the right hand, and the unit is
        /// marked two-handed.
        /// </summary>
        private static void Arm(ModUnit unit, ModWeapon weapon)
        {
            if (weapon == null) return;
            unit.RightWeapon = weapon;
            unit.TwoHanded = true;
        }

        /// <summary>
        /// Looks up a move by name and adds a clone of it to the unit. A null lookup adds nothing,
        /// and an exception is logged and swallowed.
        /// </summary>
        private static void TryMove(ModUnit unit, string name)
        {
            try
            {
                ModMove m = Mod.GetMove(name);
                if (m != null) unit.Moves.AddCloned(m);
            }
            catch (Exception ex) { Debug.LogWarning("[Military Forces] Ability unavailable: " + name + " | " + ex.Message); }
        }

        /// <summary>
        /// Uses the default health of 175 and sets no stats of its own, so all six physical stats
        /// come from ApplyCombatProfile. The steps run in the same order as in every Create method:
        /// base unit, cost, uniform, icon, profile, weapon.
        /// </summary>
        private static void CreateRifleman()
        {
            ModUnit unit = NewSoldier("Стрелок");
            unit.Cost = 230;
            ApplyUniform(unit, MilitaryIcons.Role.Rifleman);
            ApplyIcon(unit, MilitaryIcons.Role.Rifleman);
            ApplyCombatProfile(unit, MilitaryIcons.Role.Rifleman);
            Arm(unit, MakeWeapon("M16", "rifleman", 34f, 0.11f, 27f, 30, 0.045f, 10f, new[] { "M16", "rifle", "carbine", "assault" }));
        }

        /// <summary>
        /// Speed 1.25, TurnSpeed 1.3 and Priority 1.2 set here are replaced by the profile's 1.18,
        /// 1.28 and 1.35. Health 150 and cost 250 stay as set.
        /// </summary>
        private static void CreateScout()
        {
            ModUnit unit = NewSoldier("Разведчик", 150f);
            unit.Speed = 1.25f;
            unit.TurnSpeed = 1.3f;
            unit.Cost = 250;
            unit.Priority = 1.2f;
            ApplyUniform(unit, MilitaryIcons.Role.Scout, false, true);
            ApplyIcon(unit, MilitaryIcons.Role.Scout);
            ApplyCombatProfile(unit, MilitaryIcons.Role.Scout);
            Arm(unit, MakeWeapon("Карабин", "scout", 27f, 0.1f, 23f, 30, 0.075f, 8f, new[] { "MP5", "P90", "carbine", "submachine", "smg", "rifle" }));
        }

        /// <summary>
        /// Speed 1.16 set here is replaced by the profile's 1.1. Health 190 and cost 270 stay.
        /// </summary>
        private static void CreateAssault()
        {
            ModUnit unit = NewSoldier("Штурмовик", 190f);
            unit.Speed = 1.16f;
            unit.Cost = 270;
            ApplyUniform(unit, MilitaryIcons.Role.Assault);
            ApplyIcon(unit, MilitaryIcons.Role.Assault);
            ApplyCombatProfile(unit, MilitaryIcons.Role.Assault);
            Arm(unit, MakeWeapon("Штурмовая винтовка", "assault", 36f, 0.11f, 26f, 30, 0.05f, 11f, new[] { "SCAR", "AK", "M16", "FAMAS", "AUG", "assault", "rifle" }));
        }

        /// <summary>
        /// The profile replaces Speed 0.82, Mass 1.12 and Priority 1.05 with 0.86, 1.18 and 1.18.
        /// The 80-round magazine and recoil of 18 are kept, because MakeWeapon sets them directly.
        /// </summary>
        private static void CreateGunner()
        {
            ModUnit unit = NewSoldier("Пулемётчик", 225f);
            unit.Speed = 0.82f;
            unit.Mass = 1.12f;
            unit.Cost = 350;
            unit.Priority = 1.05f;
            ApplyUniform(unit, MilitaryIcons.Role.Gunner, true);
            ApplyIcon(unit, MilitaryIcons.Role.Gunner);
            ApplyCombatProfile(unit, MilitaryIcons.Role.Gunner);
            Arm(unit, MakeWeapon("Ручной пулемёт", "gunner", 22f, 0.09f, 24f, 80, 0.085f, 18f, new[] { "MG-42", "BAR", "Browning", "machine gun", "machinegun", "MG" }));
        }

        /// <summary>
        /// All four stats set here are replaced by the profile. Speed 0.68 becomes 0.72, Mass 1.3
        /// becomes 1.34, Balance 1.24 becomes 1.34, and BalanceStrength 1.2 becomes 1.38. Health
        /// 290 and cost 440 stay.
        /// </summary>
        private static void CreateHeavy()
        {
            ModUnit unit = NewSoldier("Тяжёлый пулемётчик", 290f);
            unit.Speed = 0.68f;
            unit.Mass = 1.3f;
            unit.Balance = 1.24f;
            unit.BalanceStrength = 1.2f;
            unit.Cost = 440;
            ApplyUniform(unit, MilitaryIcons.Role.Heavy, true);
            ApplyIcon(unit, MilitaryIcons.Role.Heavy);
            ApplyCombatProfile(unit, MilitaryIcons.Role.Heavy);
            Arm(unit, MakeWeapon("Тяжёлый пулемёт", "heavy", 26f, 0.11f, 24f, 90, 0.08f, 22f, new[] { "Browning M2", "Browning", "M2", "Mini Gun", "MG", "machinegun" }));
        }

        /// <summary>
        /// Speed 0.92 and Priority 1.35 become 0.9 and 1.48 after the profile. The rifle does 100
        /// damage with a 1.35 cooldown, 40 range and the tightest standard spread of 0.014.
        /// </summary>
        private static void CreateMarksman()
        {
            ModUnit unit = NewSoldier("Снайпер", 155f);
            unit.Speed = 0.92f;
            unit.Cost = 370;
            unit.Priority = 1.35f;
            ApplyUniform(unit, MilitaryIcons.Role.Marksman, false, true);
            ApplyIcon(unit, MilitaryIcons.Role.Marksman);
            ApplyCombatProfile(unit, MilitaryIcons.Role.Marksman);
            Arm(unit, MakeWeapon("Снайперская винтовка", "marksman", 100f, 1.35f, 40f, 10, 0.014f, 12f, new[] { "Barrett", "AWP", "M14", "sniper", "rifle" }));
        }

        /// <summary>
        /// The direct hit deals 24, and the attached explosion adds 95 damage in a 2.7 radius with
        /// force 125, if the resolved asset has a projectile. Speed 0.96 becomes 0.94 after the
        /// profile.
        /// </summary>
        private static void CreateGrenadier()
        {
            ModUnit unit = NewSoldier("Гренадёр", 185f);
            unit.Speed = 0.96f;
            unit.Cost = 400;
            ApplyUniform(unit, MilitaryIcons.Role.Grenadier);
            ApplyIcon(unit, MilitaryIcons.Role.Grenadier);
            ApplyCombatProfile(unit, MilitaryIcons.Role.Grenadier);
            Arm(unit, MakeExplosive("Гранатомёт", "grenadier", 24f, 1.35f, 28f, 6, 0.03f, 15f, 2.7f, 95f, 125f, new[] { "grenade", "launcher", "rocket", "cannon" }));
        }

        /// <summary>
        /// Speed 0.88 and Priority 1.5 become 0.86 and 1.52 after the profile. The launcher does 75
        /// direct and 160 blast damage in a 2.4 radius, with 4 rounds.
        /// </summary>
        private static void CreateAT()
        {
            ModUnit unit = NewSoldier("ПТ-боец", 190f);
            unit.Speed = 0.88f;
            unit.Cost = 420;
            unit.Priority = 1.5f;
            ApplyUniform(unit, MilitaryIcons.Role.AT, true);
            ApplyIcon(unit, MilitaryIcons.Role.AT);
            ApplyCombatProfile(unit, MilitaryIcons.Role.AT);
            Arm(unit, MakeExplosive("Противотанковый гранатомёт", "at", 75f, 1.9f, 34f, 4, 0.018f, 18f, 2.4f, 160f, 190f, new[] { "rocket", "launcher", "bazooka", "rocket launcher" }));
        }

        /// <summary>
        /// Speed 1.1 set here becomes 1.08 after the profile. With 13 range and 0.14 spread, this
        /// weapon has the shortest range and widest spread of all fifteen.
        /// </summary>
        private static void CreateBreacher()
        {
            ModUnit unit = NewSoldier("Штурмовик-дробовик", 210f);
            unit.Speed = 1.1f;
            unit.Cost = 315;
            ApplyUniform(unit, MilitaryIcons.Role.Breacher);
            ApplyIcon(unit, MilitaryIcons.Role.Breacher);
            ApplyCombatProfile(unit, MilitaryIcons.Role.Breacher);
            Arm(unit, MakeWeapon("Боевой дробовик", "breacher", 22f, 0.65f, 13f, 20, 0.14f, 12f, new[] { "AA-12", "shotgun", "Mossberg", "Double Barrel" }));
            // Must come after Arm, because it reads RightWeapon. The null check skips it when no
            // weapon resolved, so the eight projectiles per shot apply only to an armed breacher.
            if (unit.RightWeapon != null) unit.RightWeapon.Ranged.ProjectileAmount = 8;
        }

        /// <summary>
        /// Speed 1.06 becomes 1.04 after the profile, and Priority 0.9 matches the profile's value.
        /// "pistol" is among the preferred names, but Arm still marks the unit two-handed.
        /// </summary>
        private static void CreateMedic()
        {
            ModUnit unit = NewSoldier("Боевой медик", 185f);
            unit.Speed = 1.06f;
            unit.Cost = 335;
            unit.Priority = 0.9f;
            ApplyUniform(unit, MilitaryIcons.Role.Medic, false, true);
            ApplyIcon(unit, MilitaryIcons.Role.Medic);
            ApplyCombatProfile(unit, MilitaryIcons.Role.Medic);
            Arm(unit, MakeWeapon("Карабин медика", "medic", 30f, 0.12f, 24f, 30, 0.06f, 9f, new[] { "M16", "carbine", "rifle", "pistol" }));
        }

        /// <summary>
        /// Speed 1 matches the profile, so only health 210 and cost 355 differ from the baseline
        /// here.
        /// </summary>
        private static void CreateEngineer()
        {
            ModUnit unit = NewSoldier("Боевой инженер", 210f);
            unit.Speed = 1f;
            unit.Cost = 355;
            ApplyUniform(unit, MilitaryIcons.Role.Engineer);
            ApplyIcon(unit, MilitaryIcons.Role.Engineer);
            ApplyCombatProfile(unit, MilitaryIcons.Role.Engineer);
            Arm(unit, MakeWeapon("Инженерный карабин", "engineer", 31f, 0.11f, 24f, 30, 0.065f, 10f, new[] { "AUG", "FAMAS", "M16", "carbine", "rifle" }));
        }

        /// <summary>
        /// Speed 1.02 and Priority 1.45 become 1.0 and 1.55 after the profile. At 520 this is the
        /// most expensive of the standard roles.
        /// </summary>
        private static void CreateCommander()
        {
            ModUnit unit = NewSoldier("Командир", 245f);
            unit.Speed = 1.02f;
            unit.Cost = 520;
            unit.Priority = 1.45f;
            ApplyUniform(unit, MilitaryIcons.Role.Commander);
            ApplyIcon(unit, MilitaryIcons.Role.Commander);
            ApplyCombatProfile(unit, MilitaryIcons.Role.Commander);
            Arm(unit, MakeWeapon("Командная винтовка", "commander", 38f, 0.11f, 29f, 30, 0.04f, 9f, new[] { "SCAR", "M16", "AK", "rifle" }));
        }

        /// <summary>
        /// Priority 1.58 set here becomes 1.60 after the profile. The "special" role keyword goes
        /// to the weapon resolver, while the clothes come through the special loadout path.
        /// </summary>
        private static void CreateSpecialOperator()
        {
            ModUnit unit = NewSoldier("Оператор ССО", 260f);
            unit.Cost = 720;
            unit.Priority = 1.58f;
            ApplyUniform(unit, MilitaryIcons.Role.SpecialOperator, false, true);
            ApplyIcon(unit, MilitaryIcons.Role.SpecialOperator);
            ApplyCombatProfile(unit, MilitaryIcons.Role.SpecialOperator);
            Arm(unit, MakeWeapon("Штурмовой карабин ССО", "special", 38f, 0.105f, 28f, 36, 0.035f, 9f, new[] { "SCAR", "MP5", "M16", "AK", "carbine", "assault", "rifle" }));
        }


        /// <summary>
        /// Priority 1.46 matches the profile. Health 300 is the highest of any unit, and the
        /// rifle's 40 rounds and 42 damage are the largest rifle values in the faction.
        /// </summary>
        private static void CreateSpecialAssault()
        {
            ModUnit unit = NewSoldier("Штурмовой ветеран", 300f);
            unit.Cost = 760;
            unit.Priority = 1.46f;
            ApplyUniform(unit, MilitaryIcons.Role.SpecialAssault, true);
            ApplyIcon(unit, MilitaryIcons.Role.SpecialAssault);
            ApplyCombatProfile(unit, MilitaryIcons.Role.SpecialAssault);
            Arm(unit, MakeWeapon("Штурмовая винтовка ветерана", "special_assault", 42f, 0.105f, 27f, 40, 0.045f, 11f, new[] { "SCAR", "AK", "M16", "assault", "rifle" }));
        }

        /// <summary>
        /// Priority 1.24 matches the profile. This unit and SpecialOperator are the two special
        /// roles that get a backpack, and it also gets the dodge move from its profile.
        /// </summary>
        private static void CreateSpecialMedic()
        {
            ModUnit unit = NewSoldier("Медик ССО", 245f);
            unit.Cost = 680;
            unit.Priority = 1.24f;
            ApplyUniform(unit, MilitaryIcons.Role.SpecialMedic, false, true);
            ApplyIcon(unit, MilitaryIcons.Role.SpecialMedic);
            ApplyCombatProfile(unit, MilitaryIcons.Role.SpecialMedic);
            Arm(unit, MakeWeapon("Карабин медика ССО", "special_medic", 33f, 0.11f, 25f, 36, 0.05f, 9f, new[] { "M16", "SCAR", "MP5", "carbine", "rifle" }));
        }

    }
}
