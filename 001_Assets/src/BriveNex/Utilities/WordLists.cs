/*
 * Holds comma-separated lists of colors, animals and adjectives and exposes each as a list of
 * words.
 */
using System;
using System.Collections.Generic;

namespace BriveNex.Utilities
{
    public class WordLists
    {
        private static readonly string colors = "Amber,Ash,Asphalt,Auburn,Avocado,Aquamarine,Azure,Beige,Bisque,Black,Blue,Bone,Bordeaux,Brass,Bronze,Brown,Burgundy,Camel,Caramel,Celeste,Cerulean,Champagne,Charcoal,Chartreuse,Chestnut,Chocolate,Citron,Claret,Coal,Cobalt,Coffee,Coral,Cream,Crimson,Cyan,Denim,Desert,Ebony,Ecru,Emerald,Feldspar,Fuchsia,Gold,Gray,Green,Indigo,Ivory,Khaki,Lime,Magenta,Maroon,Pink,Purple,Red,Rust,Sienna,Silver,Steel,Tan,Teal,Tomato,Violet,White,Yellow";
        /// <summary>
        /// One animal per letter from A to Z, in order; Camel also appears among the colors.
        /// </summary>
        private static string animals = "Alligator,Bandicoot,Camel,Dingo,Echidna,Firefly,Gibbon,Hedgehog,Iguana,Jellyfish,Kiwi,Lemming,Mockingbird,Nightingale,Opossum,Piranha,Quokka,Roadrunner,Salamander,Tiglon,Urial,Vulture,Whippet,Xerinae,Yak,Zebra";
        /// <summary>
        /// One adjective per letter from A to Z, in order.
        /// </summary>
        private static string adjectives = "Attractive,Bald,Chubby,Dazzling,Elegant,Fancy,Glamorous,Handsome,Impressive,Jumping,Kinky,Long,Magnificent,Negative,Optimal,Plain,Quaint,Recurrent,Scruffy,Tiny,Underrated,Vivid,Wishful,Xenomorphic,Yielding,Zippy";

        /// <summary>
        /// Each access splits the string again and returns a new list, so callers can change it
        /// without affecting later reads.
        /// </summary>
        public static List<string> Animals => new List<string>(animals.Split(','));
        public static List<string> Colors => new List<string>(colors.Split(','));
        public static List<string> Adjectives => new List<string>(adjectives.Split(','));


    }
}
