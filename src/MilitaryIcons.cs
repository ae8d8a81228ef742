using System.Collections.Generic;
using UnityEngine;

namespace VallaTec
{
    public static class MilitaryIcons
    {
        public enum Role { Rifleman, Scout, Assault, Gunner, Heavy, Marksman, Grenadier, AT, Breacher, Medic, Engineer, Commander, SpecialOperator, SpecialAssault, SpecialMedic }

        private static readonly Dictionary<Role, Sprite> icons = new Dictionary<Role, Sprite>();

        public static Sprite CreateFactionIcon()
        {
            return CreateBlankIcon();
        }

        /// <summary>
        /// Each role's icon is made on the first call for that role and handed out again on later
        /// ones.
        /// </summary>
        public static Sprite Get(Role role)
        {
            if (!icons.TryGetValue(role, out Sprite icon))
            {
                icon = CreateBlankIcon();
                icons[role] = icon;
            }
            return icon;
        }

        /// <summary>
        /// The icon art is not part of the source, so every icon is a blank placeholder: a small
        /// empty texture made into a sprite.
        /// </summary>
        private static Sprite CreateBlankIcon()
        {
            Texture2D texture = new Texture2D(32, 32);
            return Sprite.Create(texture, new Rect(0f, 0f, 32f, 32f), new Vector2(0.5f, 0.5f));
        }
    }
}
