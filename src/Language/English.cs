/*
 * English label strings for displaying best scores.
 */
namespace Language
{
    public class English
    {
        public static readonly string STRING_BESTSCORE = "best score: ";
        public static readonly string STRING_BEST = "best: ";
    }
}
