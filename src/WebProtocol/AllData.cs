/*
 * Client-side model of a player's account: currency totals, clear counts per difficulty, bought
 * packages, angel and sundries levels keyed by index, and one Character per Character.Type. The
 * AllData constructor fills the character array by position, and each Character starts with weapon
 * 1 and skill 1 at level 1. It also gives angel 1 level 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 0219
namespace WebProtocol
{
    public class Character
    {
        public int weapon_skin;
        public int body_skin;
        public Type type = Type.Amos;
        public Dictionary<int, int> weapon = new Dictionary<int, int>(10);
        public Dictionary<int, int> skill = new Dictionary<int, int>(3);
        public Dictionary<int, int> skin = new Dictionary<int, int>();

        public Character(int index)
        {
            // The position is shifted by one into the 1-based enum: index 0 gives Amos (1) and
            // index 1 gives Andra (2).
            type = (Type)index + 1;
            weapon.Add(1, 1);
            skill.Add(1, 1);
        }

        public enum Type
        {
            Amos = 1,
            Andra
        }
    }

    public class AllData
    {
        public enum Package
        {
            None,
            Starter,
            Upgrade
        }

        public int gold;
        public int blackSoul;
        public int redSoul;
        public int easyClear;
        public int normalClear;
        public int hardClear;
        public List<Package> paidPackage = new List<Package>(2);
        public Dictionary<int, int> angel = new Dictionary<int, int>(10);
        public Dictionary<int, int> sundries = new Dictionary<int, int>(10);
        /// <summary>
        /// The length is (int)Character.Type.Andra, which is 2, so there is one slot for each enum
        /// member.
        /// </summary>
        public Character[] characters = new Character[(int)Character.Type.Andra];

        public AllData()
        {
            for (int i = 0; i < (int)Character.Type.Andra; ++i)
            {
                characters[i] = new Character(i);
            }
            angel.Add(1, 1);
        }
    }
}
