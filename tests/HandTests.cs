/*
 * Checks the 5x5 grid's line scoring and card placement. Cards are built from two-letter strings
 * and either placed at chosen squares or dealt to a placement algorithm, then scores and positions
 * are read back. Rows are scored under both UK and USA points, grid totals are checked against the
 * sum of the ten lines, and every algorithm must fill all 25 squares from one deal.
 */
using System;
using System.Linq;
using Xunit;

namespace PokerSquares
{
    public class HandTests
    {
        /// <summary>
        /// Cards as number and suit letters, "TS" or "QH"; "-" leaves a square empty.
        /// </summary>
        static Card[] Cards(string line)
        {
            // The rank letter's index plus one gives the card number, so A is 1, T is 10 and K is
            // 13. The suit letter's index in SHDC is cast to CardSuit, so S is 0 and C is 3.
            // Tokens must be separated by single spaces.
            return line.Split(' ').Select(s => s == "-" ? null : new Card("A23456789TJQK".IndexOf(s[0]) + 1, (CardSuit)"SHDC".IndexOf(s[1]))).ToArray();
        }

        static Hand Row(string line)
        {
            Hand hand = new Hand();
            Card[] cards = Cards(line);
            // Cards go into row 2 at column i, and the other four rows stay empty; the test
            // expects these one-card columns to add nothing, so the grid total equals the row
            // score.
            for (int i = 0; i < 5; i++)
            {
                if (cards[i] != null)
                {
                    hand.placeCardAndScore(new Coordinate(i, 2), cards[i]);
                }
            }
            return hand;
        }

        /// <summary>
        /// Each row gives UK then USA points: pair 1/2, two pair 3/5, three of a kind 6/10, full
        /// house 10/25, four of a kind 16/50, straight 12/15 with the ace low or high, flush 5/20,
        /// straight flush 30/75, A-K royal flush 30/100. A row with a gap still scores its pairs,
        /// but four hearts or four to a straight score nothing.
        /// </summary>
        [Theory]
        [InlineData("2S 2H 5D 9C KS", 1, 2)]
        [InlineData("2S 2H 5D 5C KS", 3, 5)]
        [InlineData("2S 2H 2D 9C KS", 6, 10)]
        [InlineData("2S 2H 2D 2C KS", 16, 50)]
        [InlineData("2S 2H 2D KC KS", 10, 25)]
        [InlineData("AS 2H 3D 4C 5S", 12, 15)]
        [InlineData("TS JH QD KC AS", 12, 15)]
        [InlineData("2H 9H 5H JH KH", 5, 20)]
        [InlineData("9D TD JD QD KD", 30, 75)]
        [InlineData("AC KC QC JC TC", 30, 100)]
        [InlineData("2S 4H 6D 8C TS", 0, 0)]
        [InlineData("2S 2H - 5D 5C", 3, 5)]
        [InlineData("7S - 7H 7D -", 6, 10)]
        [InlineData("2H 9H - JH KH", 0, 0)]
        [InlineData("2S 3H 4D 5C -", 0, 0)]
        [InlineData("- - - - -", 0, 0)]
        public void EachLineScoresItsHandUnderUKAndUSARules(string line, int uk, int usa)
        {
            Hand hand = Row(line);
            Assert.Equal(uk, hand.getRowScore(2, ScoringSystem.UK));
            Assert.Equal(usa, hand.getRowScore(2, ScoringSystem.USA));
            Assert.Equal(uk, hand.getScore(ScoringSystem.UK));
            Assert.Equal(usa, hand.getScore(ScoringSystem.USA));
        }

