/*
 * Holds a card as a number and a suit. Both are set only by the constructor and exposed as
 * read-only properties.
 */
namespace PokerSquares
{
    public class Card
    {
        int m_number;
        CardSuit m_suit;

        /// <summary>
        /// No range check is made, so any int is stored as the number.
        /// </summary>
        public Card(int n, CardSuit cs)
        {
            m_number = n;
            m_suit = cs;
        }

        public int number
        {
            get
            {
                return m_number;
            }
        }
        public CardSuit suit
        {
            get
            {
                return m_suit;
            }
        }
    }
}
