// Stand-in for the game's content: catalogue items and the content database that the host fills
// with weapons, character props and moves, each under its internal name and with its display name.
using System.Collections.Generic;
using UnityEngine;

namespace Landfall.TABS
{
    public class ItemEntity
    {
        public string Name;
    }

    public class CatalogueItem : MonoBehaviour
    {
        public ItemEntity Entity = new ItemEntity();
    }

    public class WeaponItem : CatalogueItem { }

    public class PropItem : CatalogueItem { }

    public class ContentDatabase
    {
        private readonly List<GameObject> weapons = new List<GameObject>();
        private readonly List<GameObject> props = new List<GameObject>();
        private readonly List<GameObject> moves = new List<GameObject>();
        private readonly Dictionary<string, string> properNames = new Dictionary<string, string>();

        public IEnumerable<GameObject> GetWeapons() { return weapons; }
        public IEnumerable<GameObject> GetCharacterProps() { return props; }
        public IEnumerable<GameObject> GetMoves() { return moves; }

        /// <summary>The display name of an item's internal name; a name with none is its own.</summary>
        public string GetProperName(string internalName)
        {
            return internalName != null && properNames.TryGetValue(internalName, out string proper) ? proper : internalName;
        }

        // Host side: each item is a GameObject named after its internal name, carrying the item.
        public void AddWeapon(string internalName, string properName) { weapons.Add(Item<WeaponItem>(internalName, properName)); }
        public void AddCharacterProp(string internalName, string properName) { props.Add(Item<PropItem>(internalName, properName)); }
        public void AddMove(string internalName, string properName) { moves.Add(new GameObject(internalName)); properNames[internalName] = properName; }

        /// <summary>
        /// Host side: adds plain GameObjects that carry no item until the catalogue holds this
        /// many props and weapons, as a whole game holds far more than the plug-in looks at.
        /// </summary>
        public void FillUpTo(int propCount, int weaponCount)
        {
            while (props.Count < propCount) props.Add(new GameObject("Prop"));
            while (weapons.Count < weaponCount) weapons.Add(new GameObject("Weapon"));
        }

        private GameObject Item<T>(string internalName, string properName) where T : CatalogueItem, new()
        {
            GameObject go = new GameObject(internalName);
            go.AddComponent<T>().Entity.Name = internalName;
            properNames[internalName] = properName;
            return go;
        }
    }
}

// Launcher imports this namespace of the game's and uses nothing from it.
namespace TeamGrad.BeeEngine.Game.Factions
{
    internal static class NamespaceAnchor { }
}