        [Fact]
        public void TotalsAreTheSumOfTheTenLinesAndEmptyHandClearsThem()
        {
            // Expected UK lines: the rows are a full house 10, two pair 3, the 5H-9H straight
            // flush 30 and two pairs of 1. The columns read an A-2-3-4-5 straight 12, a pair of
            // sixes 1, nothing, a pair of eights 1 and nothing.
            string[] rows = { "2S 2H 2D KC KS", "3S 3H 9D 9C 4S", "5H 6H 7H 8H 9H", "AD AC TD JD QS", "4D 6C 8S 8D 5C" };
            Hand hand = new Hand();
            for (int j = 0; j < 5; j++)
            {
                Card[] cards = Cards(rows[j]);
                for (int i = 0; i < 5; i++)
                {
                    hand.placeCardAndScore(new Coordinate(i, j), cards[i]);
                }
            }
            foreach (ScoringSystem ss in new[] { ScoringSystem.UK, ScoringSystem.USA })
            {
                int sum = Enumerable.Range(0, 5).Sum(k => hand.getRowScore(k, ss) + hand.getColScore(k, ss));
                Assert.Equal(sum, hand.getScore(ss));
            }
            Assert.Equal(new[] { 10, 3, 30, 1, 1 }, Enumerable.Range(0, 5).Select(j => hand.getRowScore(j, ScoringSystem.UK)));
            Assert.Equal(new[] { 12, 1, 0, 1, 0 }, Enumerable.Range(0, 5).Select(i => hand.getColScore(i, ScoringSystem.UK)));
            Assert.False(hand.hasFreeSpace());

            hand.emptyHand();
            Assert.Equal(0, hand.getScore(ScoringSystem.UK) + hand.getScore(ScoringSystem.USA));
            Assert.Null(hand.getCard(4, 4));
            Assert.Equal(0, hand.getAFreeSpace().i + hand.getAFreeSpace().j);
        }

        [Fact]
        public void EveryAlgorithmFillsTheGridWithOneDeal()
        {
            // The fixed seed makes the 40 shuffled deals per algorithm the same on every run.
            Random random = new Random(7);
            foreach (Algorithm algorithm in Enum.GetValues(typeof(Algorithm)))
            {
                for (int deal = 0; deal < 40; deal++)
                {
                    // n % 13 + 1 gives numbers 1 to 13 and n / 13 gives suits 0 to 3, so there is
                    // one card of each. Ordering by random keys shuffles the deck.
                    Card[] deck = Enumerable.Range(0, 52).Select(n => new Card(n % 13 + 1, (CardSuit)(n / 13))).OrderBy(c => random.Next()).ToArray();
                    Hand hand = new Hand();
                    foreach (Card card in deck.Take(25))
                    {
                        hand.placeCardByAlgorithm(card, algorithm);
                    }
                    Assert.False(hand.hasFreeSpace());
                }
            }
        }

        /// <summary>
        /// Returns the row of the first square whose card is == the given card, or -1 when no
        /// square matches.
        /// </summary>
        static int RowOf(Hand hand, Card card)
        {
            for (int j = 0; j < 5; j++)
            {
                for (int i = 0; i < 5; i++)
                {
                    if (hand.getCard(i, j) == card)
                    {
                        return j;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// The flush rule joins the second spade to the first and the second heart to the first.
        /// The full house rule keeps 7S 7H 9C together and starts a new row for the kings. The
        /// straight rule puts 6H beside 5S and later adds AS to the KC row.
        /// </summary>
        [Theory]
        [InlineData(Algorithm.FlushesThenVerticalNumbers, "2S 5H 9S 7H 4D", new[] { 0, 1, 0, 1, 2 })]
        [InlineData(Algorithm.FullHousesThenPairs, "7S 7H 9C KD KS", new[] { 0, 0, 0, 1, 1 })]
        [InlineData(Algorithm.StraightsThenPairs, "5S 6H KC 5D AS", new[] { 0, 0, 1, 2, 1 })]
        public void FlushFullHouseAndStraightRulesSteerTheRow(Algorithm algorithm, string cards, int[] rows)
        {
            Hand hand = new Hand();
            Card[] dealt = Cards(cards);
            foreach (Card card in dealt)
            {
                hand.placeCardByAlgorithm(card, algorithm);
            }
            Assert.Equal(rows, dealt.Select(c => RowOf(hand, c)));
        }

        [Fact]
        public void LastRowRuleCompletesAColumnHoldingTheNumberAndSuit()
        {
            Hand hand = new Hand();
            Card[] dealt = Cards("8S 3H 8S");
            hand.placeCardByAlgorithm(dealt[0], Algorithm.LastRowVerticalThenFlushesThenVerticalNumbers);
            hand.placeCardByAlgorithm(dealt[1], Algorithm.LastRowVerticalThenFlushesThenVerticalNumbers);
            hand.placeCardByAlgorithm(dealt[2], Algorithm.LastRowVerticalThenFlushesThenVerticalNumbers);
            // Both 8S cards have the same number and suit, so Assert.Same tells them apart: the
            // first sits at the top of column 0 and the second at (0, 4), the last row of that
            // column.
            Assert.Same(dealt[0], hand.getCard(0, 0));
            Assert.Same(dealt[2], hand.getCard(0, 4));
        }
    }
}
