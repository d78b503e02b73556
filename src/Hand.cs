/*
 * Models a five-by-five Poker Squares grid of cards and keeps running scores for each row and
 * column under two point tables, UK and USA. Cards go in either at a caller-chosen coordinate or
 * through placeCardByAlgorithm, which routes to one of three placement strategies; each picks a
 * row first, then a column within that row, and finally calls placeCardAndScore. Scoring re-sorts
 * only the row and column through the new card, stores their values in per-line arrays, and
 * rebuilds the totals from those arrays. Totals therefore match the grid only when cards are
 * placed through placeCardAndScore. Partly filled lines are scored too, so scores rise as lines
 * fill.
 */
namespace PokerSquares {
    public class Hand {

        /// <summary>
        /// Indexed [i][j] with i as the column and j as the row, as scoreHand shows; each inner
        /// array is one column of five, and null marks an empty cell.
        /// </summary>
        private Card[][] placedCards = null;

        /// <summary>
        /// Per-line UK points: scores_rows_uk[j] for row j and scores_cols_uk[i] for column i; the
        /// total is their sum, refreshed by scoreHand.
        /// </summary>
        private int[] scores_rows_uk = null;
        private int[] scores_cols_uk = null;
        private int score_total_uk = 0;

        /// <summary>
        /// Same layout as the UK arrays, filled from the USA point table in the same scoreHand
        /// call.
        /// </summary>
        private int[] scores_rows_usa = null;
        private int[] scores_cols_usa = null;
        private int score_total_usa = 0;

        /// <summary>
        /// Starts with every cell null and every score zero; all arrays have fixed length five,
        /// which the loops across the class assume.
        /// </summary>
        public Hand() {
            placedCards = new Card[5][];
            placedCards[0] = new Card[5];
            placedCards[1] = new Card[5];
            placedCards[2] = new Card[5];
            placedCards[3] = new Card[5];
            placedCards[4] = new Card[5];

            scores_rows_uk = new int[5];
            scores_cols_uk = new int[5];

            scores_rows_usa = new int[5];
            scores_cols_usa = new int[5];
        }

        public Card getCard(Coordinate coord) {
            return getCard(coord.i, coord.j);
        }

        public Card getCard(int i, int j) {
            return placedCards[i][j];
        }

        /// <summary>
        /// Placement must come before scoring because scoreHand reads the new card back out of
        /// placedCards.
        /// </summary>
        public void placeCardAndScore(Coordinate coord, Card c) {
            placeCardNoScore(coord, c);
            scoreHand(coord);
        }

        /// <summary>
        /// Writes without updating any score and overwrites any card already in the cell; the
        /// cached line scores leave this card out until a scored placement in the same row or
        /// column rescans it.
        /// </summary>
        public void placeCardNoScore(Coordinate coord, Card c) {
            placedCards[coord.i][coord.j] = c;
        }

