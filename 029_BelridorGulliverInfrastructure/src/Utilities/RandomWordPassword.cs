/*
 * RandomWordPassword: absent from the first commit; written from its one caller (047's
 * BleapPasswordPopupViewModel shows a generated three-word password and rolls a new one on request).
 * The word list is not in the first commit: the plainest working list, 258 common English words,
 * is written here. Each word is drawn with the cryptographic random number generator; the words
 * are joined with '-'.
 */
using System.Linq;
using System.Security.Cryptography;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    /// <summary>
    /// The class holds no state besides the fixed word list, so each call builds its password on
    /// its own and nothing is shared between results.
    /// </summary>
    public static class RandomWordPassword
    {
        /// <summary>
        /// The list is read only through Words.Length and indexing, so words can be added or
        /// removed without touching the generator. The entries are plain lowercase words with no
        /// '-', so splitting a result on '-' gives back the drawn words.
        /// </summary>
        private static readonly string[] Words =
        {
            "acorn", "actor", "alarm", "album", "amber", "anchor", "angle", "apple", "apron", "arrow",
            "aspen", "atlas", "autumn", "badge", "baker", "bamboo", "banjo", "barrel", "basin", "basket",
            "beach", "beacon", "bead", "beetle", "bell", "bench", "berry", "bison", "blade", "blanket",
            "bloom", "boat", "bonnet", "border", "bottle", "bowl", "branch", "bread", "brick", "bridge",
            "brook", "broom", "bucket", "bugle", "bundle", "butter", "cabin", "cable", "cactus", "camel",
            "candle", "canoe", "canvas", "canyon", "carpet", "carrot", "castle", "cedar", "cello", "chair",
            "chalk", "cherry", "chess", "chimney", "cider", "circle", "citrus", "cliff", "clock", "cloud",
            "clover", "coast", "cobalt", "cocoa", "comet", "copper", "coral", "cotton", "cradle", "crane",
            "crater", "crayon", "creek", "cricket", "crown", "crystal", "cupboard", "curtain", "daisy",
            "dawn", "desert", "diamond", "dolphin", "donkey", "dragon", "drum", "eagle", "easel", "echo",
            "elbow", "ember", "engine", "falcon", "feather", "fern", "fiddle", "field", "flame", "flute",
            "forest", "fossil", "fountain", "fox", "galaxy", "garden", "garnet", "gate", "ginger", "glacier",
            "globe", "goose", "granite", "grape", "gravel", "guitar", "hammer", "harbor", "harvest", "hazel",
            "helmet", "heron", "hill", "honey", "horizon", "island", "ivory", "jacket", "jasmine", "jungle",
            "kettle", "kite", "ladder", "lagoon", "lantern", "lemon", "lily", "linen", "lizard", "lobster",
            "locket", "lotus", "magnet", "mango", "maple", "marble", "meadow", "melon", "meteor", "mint",
            "mirror", "mitten", "monsoon", "moss", "mountain", "muffin", "nectar", "needle", "nest",
            "noodle", "oasis", "ocean", "olive", "onion", "orbit", "orchid", "otter", "oyster", "paddle",
            "palace", "panda", "paper", "parrot", "pebble", "pencil", "pepper", "piano", "pillow", "pine",
            "planet", "plum", "pocket", "pond", "poppy", "prairie", "puzzle", "quartz", "quill", "rabbit",
            "radish", "rainbow", "raven", "reef", "ribbon", "river", "robin", "rocket", "saddle", "sail",
            "salmon", "sandal", "satin", "scarf", "shell", "shore", "silver", "sketch", "sled", "slipper",
            "snow", "sparrow", "spruce", "squirrel", "star", "stone", "storm", "straw", "stream", "summit",
            "sunset", "swan", "table", "tiger", "timber", "toast", "tomato", "topaz", "torch", "tower",
            "trail", "tulip", "tunnel", "turtle", "umbrella", "valley", "velvet", "violet", "violin",
            "walnut", "walrus", "wave", "whale", "willow", "window", "winter", "wizard", "wolf", "yarn",
            "zebra"
        };

        /// <summary>
        /// A count of 3 gives a value such as "otter-cedar-lantern". A count of 0 gives an empty
        /// string, and a negative count makes Enumerable.Range throw ArgumentOutOfRangeException.
        /// Each extra word multiplies the number of possible passwords by Words.Length.
        /// </summary>
        public static string GenerateRandomWordPassword(int numberOfWords)
        {
            // GetInt32 returns an index from 0 up to, but not including, Words.Length, with every
            // index equally likely. Each word is drawn on its own when string.Join enumerates the
            // sequence, so the same word can appear more than once in one password.
            return string.Join("-", Enumerable.Range(0, numberOfWords).Select(_ => Words[RandomNumberGenerator.GetInt32(Words.Length)]));
        }
    }
}
