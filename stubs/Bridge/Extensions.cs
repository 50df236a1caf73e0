// Stand-in for the card text helpers of the maker's bridge library, which cannot be had here.
using BellaLin.Bridge.Net5.Domain;

namespace BellaLin.Bridge.Net5.Extensions
{
    public static class CardSetExtensions
    {
        /// <summary>
        /// Writes the cards from ace down. The vocabulary lists the ranks from ace down,
        /// comma-separated; a rank may have alternatives split by ';', of which the first is
        /// written. Ace, king, ten and two give "AK102" with "A,K,Q,J,10;T,9,8,7,6,5,4,3,2".
        /// </summary>
        public static string ToSuitString(this CardSet cards, string vocabulary)
        {
            var ranks = Ranks(vocabulary);
            var text = new System.Text.StringBuilder();
            for (int i = 0; i < ranks.Length; i++)
            {
                if (cards.HasFlag(RankBit(i, ranks.Length)))
                    text.Append(ranks[i][0]);
            }
            return text.ToString();
        }

        /// <summary>
        /// Reads cards written with any of the vocabulary's alternatives, ignoring case; null or
        /// empty text is no cards. Anything else throws FormatException.
        /// </summary>
        public static CardSet ToCardEnum(this string text, string vocabulary)
        {
            var ranks = Ranks(vocabulary);
            var cards = CardSet.None;
            int position = 0;
            while (position < (text?.Length ?? 0))
            {
                var match = ranks
                    .SelectMany((alternatives, i) => alternatives.Select(symbol => (symbol, i)))
                    .Where(candidate => string.Compare(text, position, candidate.symbol, 0, candidate.symbol.Length, StringComparison.OrdinalIgnoreCase) == 0)
                    .OrderByDescending(candidate => candidate.symbol.Length)
                    .FirstOrDefault();
                if (match.symbol is null)
                    throw new FormatException($"Unknown card at position {position} of '{text}'.");
                cards |= RankBit(match.i, ranks.Length);
                position += match.symbol.Length;
            }
            return cards;
        }

        private static string[][] Ranks(string vocabulary) =>
            vocabulary.Split(',').Select(rank => rank.Split(';')).ToArray();

        // The first rank of the vocabulary is the highest bit.
        private static CardSet RankBit(int index, int count) => (CardSet)(1 << (count - 1 - index));
    }
}
