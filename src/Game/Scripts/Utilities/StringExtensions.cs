/*
 * Turns large numbers into compact strings with K, M and B suffixes.
 */
namespace Game.Scripts.Utilities
{
    public static class StringExtensions
    {
        /// <summary>
        /// Below 10000 the value prints with group separators. Each suffix band shows one decimal
        /// in its lower decade and whole numbers above, so 25,000,000 gives "25M" and 150,000 gives
        /// "150K". Negative values fall through to the last branch.
        /// </summary>
        public static string ToShortenedString(this double value)
        {
            if (value >= 100000000000d)
                return (value / 1000000000f).ToString("#,0") + "B";
            else if (value >= 10000000000f)
                return (value / 1000000000f).ToString("0.#") + "B";
            else if (value >= 100000000f)
                return (value / 1000000f).ToString("#,0") + "M";
            else if (value >= 10000000f)
                return (value / 1000000f).ToString("0.#") + "M";
            else if (value >= 100000f)
                return (value / 1000f).ToString("#,0") + "K";
            else if (value >= 10000f)
                return (value / 1000f).ToString("0.#") + "K";
            else
                return value.ToString("#,0");
        }
}
}