        /// <summary>
        /// Scans row by row (j outer), left to right within a row, so it returns the top-most, then
        /// left-most, empty cell; null means the grid is full.
        /// </summary>
        public Coordinate getAFreeSpace() {
            for (int j = 0; j < 5; j++) {
                for (int i = 0; i < 5; i++) {
                    if (placedCards[i][j] == null) {
                        return new Coordinate(i, j);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Does a full scan on each call; the placeCardAiming methods all throw on a full grid, so
        /// callers need this to be true first.
        /// </summary>
        public bool hasFreeSpace() {
            return (getAFreeSpace() != null);
        }

        /// <summary>
        /// Returns the cached total; any ScoringSystem value other than UK reads the USA figure, as
        /// do getRowScore and getColScore.
        /// </summary>
        public int getScore(ScoringSystem ss) {
            if (ss == ScoringSystem.UK) {
                return score_total_uk;
            } else {
                return score_total_usa;
            }
        }

        public int getRowScore(int i, ScoringSystem ss) {
            if (ss == ScoringSystem.UK) {
                return scores_rows_uk[i];
            } else {
                return scores_rows_usa[i];
            }
        }

        public int getColScore(int j, ScoringSystem ss) {
            if (ss == ScoringSystem.UK) {
                return scores_cols_uk[j];
            } else {
                return scores_cols_usa[j];
            }
        }

        /// <summary>
        /// Each flush, full-house and straight variant shares one strategy method, which reads the
        /// enum value again to switch its optional steps; any other value throws.
        /// </summary>
        public void placeCardByAlgorithm(Card c, Algorithm algorithm) {
            if (algorithm == Algorithm.FlushesThenVerticalNumbers) {
                placeCardAimingAtFlushes(c, algorithm);
            } else if (algorithm == Algorithm.FlushesThenVerticalNumbersSquash) {
                placeCardAimingAtFlushes(c, algorithm);
            } else if (algorithm == Algorithm.LastRowVerticalThenFlushesThenVerticalNumbers) {
                placeCardAimingAtFlushes(c, algorithm);
            } else if (algorithm == Algorithm.LastRowVerticalThenFlushesThenVerticalNumbersSquash) {
                placeCardAimingAtFlushes(c, algorithm);
            } else if (algorithm == Algorithm.FullHousesThenPairs) {
                placeCardAimingAtFullHouses(c, algorithm);
            } else if (algorithm == Algorithm.FullHousesThenFlushes) {
                placeCardAimingAtFullHouses(c, algorithm);
            } else if (algorithm == Algorithm.StraightsThenPairs) {
                placeCardAimingAtStraights(c, algorithm);
            } else if (algorithm == Algorithm.StraightsThenFlushes) {
                placeCardAimingAtStraights(c, algorithm);
            } else {
                throw new System.Exception("Unknown Algorithm " + algorithm + " in placeCardByAlgorithm");
            }
        }

        /// <summary>
        /// Clears every cell and every cached score in place, keeping the same arrays; one loop
        /// over i resets all four line arrays since they share length five.
        /// </summary>
        public void emptyHand() {
            foreach (Card[] cc in placedCards) {
                for (int i = 0; i < cc.Length; i++) {
                    cc[i] = null;
                }
            }

            for (int i = 0; i < scores_rows_uk.Length; i++) {
                scores_rows_uk[i] = 0;
                scores_cols_uk[i] = 0;

                scores_rows_usa[i] = 0;
                scores_cols_usa[i] = 0;
            }

            score_total_uk = 0;
            score_total_usa = 0;
        }

        /// <summary>
        /// Rescans only the row and column that contain coord, leaving every other line's cached
        /// score as it was. Example: UK row scores 1,0,0,0,0 and column scores 0,0,3,0,0 give a
        /// total of 4.
        /// </summary>
        private void scoreHand(Coordinate coord) {
            //Score the row for the coordinate.
            Card[] handToScore = new Card[5];
            // Copies row coord.j across the five columns into a new array, so sorting never
            // reorders the grid; empty cells stay null and sortHand moves them to the end.
            for (int i = 0; i < 5; i++) {
                handToScore[i] = placedCards[i][coord.j];
            }
            sortHand(handToScore);

            // The same sorted copy is scored under both point tables, so the UK and USA values
            // always describe the same cards.
            scores_rows_uk[coord.j] = scoreHand(handToScore, ScoringSystem.UK);
            scores_rows_usa[coord.j] = scoreHand(handToScore, ScoringSystem.USA);

            //Score the col for the coordinate.
            handToScore = new Card[5];
            // The column copy is simply placedCards[coord.i]; it is copied for the same reason as
            // the row.
            for (int j = 0; j < 5; j++) {
                handToScore[j] = placedCards[coord.i][j];
            }
            sortHand(handToScore);

            scores_cols_uk[coord.i] = scoreHand(handToScore, ScoringSystem.UK);
            scores_cols_usa[coord.i] = scoreHand(handToScore, ScoringSystem.USA);

            //Update total scores.
            score_total_uk = 0;
            // Totals are rebuilt from all ten cached line scores, not adjusted by a difference, so
            // they stay in step with the arrays.
            score_total_usa = 0;
            for (int i = 0; i < scores_rows_uk.Length; i++) {
                score_total_uk += scores_rows_uk[i] + scores_cols_uk[i];
                score_total_usa += scores_rows_usa[i] + scores_cols_usa[i];
            }
        }

        /// <summary>
        /// Sorts in place by ascending number with every null moved to the end, which the scoring
        /// helpers rely on: a card at index 4 means the line is full, a null at index 0 means it is
        /// empty. Only strict greater-than swaps, so equal numbers keep their order.
        /// </summary>
        private void sortHand(Card[] hand) {
            //Bubble sort hand.
            for (int i = 5; i > 1; i--) {
                for (int j = 0; j < (i - 1); j++) {
                    bool cardJMoreValuableThanNextCard = false;
                    // A null on the right never swaps and a null on the left always swaps with a
                    // card, so nulls drift right. Example: [null, 9, 3, null, null] becomes [9, 3,
                    // null, null, null] after the first pass and [3, 9, null, null, null] after
                    // the second.
                    if (hand[j + 1] == null) {
                        cardJMoreValuableThanNextCard = false;
                    } else if (hand[j] == null) {
                        cardJMoreValuableThanNextCard = true;
                    } else {
                        if (hand[j].number > hand[j + 1].number) {
                            cardJMoreValuableThanNextCard = true;
                        }
                    }
                    if (cardJMoreValuableThanNextCard) {
                        Card temp = hand[j + 1];
                        hand[j + 1] = hand[j];
                        hand[j] = temp;
                    }
                }
            }
        }

        // Assumes hand is sorted.
        private int scoreHand(Card[] hand, ScoringSystem ss) {
            // The first matching pattern returns, so each line earns one pattern's points. Flush
            // and straight need all five cards; the count-based checks below also apply to partly
            // filled lines.
            bool isFlush = handIsFlush(hand);
            bool isStraight = handIsStraight(hand);

            if (isFlush && isStraight) {
                if (ss == ScoringSystem.UK) {
                    return 30;
                } else {
                    //special case for ace high straight flush
                    if (hand[0].number == 1 && hand[4].number == 13) {
                        // A straight holding number 1 and number 13 can only come from the
                        // ace-high case in handIsStraight, so this is the ten-to-ace straight
                        // flush.
                        return 100;
                    } else {
                        return 75;
                    }
                }
            }

            // Straights and flushes are both tested before the count-based patterns; in UK points
            // a straight (12) pays more than a flush (5), in USA points less (15 against 20).
            if (isStraight) {
                if (ss == ScoringSystem.UK) {
                    return 12;
                } else {
                    return 15;
                }
            }

            if (isFlush) {
                if (ss == ScoringSystem.UK) {
                    return 5;
                } else {
                    return 20;
                }
            }

            // Size of the largest group of equal numbers: 4 means four of a kind, 3 a set or part
            // of a full house, 2 at least one pair.
            int longestNumber = handLongestNumber(hand);
            // Independent of the scoring system, the longest number will be the same.

            if (longestNumber == 4) {
                // Four of a kind is handled before the full house, so the full-house patterns
                // below never see four equal numbers.
                if (ss == ScoringSystem.UK) {
                    return 16;
                } else {
                    return 50;
                }
            }

            // A full house needs all five cards, so a three- or four-card line holding a set falls
            // through to the three-of-a-kind score.
            if (handIsFullHouse(hand)) {
                if (ss == ScoringSystem.UK) {
                    return 10;
                } else {
                    return 25;
                }
            }

            // Reached with a set that is not part of a full house, e.g. 5,5,5,8 or 5,5,5,8,9.
            if (longestNumber == 3) {
                if (ss == ScoringSystem.UK) {
                    return 6;
                } else {
                    return 10;
                }
            }

            // Two pairs is tested before the single pair because longestNumber is also 2 for it; a
            // four-card line such as 3,3,8,8 already counts.
            if (handIsTwoPairs(hand)) {
                if (ss == ScoringSystem.UK) {
                    return 3;
                } else {
                    return 5;
                }
            }

            if (longestNumber == 2) {
                if (ss == ScoringSystem.UK) {
                    return 1;
                } else {
                    return 2;
                }
            }

            // No pair or better, which includes empty and single-card lines.
            return 0;
        }

        /// <summary>
        /// Any null, including an empty line, makes this false, so partly filled lines never score
        /// as flushes.
        /// </summary>
        private bool handIsFlush(Card[] hand) {
            Card c0 = hand[0];
            if (c0 == null) {
                return false;
            }
            CardSuit suit = c0.suit;

            for (int i = 1; i < 5; i++) {
                Card card = hand[i];
                if (card == null) {
                    return false;
                }
                if (card.suit != suit) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Since nulls sort last, a card at index 4 means all five are present.
        /// </summary>
        private bool handIsStraight(Card[] sortedHand) {
            if (sortedHand[4] == null) {
                return false;
            }

            // Five consecutive numbers from lowest to highest; any repeat breaks the chain, e.g.
            // 4,5,6,7,8 passes but 4,5,5,6,7 fails.
            if (sortedHand[0].number == (sortedHand[1].number - 1) &&
                sortedHand[1].number == (sortedHand[2].number - 1) &&
                sortedHand[2].number == (sortedHand[3].number - 1) &&
                sortedHand[3].number == (sortedHand[4].number - 1)) {
                return true;
            }

            //Special case for ace high straight.
            if (sortedHand[0].number == 1 &&
                sortedHand[1].number == 10 &&
                sortedHand[2].number == 11 &&
                sortedHand[3].number == 12 &&
                sortedHand[4].number == 13) {
                // The ace is number 1 and sorts first, so ten to ace arrives as 1,10,11,12,13.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Counts runs of equal adjacent numbers in a sorted hand and returns the longest. Example:
        /// 3,3,7,7,7 gives runs of 2 then 3, so 3; a single card gives 1; an empty line gives 0.
        /// </summary>
        private int handLongestNumber(Card[] sortedHand) {
            int maxRunLength = 0;
            int runLength = 0;

            Card prev = sortedHand[0];
            if (prev == null) {
                return 0;
            }

            runLength = 1;
            for (int i = 1; i < 5; i++) {
                Card curr = sortedHand[i];
                // Nulls only occur at the end after sorting, so skipping them leaves the current
                // run untouched.
                if (curr != null) {
                    if (curr.number == prev.number) {
                        runLength++;
                    } else {
                        if (runLength > maxRunLength) {
                            maxRunLength = runLength;
                        }
                        prev = curr;
                        runLength = 1;
                    }
                }
            }

            // The last run is never closed inside the loop, so it is compared here.
            if (runLength > maxRunLength) {
                maxRunLength = runLength;
            }

            return maxRunLength;
        }

        /// <summary>
        /// Needs all five cards; the first test matches a pair below a triple (e.g. 2,2,9,9,9) and
        /// the second a triple below a pair (e.g. 2,2,2,9,9).
        /// </summary>
        private bool handIsFullHouse(Card[] sortedHand) {
            if (sortedHand[4] == null) {
                return false;
            }

            //AAABB
            if (sortedHand[0].number == sortedHand[1].number &&
                sortedHand[2].number == sortedHand[3].number &&
                sortedHand[3].number == sortedHand[4].number) {
                return true;
            }

            //AABBB
            if (sortedHand[0].number == sortedHand[1].number &&
                sortedHand[1].number == sortedHand[2].number &&
                sortedHand[3].number == sortedHand[4].number) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Looks for two separate pairs in a sorted hand of four or five cards; fewer than four
        /// cards return false. Sets and full houses are scored before this is reached.
        /// </summary>
        private bool handIsTwoPairs(Card[] sortedHand) {
            if (sortedHand[3] == null) {
                return false;
            }
            //AABBX
            if (sortedHand[0].number == sortedHand[1].number &&
                sortedHand[2].number == sortedHand[3].number) {
                return true;
            }

            // The two remaining patterns need a fifth card, with the unpaired card in the middle
            // or at the start.
            if (sortedHand[4] == null) {
                return false;
            }
            //AABXB
            if (sortedHand[0].number == sortedHand[1].number &&
                sortedHand[3].number == sortedHand[4].number) {
                return true;
            }
            //XAABB
            if (sortedHand[1].number == sortedHand[2].number &&
                sortedHand[3].number == sortedHand[4].number) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Fills column by column, top to bottom within each (placedCards[j] is a column here), and
        /// updates no score.
        /// </summary>
        private void placeCardInFreeSpace(Card c) {
            for (int j = 0; j < placedCards.Length; j++) {
                Card[] column = placedCards[j];
                for (int i = 0; i < column.Length; i++) {
                    if (column[i] == null) {
                        column[i] = c;
                        return;
                    }
                }
            }
        }

        private bool rowHasEmptySpace(int row) {
            for (int i = 0; i < 5; i++) {
                Card c = placedCards[i][row];
                if (c == null) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks only the cards present in column i, so an empty column returns false; colHasSuit
        /// does the same for a suit.
        /// </summary>
        private bool colHasNumber(int i, int n) {
            Card[] col = placedCards[i];
            for (int j = 0; j < 5; j++) {
                Card c = col[j];
                if (c != null) {
                    if (c.number == n) {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool colHasSuit(int i, CardSuit s) {
            Card[] col = placedCards[i];
            for (int j = 0; j < 5; j++) {
                Card c = col[j];
                if (c != null) {
                    if (c.suit == s) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True exactly when column i holds one card: n only marks that a first card was seen, and
        /// any second card returns false. An empty column returns false.
        /// </summary>
        private bool colHasOneInstanceOfOneNumber(int i) {
            int n = -1;
            Card[] col = placedCards[i];
            for (int j = 0; j < col.Length; j++) {
                Card c = col[j];
                if (n == -1) {
                    if (c != null) {
                        n = c.number;
                    }
                } else {
                    if (c != null) {
                        return false;
                    }
                }
            }
            if (n == -1) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Among columns whose cell in row j is empty, returns the one with the fewest cards,
        /// taking an empty column at once and the lowest index on ties; 100 is just above any
        /// count. Throws when row j has no empty cell. Example: row j free only in column 1 (3
        /// cards) and column 4 (2 cards) returns 4.
        /// </summary>
        private int colWithLeastCards(int j) {
            int resultColumn = -1;
            int resultColumnCount = 100;

            for (int i = 0; i < 5; i++) {
                if (placedCards[i][j] == null) {
                    int count = countCardsInCol(i);

                    if (count == 0) {
                        return i;
                    }

                    if (count < resultColumnCount) {
                        resultColumnCount = count;
                        resultColumn = i;
                    }
                }
            }

            if (resultColumn == -1) {
                throw new System.Exception("resultCol still -1 in colWithLeastCards");
            }

            return resultColumn;
        }

        /// <summary>
        /// Picks the row with the fewest cards over all rows, returning an empty row at once and
        /// the lowest index on ties. Full rows are not excluded, but the minimum row has a free
        /// cell whenever the grid does; on a full grid it returns row 0.
        /// </summary>
        private int rowWithLeastCards() {
            int result = -1;
            int resultCount = 100;

            for (int j = 0; j < 5; j++) {
                int count = countCardsInRow(j);

                if (count == 0) {
                    return j;
                }

                if (count < resultCount) {
                    resultCount = count;
                    result = j;
                }
            }

            if (result == -1) {
                throw new System.Exception("result still -1 in rowWithLeastCards");
            }

            return result;
        }

        private int countCardsInCol(int i) {
            int count = 0;
            for (int j = 0; j < 5; j++) {
                if (placedCards[i][j] != null) {
                    count++;
                }
            }
            return count;
        }

        private int countCardsInRow(int j) {
            int count = 0;
            for (int i = 0; i < 5; i++) {
                if (placedCards[i][j] != null) {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// True if every card already in the row has this suit; empty cells are ignored, so an
        /// empty row matches any suit.
        /// </summary>
        private bool isRowOfSuit(int row, CardSuit suit) {
            for (int i = 0; i < 5; i++) {
                Card c = placedCards[i][row];
                if (c != null) {
                    if (c.suit != suit) {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Column form of isRowOfSuit; an empty column also matches any suit.
        /// </summary>
        private bool isColOfSuit(int col, CardSuit suit) {
            for (int i = 0; i < 5; i++) {
                Card c = placedCards[col][i];
                if (c != null) {
                    if (c.suit != suit) {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// True if the row's cards other than those equal to n share at most one other number, so
        /// adding n keeps the row to two distinct numbers. Example: 5,5,9 passes for n = 9 but
        /// fails for n = 3, since 5 and 9 both differ from 3. An empty row passes.
        /// </summary>
        private bool rowHasMostTwoNumbers(int row, int n) {
            int m = -1;
            for (int i = 0; i < 5; i++) {
                Card c = placedCards[i][row];
                if (c != null) {
                    if (c.number != n) {
                        if (m == -1) {
                            m = c.number;
                        } else {
                            if (c.number != m) {
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Tests whether the row plus card c could still end as a straight: no repeated number and
        /// a spread of at most 4, or an ace with every other card at 10 or above. Example: 4,7 plus
        /// 8 spans 8 - 4 = 4 and passes; 1,11 plus 13 spans 12 but fits the ace-high case.
        /// </summary>
        private bool rowCouldBeStraightWithCard(int row, Card c) {
            // Clone row.
            Card[] tempCards = new Card[5];
            for (int i = 0; i < 5; i++) {
                tempCards[i] = placedCards[i][row];
            }
            // After this sort the cards fill the low indices, so index 4 is empty whenever the row
            // has a free cell, which every caller checks first with rowHasEmptySpace; c is written
            // there and the second sort puts it in order.
            sortHand(tempCards);

            // Add card to row in sorted place.
            tempCards[4] = c;
            sortHand(tempCards);

            // Abort if two of the same number.
            for (int i = 0; i < 4; i++) {
                // Nulls sit after the cards, so comparing neighbours finds any repeat among the
                // cards present.
                if (tempCards[i] != null && tempCards[i + 1] != null && tempCards[i].number == tempCards[i + 1].number) {
                    return false;
                }
            }

            // Find the bottom number.
            int b = tempCards[0].number;

            // Find the top number.
            int t = -1;
            for (int i = 4; i >= 0; i--) {
                if (tempCards[i] != null) {
                    t = tempCards[i].number;
                    break;
                }
            }

            // Return true if necessary.
            if ((t - b) <= 4) {
                return true;
            }

            // Special case for ace high straight.
            if (b == 1 && tempCards[1].number >= 10) {
                // At least two cards are present here, so index 1 holds the lowest non-ace number
                // and all non-aces lie in 10 to 13.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tests the row as it stands, with no card added: an empty row can still be a straight,
        /// while a repeated number or a spread above 4 outside the ace-high case rules it out.
        /// </summary>
        private bool rowCannotBeStraight(int row) {
            // Clone row.
            Card[] tempCards = new Card[5];
            for (int i = 0; i < 5; i++) {
                tempCards[i] = placedCards[i][row];
            }
            sortHand(tempCards);

            // If no cards in the row, then it can be a straight.
            if (tempCards[0] == null) {
                return false;
            }

            // Abort if two of the same number.
            for (int i = 0; i < 4; i++) {
                if (tempCards[i] != null && tempCards[i + 1] != null && tempCards[i].number == tempCards[i + 1].number) {
                    return true;
                }
            }

            // Find the bottom number.
            int b = tempCards[0].number;

            // Find the top number.
            int t = -1;
            for (int i = 4; i >= 0; i--) {
                if (tempCards[i] != null) {
                    t = tempCards[i].number;
                    break;
                }
            }

            // Return true if necessary.
            if ((t - b) <= 4) {
                return false;
            }

            // Special case for ace high straight.
            if (b == 1 && tempCards[1].number >= 10) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// True once the row holds three or more distinct numbers; an empty row or one with at most
        /// two numbers returns false. Example: 4,4,9 gives false, 4,9,12 gives true.
        /// </summary>
        private bool rowCannotBeFullHouse(int row) {
            int firstNumber = -1;
            int secondNumber = -1;

            for (int i = 0; i < 5; i++) {
                Card c = placedCards[i][row];
                if (c != null) {
                    if (firstNumber == -1) {
                        firstNumber = c.number;
                    } else {
                        if (firstNumber != c.number) {
                            if (secondNumber == -1) {
                                secondNumber = c.number;
                            } else {
                                if (secondNumber != c.number) {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        //Algorithm aimed at Flushes.
        private void placeCardAimingAtFlushes(Card c, Algorithm algorithm) {
            // (-1, -1) marks both parts as unchosen; each later step runs only while its part is
            // still -1, rows first, then a column inside the chosen row.
            Coordinate coord = new Coordinate(-1, -1);

            // The last-row variants first try row 4: the first column that already has c's number
            // and, on any of its cards, c's suit, with its bottom cell free. This sets both parts,
            // so the row and column searches below are skipped.
            if ((algorithm == Algorithm.LastRowVerticalThenFlushesThenVerticalNumbers) || 
                (algorithm == Algorithm.LastRowVerticalThenFlushesThenVerticalNumbersSquash)) {
                //place anything that can vertically complete
                for (int i = 0; i < 5; i++) {
                    if (colHasNumber(i, c.number) && colHasSuit(i, c.suit) && placedCards[i][4] == null) {
                        //col has the number and the suit, and its last row is free.
                        coord = new Coordinate(i, 4);
                        break;
                    }
                }
            }

            if (coord.j == -1) {
                //place anything that can make a flush
                for (int j = 0; j < 5; j++) {
                    // Takes the top-most row with a free cell whose present cards are all of c's
                    // suit; an empty row qualifies too.
                    if (rowHasEmptySpace(j) && isRowOfSuit(j, c.suit)) {
                        coord.j = j;
                        break;
                    }
                }
            }

            if (coord.j == -1) {
                //place bottom row of empty space.
                for (int j = 4; j >= 0; j--) {
                    // Fallback when no open row can still become a flush with c: the bottom-most
                    // row with a free cell.
                    if (rowHasEmptySpace(j)) {
                        coord.j = j;
                        break;
                    }
                }
            }

            // Reached only when no row has a free cell, so this method must not be called on a
            // full grid.
            if (coord.j == -1) {
                throw new System.Exception("Could not find row in placeCardAimingAtFlushes");
            }

            if (coord.i == -1) {
                //place anything in the same col as a number matched, on the row found
                for (int i = 0; i < 5; i++) {
                    // Prefers a column that already has c's number, so pairs and sets build
                    // vertically while the row works toward a flush.
                    if (placedCards[i][coord.j] == null && colHasNumber(i, c.number)) {
                        coord.i = i;
                        break;
                    }
                }
            }

            if (coord.i == -1) {
                if ((algorithm == Algorithm.FlushesThenVerticalNumbersSquash) || 
                    (algorithm == Algorithm.LastRowVerticalThenFlushesThenVerticalNumbersSquash)) {
                    //place anywhere in an empty row where the col has only one instance of a number
                    for (int i = 0; i < 5; i++) {
                        // The squash variants next try a free column holding exactly one card.
                        if (placedCards[i][coord.j] == null && colHasOneInstanceOfOneNumber(i)) {
                            coord.i = i;
                            break;
                        }
                    }
                }
            }

            // colWithLeastCards cannot throw here because the chosen row has a free cell.
            if (coord.i == -1) {
                coord.i = colWithLeastCards(coord.j);
            }

            if (coord.i == -1) {
                throw new System.Exception("Could not find column in placeCardAimingAtFlushes");
            }

            placeCardAndScore(coord, c);
        }

        //Algorithm aimed at Full Houses.
        private void placeCardAimingAtFullHouses(Card c, Algorithm algorithm) {
            // Same row-then-column search as placeCardAimingAtFlushes, with row tests based on
            // numbers.
            Coordinate coord = new Coordinate(-1, -1);

            //place card in row with two cards with the same number
            for (int j = 0; j < 5; j++) {
                // Takes the top-most row with a free cell whose cards, together with c, use at
                // most two numbers; an empty row qualifies.
                if (rowHasEmptySpace(j) && rowHasMostTwoNumbers(j, c.number)) {
                    coord.j = j;
                    break;
                }
            }

            if (coord.j == -1) {
                //place card at bottom of empty space with a row that can't be a full house
                for (int j = 4; j >= 0; j--) {
                    // Otherwise c goes to the bottom-most open row that already holds three or
                    // more numbers and so cannot become a full house.
                    if (rowHasEmptySpace(j) && rowCannotBeFullHouse(j)) {
                        coord.j = j;
                        break;
                    }
                }
            }

            // Last resort; on a full grid this yields row 0 and colWithLeastCards below throws.
            if (coord.j == -1) {
                //place card in the row with the least number of cards and a free space
                coord.j = rowWithLeastCards();
            }

            if (coord.j == -1) {
                throw new System.Exception("Could not find row in placeCardAimingAtFullHouses");
            }

            if (coord.i == -1) {
                if (algorithm == Algorithm.FullHousesThenFlushes) {
                    //place anything can make a flush
                    for (int i = 0; i < 5; i++) {
                        // FullHousesThenFlushes prefers a free cell in a column whose cards all
                        // share c's suit; an empty column qualifies.
                        if (placedCards[i][coord.j] == null && isColOfSuit(i, c.suit)) {
                            coord.i = i;
                            break;
                        }
                    }
                }
            }

            if (coord.i == -1) {
                //place anywhere in an row where the col already has a card with this number
                for (int i = 0; i < 5; i++) {
                    // Next, a column that already has c's number, so columns can collect pairs and
                    // sets.
                    if (placedCards[i][coord.j] == null && colHasNumber(i, c.number)) {
                        coord.i = i;
                        break;
                    }
                }
            }

            if (coord.i == -1) {
                //place card in the col with the least number of cards and a free space
                coord.i = colWithLeastCards(coord.j);
            }

            if (coord.i == -1) {
                throw new System.Exception("Could not find column in placeCardAimingAtFullHouses");
            }

            placeCardAndScore(coord, c);
        }

        //Algorithm aimed at Straights (and Flushes).
        private void placeCardAimingAtStraights(Card c, Algorithm algorithm) {
            // Same structure as placeCardAimingAtFullHouses, using rowCouldBeStraightWithCard and
            // rowCannotBeStraight as the row tests.
            Coordinate coord = new Coordinate(-1, -1);

            //place card in a row that might be a straight
            for (int j = 0; j < 5; j++) {
                // rowHasEmptySpace must stay first in this condition: rowCouldBeStraightWithCard
                // writes c over its copy's index 4, which on a full row would drop a card.
                if (rowHasEmptySpace(j) && rowCouldBeStraightWithCard(j, c)) {
                    coord.j = j;
                    break;
                }
            }

            if (coord.j == -1) {
                //place card at bottom of empty space with a row that can't be a straight
                for (int j = 4; j >= 0; j--) {
                    // A card that fits no possible straight goes to the bottom-most open row
                    // already ruled out for straights.
                    if (rowHasEmptySpace(j) && rowCannotBeStraight(j)) {
                        coord.j = j;
                        break;
                    }
                }
            }

            if (coord.j == -1) {
                //place anywhere in the row with the least number of cards and a free space
                coord.j = rowWithLeastCards();
            }

            if (coord.j == -1) {
                throw new System.Exception("Could not find row in placeCardAimingAtStraights");
            }

            if (coord.i == -1) {
                if (algorithm == Algorithm.StraightsThenFlushes) {
                    //place anything that makes a flush
                    for (int i = 0; i < 5; i++) {
                        // StraightsThenFlushes chooses the column by suit, as
                        // FullHousesThenFlushes does.
                        if (placedCards[i][coord.j] == null && isColOfSuit(i, c.suit)) {
                            coord.i = i;
                            break;
                        }
                    }
                }
            }

            if (coord.i == -1) {
                //place anywhere in a row where the col already has a card with this number
                for (int i = 0; i < 5; i++) {
                    if (placedCards[i][coord.j] == null && colHasNumber(i, c.number)) {
                        coord.i = i;
                        break;
                    }
                }
            }

            if (coord.i == -1) {
                //place card in the col with the least number of cards
                coord.i = colWithLeastCards(coord.j);
            }

            if (coord.i == -1) {
                throw new System.Exception("Could not find column in placeCardAimingAtStraights");
            }

            placeCardAndScore(coord, c);
        }
    }
}
