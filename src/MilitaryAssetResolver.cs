/*
 * Resolves weapon and clothing names from Utilities.database for a military unit setup. Weapons
 * are found by scoring every weapon entity name against a role and a list of preferred names, and
 * the winner's display name is cached per role. Clothing is found only by exact display-name match
 * against preferred names, limited to a fixed per-slot allow-list of internal prop names, while
 * per-slot sets steer repeated calls toward items not yet handed out. GetExactClothing turns a
 * returned internal prop name back into a ModClothing by finding its GameObject. All state is
 * static and shared by every caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Landfall.TABS;
using VallaTec.TABSSimp;

namespace VallaTec
{
    public static class MilitaryAssetResolver
    {
        /// <summary>
        /// Maps a role string, matched case-sensitively, to the display name FindWeapon returned
        /// for it. Nothing in this class clears it, so a successful result for a role is reused on
        /// every later call.
        /// </summary>
        private static readonly Dictionary<string, string> weaponCache = new Dictionary<string, string>();
        /// <summary>
        /// One case-insensitive set per slot key, holding both the internal and display names
        /// already handed out. FindClothing keys by the bare slot and FindSpecialClothing by
        /// "special_" plus the slot, so the two keep separate records and can return the same item.
        /// </summary>
        private static readonly Dictionary<string, HashSet<string>> usedClothingBySlot = new Dictionary<string, HashSet<string>>();

        public static string FindWeapon(string role, params string[] preferred)
        {
            // Only a non-empty cached value short-circuits; a role cached as null falls through
            // and enumerates the database again.
            if (weaponCache.TryGetValue(role, out string cached) && !string.IsNullOrEmpty(cached)) return cached;

            List<string> candidates = new List<string>();
            try
            {
                foreach (GameObject go in Utilities.database.GetWeapons())
                {
                    if (go == null) continue;
                    WeaponItem item = go.GetComponentInChildren<WeaponItem>();
                    if (item == null || item.Entity == null) continue;
                    string name = item.Entity.Name;
                    // Names are deduplicated case-insensitively, keeping the first spelling seen.
                    if (!string.IsNullOrEmpty(name) && !candidates.Contains(name, StringComparer.OrdinalIgnoreCase)) candidates.Add(name);
                }
            }
            catch (Exception e)
            {
                // If enumeration throws partway, the names gathered so far are still scored below.
                Debug.LogWarning($"[Military Forces] Could not enumerate weapons: {e.Message}");
            }

            // The cutoff is 45. A lone "Pistol" for role "rifleman" scores 20 and yields null,
            // while "Assault Rifle" normalizes to ASSAULTRIFLE and scores RIFLE 55 + ASSAULT 60 +
            // rifleman overlay RIFLE 70 = 185.
            string raw = Pick(candidates, role, preferred, WeaponScore, minimumScore: 45);
            if (!string.IsNullOrEmpty(raw))
            {
                // The cache and the return value hold the display name from GetProperName, not the
                // internal entity name that the clothing lookups return.
                string display = Utilities.GetProperName(raw);
                weaponCache[role] = display;
                Debug.Log($"[Military Forces] Weapon lookup {role}: {raw} -> {display}");
                return display;
            }

            weaponCache[role] = null;
            return null;
        }

        /// <summary>
        /// Collects distinct prop entity names from the character-prop list, case-insensitively. On
        /// an exception it logs and returns whatever was gathered, possibly an empty list.
        /// </summary>
        private static List<string> GetClothingInternalNames()
        {
            List<string> candidates = new List<string>();
            try
            {
                foreach (GameObject go in Utilities.database.GetCharacterProps())
                {
                    if (go == null) continue;
                    PropItem item = go.GetComponentInChildren<PropItem>();
                    if (item == null || item.Entity == null) continue;
                    string name = item.Entity.Name;
                    if (!string.IsNullOrEmpty(name) && !candidates.Contains(name, StringComparer.OrdinalIgnoreCase)) candidates.Add(name);
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning($"[Military Forces] Could not enumerate clothing: {e.Message}");
            }
            return candidates;
        }

        /// <summary>
        /// Returns an internal prop name, not a display name, for the slot, or null when no
        /// preferred name matches a slot-compatible prop. The prop list is read again on every
        /// call.
        /// </summary>
        public static string FindClothing(string slot, params string[] preferred)
        {
            List<string> candidates = GetClothingInternalNames();
            if (!usedClothingBySlot.TryGetValue(slot, out HashSet<string> used)) {
                used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                usedClothingBySlot[slot] = used;
            }

            // Pants bypass the preferred list: the fixed internal name is returned whenever it
            // exists, whatever the used set holds, so every call gets the same pants.
            if (slot == "pants")
            {
                if (candidates.Any(x => string.Equals(x, "PROP_PANTS004", StringComparison.OrdinalIgnoreCase)))
                {
                    used.Add("PROP_PANTS004");
                    Debug.Log($"[Military Forces] Verified military pants (exact): PROP_PANTS004 -> {Utilities.GetProperName("PROP_PANTS004")}");
                    return "PROP_PANTS004";
                }

                Debug.LogError("[Military Forces] Required military pants asset is missing: PROP_PANTS004");
                return null;
            }

            string selectedInternalName = null;

            // Prefer slot-compatible exact military names only.
            foreach (string preferredName in preferred ?? Array.Empty<string>())
            {
                // The outer loop runs over preferred names, so the earliest preferred name with an
                // available match wins even if a later one comes first in the prop list. The
                // display name is compared with the preferred name, while compatibility is checked
                // on the internal name.
                foreach (string internalName in candidates)
                {
                    string display = Utilities.GetProperName(internalName);
                    if (!string.Equals(display, preferredName, StringComparison.OrdinalIgnoreCase)) continue;
                    if (!IsSlotCompatible(internalName, slot)) continue;
                    // Both forms are checked because the used set stores both, so two props
                    // sharing a display name count as one once either is taken.
                    if (used.Contains(internalName) || used.Contains(display)) continue;
                    selectedInternalName = internalName;
                    break;
                }
                if (selectedInternalName != null) break;
            }

            // Do not allow slot-incompatible assets, even if they exactly match a preferred name.
            if (selectedInternalName == null)
            {
                // Repeats the first pass without the used filter, so once every matching item has
                // been handed out, a used one is returned again instead of null.
                foreach (string preferredName in preferred ?? Array.Empty<string>())
                {
                    foreach (string internalName in candidates)
                    {
                        string display = Utilities.GetProperName(internalName);
                        if (!string.Equals(display, preferredName, StringComparison.OrdinalIgnoreCase)) continue;
                        if (!IsSlotCompatible(internalName, slot)) continue;
                        selectedInternalName = internalName;
                        break;
                    }
                    if (selectedInternalName != null) break;
                }
            }

            // Deliberately do NOT fallback to broad scoring for specific items.
            if (selectedInternalName == null) return null;

            // Recording both names lets the first pass of later calls skip this item by either
            // name.
            used.Add(selectedInternalName);
            used.Add(Utilities.GetProperName(selectedInternalName));

            Debug.Log($"[Military Forces] Verified military clothing {slot}: {selectedInternalName} -> {Utilities.GetProperName(selectedInternalName)}");
            return selectedInternalName;
        }

        /// <summary>
        /// Same selection as FindClothing, including the fixed pants shortcut, but with its own
        /// used set. Special picks neither use up nor are blocked by regular picks for the same
        /// slot.
        /// </summary>
        public static string FindSpecialClothing(string slot, params string[] preferred)
        {
            List<string> candidates = GetClothingInternalNames();
            string key = "special_" + slot;
            if (!usedClothingBySlot.TryGetValue(key, out HashSet<string> used)) {
                used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                usedClothingBySlot[key] = used;
            }

            if (slot == "pants")
            {
                if (candidates.Any(x => string.Equals(x, "PROP_PANTS004", StringComparison.OrdinalIgnoreCase)))
                {
                    used.Add("PROP_PANTS004");
                    Debug.Log($"[Military Forces] Verified SPECIAL military pants (exact): PROP_PANTS004 -> {Utilities.GetProperName("PROP_PANTS004")}");
                    return "PROP_PANTS004";
                }

                Debug.LogError("[Military Forces] Required SPECIAL military pants asset is missing: PROP_PANTS004");
                return null;
            }

            string selectedInternalName = null;

            // The first pass skips items already returned for this special slot. The second pass
            // below allows reuse when nothing unused remains.
            foreach (string preferredName in preferred ?? Array.Empty<string>())
            {
                foreach (string internalName in candidates)
                {
                    string display = Utilities.GetProperName(internalName);
                    if (!string.Equals(display, preferredName, StringComparison.OrdinalIgnoreCase)) continue;
                    if (!IsSlotCompatible(internalName, slot)) continue;
                    if (used.Contains(internalName) || used.Contains(display)) continue;
                    selectedInternalName = internalName;
                    break;
                }
                if (selectedInternalName != null) break;
            }

            if (selectedInternalName == null)
            {
                foreach (string preferredName in preferred ?? Array.Empty<string>())
                {
                    foreach (string internalName in candidates)
                    {
                        string display = Utilities.GetProperName(internalName);
                        if (!string.Equals(display, preferredName, StringComparison.OrdinalIgnoreCase)) continue;
                        if (!IsSlotCompatible(internalName, slot)) continue;
                        selectedInternalName = internalName;
                        break;
                    }
                    if (selectedInternalName != null) break;
                }
            }

            if (selectedInternalName == null) return null;

            used.Add(selectedInternalName);
            used.Add(Utilities.GetProperName(selectedInternalName));

            Debug.Log($"[Military Forces] Verified SPECIAL military clothing {slot}: {selectedInternalName} -> {Utilities.GetProperName(selectedInternalName)}");
            return selectedInternalName;
        }

        /// <summary>
        /// Scans the character props again and wraps the first one whose entity name matches
        /// case-insensitively, which fits the internal names the clothing lookups return. Null or
        /// empty input, no match, or an exception all give null.
        /// </summary>
        public static ModClothing GetExactClothing(string internalPropName)
        {
            if (string.IsNullOrEmpty(internalPropName)) return null;
            try
            {
                foreach (GameObject go in Utilities.database.GetCharacterProps())
                {
                    if (go == null) continue;
                    PropItem item = go.GetComponentInChildren<PropItem>();
                    if (item == null || item.Entity == null) continue;
                    if (string.Equals(item.Entity.Name, internalPropName, StringComparison.OrdinalIgnoreCase))
                        return new ModClothing(go);
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning($"[Military Forces] Exact clothing lookup failed: {internalPropName} | {e.Message}");
            }
            return null;
        }

        /// <summary>
        /// Keeps the highest-scoring item. Because the comparison is strict, a tie goes to the
        /// earlier item in the list. With an empty list, bestScore stays int.MinValue, falls below
        /// any minimum, and the result is null.
        /// </summary>
        private static string Pick(List<string> items, string role, string[] preferred, Func<string, string, string[], int> scorer, int minimumScore)
        {
            string best = null;
            int bestScore = int.MinValue;
            foreach (string item in items)
            {
                int score = scorer(item, role, preferred);
                if (score > bestScore) { bestScore = score; best = item; }
            }
            if (bestScore < minimumScore) return null;
            Debug.Log($"[Military Forces] Resolved {role} -> {best}");
            return best;
        }

        /// <summary>
        /// Sums additive bonuses: matches with preferred names, then token bonuses weighted by
        /// role, then a role overlay that adds again for the same tokens, then a flat penalty.
        /// Tokens match as substrings of the normalized name, so one name can earn several. For
        /// example, "MP5" for role "scout" gets 115 from the base table plus 125 from the overlay,
        /// 240 in all.
        /// </summary>
        private static int WeaponScore(string name, string role, string[] preferred)
        {
            string normalized = Normalize(name);
            int score = 0;
            foreach (string p in preferred ?? Array.Empty<string>())
            {
                string n = Normalize(p);
                // An exact normalized match earns 260 for each preferred entry. A substring match
                // needs at least four characters, so preferred "AK-47" adds 75 to "AK-47 Custom"
                // (AK47CUSTOM), but a two-character entry like "M2" adds nothing unless it matches
                // exactly.
                if (!string.IsNullOrEmpty(n) && normalized == n) score += 260;
                else if (!string.IsNullOrEmpty(n) && n.Length >= 4 && normalized.Contains(n)) score += 75;
            }

            Add(ref score, normalized, "RIFLE", 55); Add(ref score, normalized, "CARBINE", 50);
            Add(ref score, normalized, "ASSAULT", 60); Add(ref score, normalized, "AUTOMATIC", 45);
            Add(ref score, normalized, "SUBMACHINE", 45); Add(ref score, normalized, "SMG", 40);
            Add(ref score, normalized, "MACHINEGUN", 55); Add(ref score, normalized, "MACHINE", 25);
            // Weights with a ternary depend on the role. SHOTGUN is worth 110 for "breacher" and
            // 40 for every other role.
            Add(ref score, normalized, "MG", 25); Add(ref score, normalized, "SHOTGUN", role == "breacher" ? 110 : 40);
            Add(ref score, normalized, "PISTOL", role == "medic" ? 45 : 20); Add(ref score, normalized, "HANDGUN", role == "medic" ? 45 : 20);
            Add(ref score, normalized, "ROCKET", role == "at" ? 130 : 30); Add(ref score, normalized, "LAUNCHER", role == "at" || role == "grenadier" ? 100 : 25);
            Add(ref score, normalized, "GRENADE", role == "grenadier" ? 120 : 15); Add(ref score, normalized, "SNIPER", role == "marksman" ? 140 : 20);
            Add(ref score, normalized, "BARRETT", role == "marksman" ? 120 : 10); Add(ref score, normalized, "M14", role == "marksman" ? 110 : 25);
            Add(ref score, normalized, "AK47", role == "assault" ? 95 : 35); Add(ref score, normalized, "M16", role == "rifleman" ? 95 : 50);
            Add(ref score, normalized, "SCAR", role == "commander" ? 100 : 55); Add(ref score, normalized, "MG42", role == "gunner" || role == "heavy" ? 120 : 15);
            Add(ref score, normalized, "M2", role == "heavy" ? 130 : 15); Add(ref score, normalized, "BROWNING", role == "heavy" ? 125 : 15);
            Add(ref score, normalized, "MP5", role == "scout" ? 115 : 35); Add(ref score, normalized, "P90", role == "scout" ? 105 : 25);
            Add(ref score, normalized, "FAMAS", role == "engineer" ? 95 : 45); Add(ref score, normalized, "AUG", role == "engineer" ? 95 : 45);
            Add(ref score, normalized, "MUSKET", role == "rifleman" ? 25 : 4); Add(ref score, normalized, "TABG", 20);

            // Role overlays.
            if (role == "scout") { Add(ref score, normalized, "MP5", 125); Add(ref score, normalized, "P90", 115); Add(ref score, normalized, "CARBINE", 90); }
            else if (role == "rifleman" || role == "medic") { Add(ref score, normalized, "M16", 115); Add(ref score, normalized, "RIFLE", 70); }
            else if (role == "assault" || role == "commander") { Add(ref score, normalized, "AK47", 115); Add(ref score, normalized, "SCAR", 110); Add(ref score, normalized, "ASSAULT", 85); }
            else if (role == "gunner" || role == "heavy") { Add(ref score, normalized, "MG42", 150); Add(ref score, normalized, "MACHINEGUN", 90); Add(ref score, normalized, "BROWNING", 75); }
            else if (role == "marksman") { Add(ref score, normalized, "BARRETT", 155); Add(ref score, normalized, "M14", 135); Add(ref score, normalized, "SNIPER", 110); }
            else if (role == "breacher") { Add(ref score, normalized, "SHOTGUN", 150); Add(ref score, normalized, "AA12", 125); }
            else if (role == "engineer") { Add(ref score, normalized, "AUG", 125); Add(ref score, normalized, "FAMAS", 115); }
            else if (role == "grenadier") { Add(ref score, normalized, "GRENADE", 90); Add(ref score, normalized, "LAUNCHER", 110); }
            else if (role == "at") { Add(ref score, normalized, "ROCKET", 165); Add(ref score, normalized, "LAUNCHER", 125); }

            // A single 260 is subtracted if any listed word appears, however many do, which
            // cancels one exact preferred match. Substrings count, so "CROSSBOW" also contains
            // BOW, and a name containing SCARAB has already earned the SCAR bonus before this
            // deduction.
            if (normalized.Contains("SWORD") || normalized.Contains("AXE") || normalized.Contains("SPEAR") || normalized.Contains("HAMMER") || normalized.Contains("BOW") || normalized.Contains("CROSSBOW") || normalized.Contains("SHIELD") || normalized.Contains("SCARAB") || normalized.Contains("WAND") || normalized.Contains("STAFF") || normalized.Contains("MAGIC") || normalized.Contains("LASER") || normalized.Contains("PLASMA") || normalized.Contains("BLASTER") || normalized.Contains("RAYGUN") || normalized.Contains("FLINTLOCK") || normalized.Contains("TRIDENT") || normalized.Contains("MACE")) score -= 260;
            return score;
        }

        /// <summary>
        /// Allow-list of internal prop names per slot, compared case-insensitively. "shoulder" and
        /// any unknown slot give false, so clothing lookups for them return null.
        /// </summary>
        private static bool IsSlotCompatible(string rawName, string slot)
        {
            switch (slot)
            {
                case "helmet":
                    return IsOneOf(rawName, "PROP_M1HELMETLOOSE", "PROP_KEVLARHELMET001", "PROP_WW_USHELMET001", "PROP_WW_GERMANHELMET001", "PROP_HEAVYHELMET001_OPEN", "PROP_HEAVYHELMET001", "PROP_WW_USHELMET002", "PROP_KEVLARHELMET001GOGGLES", "PROP_KEVLARHELMET002");
                case "vest":
                    return IsOneOf(rawName, "PROP_FLAKTJACKET001", "PROP_BULLETPROOFVEST001", "PROP_BULLETPROOFVEST002", "PROP_BULLETPROOFVEST003", "PROP_BULLETPROOFVEST004", "PROP_BULLETPROOFVEST005");
                case "pants":
                    return IsOneOf(rawName, "PROP_PANTS001", "PROP_PANTS001_1", "PROP_PANTS002", "PROP_PANTS003", "PROP_PANTS004");
                case "boots":
                    return IsOneOf(rawName, "PROP_WW_AMERICANBOOTS001", "PROP_WW_BRITISHBOOTS001", "PROP_WW_GERMANBOOTS001", "PROP_WW_RUSSIANBOOTS001", "PROP_BOOTS001", "PROP_BOOTS002");
                case "belt":
                    return IsOneOf(rawName, "PROP_WW_AMMOBELT001", "PROP_WW_GRENADEBELT001");
                case "backpack":
                    return IsOneOf(rawName, "PROP_WW_BACKPACK001");
                case "gloves":
                    return IsOneOf(rawName, "PROP_WILNYL_GLOVES001");
                case "goggles":
                    return IsOneOf(rawName, "PROP_GOGGLES001", "PROP_WW_GLASSES001", "PROP_NIGHTVISIONGOGGLES001");
                case "mask":
                    return IsOneOf(rawName, "PROP_WW_GASMASK001");
                case "shoulder":
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Uses case-insensitive ordinal comparison; a null allowed array gives false.
        /// </summary>
        private static bool IsOneOf(string value, params string[] allowed)
        {
            foreach (string item in allowed ?? Array.Empty<string>())
                if (string.Equals(value, item, StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }

        /// <summary>
        /// string.Contains here is ordinal and case-sensitive. It matches only because WeaponScore
        /// passes the uppercased normalized name and every token is uppercase.
        /// </summary>
        private static void Add(ref int score, string value, string token, int amount) { if (value.Contains(token)) score += amount; }
        /// <summary>
        /// Drops every character that is not a letter or digit and uppercases invariantly, so "M-16
        /// A2" becomes "M16A2". Null or empty input gives an empty string, and an empty preferred
        /// entry is never counted as a match.
        /// </summary>
        private static string Normalize(string value) { return string.IsNullOrEmpty(value) ? string.Empty : new string(value.Where(char.IsLetterOrDigit).ToArray()).ToUpperInvariant(); }
    }
}
