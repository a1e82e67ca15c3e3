/*
 * Builds random display names for bots and players from fixed word lists, using Unity's random
 * generator. A player name is always an adjective plus a noun, with a one-in-four chance of a
 * number from 1 to 999 added to the end. A bot name takes that same form or, at even odds, a
 * person-style name from the real-name list. Names are not checked against each other, so repeats
 * can occur.
 */
using System;
using UnityEngine;

namespace Utils {
    public static class UniqueNameGenerator {
        private static readonly string[] _realNames = {
            "Hannah", "Maya", "Julie", "Marie", "Emily", "Sharon", "Lina", "Ella", "Grace", "Karen", "Zoe", "Lilly",
            "David", "Ben", "John", "Frank", "Hans", "Alex", "Dima", "Thomas", "Ethan", "Noah", "Martin", "Andrea",
            "Marc", "Joe", "Maria", "Max", "James", "Jack", "Pete", "Tom", "Jacques", "Pierre", "Philippe", "Clair",
            "Eddie", "George", "Dana", "Shelly", "Stan", "Eric"
        };

        private static readonly string[] _fakeNames = {
            "Aseia", "Frilillan", "Asterid", "Galoadia", "Seildan", "Freirith", "Nydorev", "Tedrinnor", "Yeicia",
            "Ziaand", "Prin", "Nydoegan", "Greria", "Dryssa", "Dret", "Qigobwyn", "Ethaudda", "Erohard", "Galalessa",
            "Gwetram", "Afalecien"
        };

        private static readonly string[] _adjectives = {
            "Superb", "Military", "Toxic", "Magnetic", "Ultimate", "Mighty",
            "Blind", "Crimson", "Average", "Famous", "Wounded", "Deadly", "Death", "Danger", "Massive", "Big", "Tiny",
            "Small", "Metal", "Shiny", "Rusty", "Awesome", "Long", "Short", "Clean", "Black", "Blue", "Red", "Green",
            "White", "Dead", "Brave", "Proud", "Angry", "Mad", "Scary"
        };

        private static readonly string[] _nouns = {
            "Bullet", "Chameleon", "Smasher", "Monkey", "Freak", "Blaze", "Tornado", "Defender", "Cyborg", "Machine",
            "Storm",
            "Dragon", "Shield", "Bomb", "Sword", "Gun", "Flame", "Tank", "Jet", "Mech", "Ally", "Ship", "Penny",
            "Soldier",
            "Fighter", "Danger", "Fire", "Fight", "Major", "Rifle", "Grunt", "Robot", "Army", "Killer", "War", "Clash",
            "Crash", "Kaiju", "Monster"
        };

        public static string GenerateBotName() {
            // Unity's integer Range excludes its maximum, so Range(0, 2) yields 0 or 1 and each
            // branch has a one-in-two chance.
            var randomInt = UnityEngine.Random.Range(0, 2);
            if (randomInt != 0) {
                return InternalGenerateDescriptiveName();
            }

            return InternalGenerateName();
        }

        public static string GeneratePlayerName() {
            return InternalGenerateDescriptiveName();
        }

        /// <summary>
        /// GenerateBotName uses the default argument, so the fake-name list is reached only when a
        /// caller passes false.
        /// </summary>
        private static string InternalGenerateName(bool useRealNames = true) {
            var nameArray = (useRealNames) ? _realNames : _fakeNames;
            // A coin flip lowercases the picked name. A one-in-three chance adds a capital letter
            // from Range(65, 90), which gives codes 65 to 89, that is 'A' to 'Y'. A one-in-four
            // chance adds a number from 1 to 999. For example, a lowercased name, then 'Q', then
            // 42 gives the name followed by "Q42".
            return (UnityEngine.Random.Range(0, 2) == 0
                       ? nameArray[UnityEngine.Random.Range(0, nameArray.Length)]
                       : nameArray[UnityEngine.Random.Range(0, nameArray.Length)].ToLower())
                   + (UnityEngine.Random.Range(0, 3) == 0 ? ((char)UnityEngine.Random.Range(65, 90)).ToString() : "")
                   + (UnityEngine.Random.Range(0, 4) == 0 ? UnityEngine.Random.Range(1, 1000).ToString() : "");
        }

        private static string InternalGenerateDescriptiveName() {
            // The two picks are independent, so "Mighty", "Dragon" and 7 give "MightyDragon7".
            // "Danger" is in both lists, so "DangerDanger" can occur.
            return _adjectives[UnityEngine.Random.Range(0, _adjectives.Length)] +
                   _nouns[UnityEngine.Random.Range(0, _nouns.Length)]
                   + (UnityEngine.Random.Range(0, 4) == 0 ? UnityEngine.Random.Range(1, 1000).ToString() : "");
        }

    }
}
