/*
 * Builds card decks for a solitaire game: shuffled spider decks made from a chosen number of
 * suits, a tutorial deck with fixed cards from position 50 on, a small test deck, a random double
 * deck, and a 52-card tutorial deck with 16 cards placed at set positions. CreateDeck stores its
 * deck in m_carddeck. WinnableDeck reads the first 52 cards of that deck and splits them into a
 * 24-card stock and 28 table cards placed through cardGameLayout. It then plays greedy moves
 * through FindAvailableMove, MoveWinCardToFoundation, GetAvailableDeckCardsForWinning and
 * IsValidMove until the cards run out or no move is left. CreateDeck must therefore run before
 * WinnableDeck, and cardsEachDraw decides which stock cards the simulation can reach.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using CardGameFramework;


// This class will create a new deck using the correct parameters
public class SpiderSolitaireDeckCreation
{
    /// <summary>
    /// Set by CreateDeck and read by WinnableDeck at indices 0 to 51, so it must hold at least 52
    /// cards before the check runs.
    /// </summary>
    private CardDeck m_carddeck;
    /// <summary>
    /// One fixed card for GenerateTutorialDeck; index is the position in the returned deck that the
    /// card must take.
    /// </summary>
    private class TutCard
    {
        public int index;
        public CardType type;
        public int value;

        public TutCard(int ind, CardType typ, int val)
        {
            index = ind;
            type = typ;
            value = val;
        }
    }
    /// <summary>
    /// The simulator's view of one card. slot is -1 for stock cards. Table slots step by 7 per row:
    /// a card covers the card at slot - 7, and a card laid on another card goes to that card's slot
    /// + 7.
    /// </summary>
    private class WinCard
    {
        public Card card;
        public int slot;
        /// <summary>
        /// The card this one covers; when this card leaves, the covered card is added to the
        /// caller's available list and the link is cleared.
        /// </summary>
        public WinCard blockedCard;
        /// <summary>
        /// Links of a built run. A card with a usableChild can't go to a foundation or take another
        /// card, and a card with a usableParent can't be moved onto another card.
        /// </summary>
        public WinCard usableParent;
        public WinCard usableChild;

        public WinCard(Card newCard, int newSlot)
        {
            card = newCard;
            slot = newSlot;
        }
    }

    private CardGameLayout cardGameLayout;

    /// <summary>
    /// 1 makes every stock card reachable in the simulation; any other value reads the stock in
    /// steps of three.
    /// </summary>
    private int cardsEachDraw = 0;

    /// <summary>
    /// Counts false results from WinnableDeck since its last true result; the count is logged and
    /// reset to 0 on success.
    /// </summary>
    private int losingDecks;

   
    public SpiderSolitaireDeckCreation(CardGameLayout layout, int cardsPerDraw, int numSuitsSelected)
    {
        this.cardGameLayout = layout;
        this.cardsEachDraw = cardsPerDraw;
    }


    /// <summary>
    /// The returned deck is also kept in m_carddeck, which is the only deck WinnableDeck checks.
    /// </summary>
    public CardDeck CreateDeck(GameModeManager.GameMode currentGameMode)
    {
        m_carddeck = GenerateRandomCardDeck();

        return m_carddeck;

    }

    /// <summary>
    /// Returns 104 cards: positions 0 to 49 come from the top of a shuffled two-suit deck, and
    /// positions 50 to 103 come from the tutCards table, so the tutorial layout is fixed from
    /// position 50 on.
    /// </summary>
    public CardDeck GenerateTutorialDeck()
    {
        TutCard[] tutCards = { new TutCard(50, CardType.Spades, 5), new TutCard(51, CardType.Diamond, 10),
            new TutCard(52, CardType.Spades, 8), new TutCard(53, CardType.Spades, 3),
            new TutCard(54, CardType.Diamond, 5), new TutCard(55, CardType.Diamond, 7),
            new TutCard(56, CardType.Diamond,  13), new TutCard(57, CardType.Spades, 9),
            new TutCard(58, CardType.Spades, 2), new TutCard(59, CardType.Spades, 6),
            new TutCard(60, CardType.Spades, 4), new TutCard(61, CardType.Diamond,  4),
            new TutCard(62, CardType.Diamond,  11), new TutCard(63, CardType.Spades,  13),
            new TutCard(64, CardType.Diamond,  12), new TutCard(65, CardType.Diamond,  6),
            new TutCard(66, CardType.Spades,  11), new TutCard(67, CardType.Spades, 3),
            new TutCard(68, CardType.Diamond, 4), new TutCard(69, CardType.Spades, 7),
            new TutCard(70, CardType.Diamond, 8),new TutCard(71, CardType.Spades,  1),
            new TutCard(72, CardType.Diamond,  3), new TutCard(73, CardType.Spades,  12),
            new TutCard(74, CardType.Diamond,  1), new TutCard(75, CardType.Spades,  10),
            new TutCard(76, CardType.Spades,  5), new TutCard(77, CardType.Diamond,  6),
            new TutCard(78, CardType.Diamond,  8), new TutCard(79, CardType.Spades,  11),
            new TutCard(80, CardType.Diamond, 9), new TutCard(81, CardType.Diamond,  2),
            new TutCard(82, CardType.Diamond,  2), new TutCard(83, CardType.Diamond,  5),
            new TutCard(84, CardType.Spades,  2), new TutCard(85, CardType.Spades,  1),
            new TutCard(86, CardType.Diamond,  7), new TutCard(87, CardType.Spades, 7),
            new TutCard(88, CardType.Spades, 13), new TutCard(89, CardType.Diamond,  2),
            new TutCard(90, CardType.Diamond, 3), new TutCard(91, CardType.Diamond,  3),
            new TutCard(92, CardType.Spades,  4), new TutCard(93, CardType.Diamond,  12),
            new TutCard(94, CardType.Diamond,  9), new TutCard(95, CardType.Spades,  12),
            new TutCard(96, CardType.Diamond, 11), new TutCard(97, CardType.Spades,  10),
            new TutCard(98, CardType.Spades,  9), new TutCard(99, CardType.Diamond,  1),
            new TutCard(100, CardType.Diamond,  13), new TutCard(101, CardType.Spades,  3),
            new TutCard(102, CardType.Diamond, 9), new TutCard(103, CardType.Spades,  6)};

        // Spades and Diamond are each listed twice and doubled again by the argument 2. The loop
        // below takes 50 cards from the top, so this deck must hold at least 50.
        CardType[] availableSuits = { CardType.Spades, CardType.Diamond, CardType.Spades, CardType.Diamond };
        CardDeck carddeck = new CardDeck();
        carddeck.GenerateCertainSuitsDeck(availableSuits, 2);
        carddeck.ShuffleDeck();

        CardDeck returnDeck = new CardDeck();

        int count = 0;

        // count only advances when position i equals the next table entry's index, so the table
        // must be sorted by index. It runs from 50 to 103 without gaps, so every position from 50
        // on is matched.
        for (int i = 0; i < 104; i++)
        {
            if (i < 50)
            {
                // Reading index 0 and then removing it takes the top card, so each pass gets the
                // next shuffled card.
                returnDeck.cards.Add(carddeck.GetCard(0));
                carddeck.RemoveCards(0, 1);
            }
            else if (count < tutCards.Length && i == tutCards[count].index)
            {
                returnDeck.cards.Add(new Card(tutCards[count].type, tutCards[count].value));
                count++;
            }
            else
            {
                // A position at 50 or above that has no table entry gets an ace of Heart.
                returnDeck.cards.Add(new Card(CardType.Heart, 1));
            }
        }
        return returnDeck;
    }

    /// <summary>
    /// Turns a suit count into four suit entries, each doubled by GenerateCertainSuitsDeck, so
    /// fewer suits mean more copies of each suit. For example, 1 gives four Spades entries.
    /// </summary>
    public CardDeck GenerateSpiderDeck(int suitsSelected)
    {
        CardType[] availableSuits;
        switch (suitsSelected)
        {
            case 1:
                availableSuits = new CardType[] { CardType.Spades, CardType.Spades, CardType.Spades, CardType.Spades };
                break;
            case 2:
                availableSuits = new CardType[] { CardType.Spades, CardType.Diamond, CardType.Spades, CardType.Diamond };
                break;
            case 3:
                // With three suits, Spades fills the fourth entry, so it appears twice as often as
                // Diamond or Club.
                availableSuits = new CardType[] { CardType.Spades, CardType.Diamond, CardType.Club, CardType.Spades };
                break;
            case 4:
                availableSuits = new CardType[] { CardType.Spades, CardType.Diamond, CardType.Club, CardType.Heart };
                break;
            default:
                // Any count outside 1 to 4 logs an error and falls back to all four suits.
                availableSuits = new CardType[] { CardType.Spades, CardType.Diamond, CardType.Club, CardType.Heart };
                Utilities.DebugLogError("invalid number. Use all 4 suits");
                break;
        }
        CardDeck carddeck = new CardDeck();
        carddeck.GenerateCertainSuitsDeck(availableSuits, 2);
        carddeck.ShuffleDeck();

        return carddeck;
    }


    // Note: This is only available to use for testing Auto completion or winning algorithms! It is not a viable gameplay mechanism
    public static CardDeck GenerateTestAutoCompleteDeck()
    {
        // Two suits with one copy each, shuffled, giving a smaller deck than the game decks.
        CardType[] availableSuits = { CardType.Spades, CardType.Heart };
        CardDeck carddeck = new CardDeck();
        carddeck.GenerateCertainSuitsDeck(availableSuits, 1);
        carddeck.ShuffleDeck();

        return carddeck;
    }


    #region Generate Random Card Deck
    private CardDeck GenerateRandomCardDeck()
    {
        return CardDeck.GenerateDoubleCardDeck();
    }
    #endregion
    
    #region Generate Sorted Card Deck
    private CardDeck GenerateClassicWinningCardDeck()
    {
        return GenerateRandomCardDeck();
    }

    /// <summary>
    /// Greedy playthrough of m_carddeck that returns false at the first point where neither the
    /// table nor the reachable stock offers a move. It needs GetInitCardSlots to return at least 28
    /// slots.
    /// </summary>
    private bool WinnableDeck()
    {
        List<WinCard> deckCards = new List<WinCard>();
        List<WinCard> cardsOnTable = new List<WinCard>();
        List<WinCard> availableCardsOnTable = new List<WinCard>();
        List<WinCard> availableDeckCards = new List<WinCard>();
        // Four foundations. topFoundationIndex holds the rank of each foundation's top card, so 0
        // means empty and 1 means an ace.
        List<WinCard>[] foundationWinCards = new List<WinCard>[4];
        int[] topFoundationIndex = new int[foundationWinCards.Length];
        // Passed to FindAvailableMove as emptyFoundation. It counts the started foundations and is
        // also the index of the next empty one.
        int usableFoundations = 0;
        int deckOffset = 0;

        foundationWinCards[0] = new List<WinCard>();
        foundationWinCards[1] = new List<WinCard>();
        foundationWinCards[2] = new List<WinCard>();
        foundationWinCards[3] = new List<WinCard>();

        topFoundationIndex[0] = 0;
        topFoundationIndex[1] = 0;
        topFoundationIndex[2] = 0;
        topFoundationIndex[3] = 0;

        deckOffset = 0;
        // Top-row slots (0 to 6) that have been emptied. A king move fills them in the order they
        // were freed.
        List<int> kingSlots = new List<int>();
        // figure out which cards are on card deck, which are on the table and available and unavailable
        for (int i = 51; i >= 0; i--)
        {
            Card tempCard = m_carddeck.GetCard(i);

            //find the index of the current card starting from the last one the player will get (index 51)
            if (i < 24)
            {
                // Stock cards are added from deck index 23 down to 0, so deckCards[0] is deck
                // index 23.
                deckCards.Add(new WinCard(tempCard, -1)); // slot -1, there is no slot
            }
            else
            {
                // Deck indices 51 down to 24 take GetInitCardSlots entries 0 to 27.
                cardsOnTable.Add(new WinCard(tempCard, cardGameLayout.GetInitCardSlots()[51 - i]));
            }

        }
        // Links each table card to the card at slot - 7 that it covers. A slot that is a multiple
        // of 8 (0, 8, 16, ...) sits where the column equals the row in the 7-wide grid, and those
        // cards start uncovered.
        foreach (WinCard win in cardsOnTable)
        {
            WinCard blocked = cardsOnTable.Find(delegate (WinCard card) { return card.slot == win.slot - 7; });
            if (blocked != null)
            {
                win.blockedCard = blocked;
            }
            if (win.slot % 8 == 0)
            {
                availableCardsOnTable.Add(win);
            }
        }

        deckOffset = 0;

        // Offset 0 is turned into index 2 for three-card draws, the first card a draw shows.
        GetAvailableDeckCardsForWinning(deckCards, availableDeckCards, 0);

        bool foundMove = false;
        // The loop runs until both the table and the reachable stock cards run out. When it ends
        // that way the deck counts as winnable.
        while (availableCardsOnTable.Count > 0 || availableDeckCards.Count > 0)
        {
            foundMove = false;
            // Table cards are tried first, as both the cards to move and the targets.
            foundMove = FindAvailableMove(availableCardsOnTable, availableCardsOnTable, kingSlots, ref usableFoundations, topFoundationIndex, foundationWinCards, ref deckOffset, cardsOnTable);// find available move for cards that are only on the table
            //if found no available move
            if (!foundMove)
            {
                //check if there is a potential move by next draw on the deck

                bool deckMoveFound = false;
                do
                {
                    // Stock cards are tried against table cards. The last two arguments let a
                    // played stock card leave deckCards and join the table lists, so it can take
                    // cards later.
                    foundMove = FindAvailableMove(availableDeckCards, availableCardsOnTable, kingSlots, ref usableFoundations, topFoundationIndex, foundationWinCards, ref deckOffset, cardsOnTable, deckCards, availableCardsOnTable);// find available move for cards that could be usable if added nex deck draw!
                    if (foundMove == true)
                    {
                        deckMoveFound = true;
                        // After each stock play the reachable set is rebuilt from the position
                        // before the removed card, because the next three-card draw goes on from
                        // there.
                        GetAvailableDeckCardsForWinning(deckCards, availableDeckCards, deckOffset);
                        deckOffset = 0;
                    }

                } while (foundMove == true && deckCards.Count > 0 && availableDeckCards.Count > 0);

                if (deckMoveFound) // if potential found, try to make move
                {
                    foundMove = true;
                    deckMoveFound = false;
                }

                // Stock play has stalled, so the reachable set is reset to the top of the stock
                // before the table is tried again.
                deckOffset = 0; // no moves found on card stack, continue to top card

                GetAvailableDeckCardsForWinning(deckCards, availableDeckCards, deckOffset); // go back to top card
            }

            // no moves were found on the table
            if (!foundMove)
            {
                // Neither the table nor the stock gave a move: the deck is counted as losing.
                losingDecks++;
                return false;
            }

        }
        Utilities.DebugLog("Found " + losingDecks + " losing decks before finding a winner!");
        losingDecks = 0;

        return true;
    }

    /// <summary>
    /// Scans winAvailableCards in list order and, for each card, tries in turn: ace to the next
    /// empty foundation, king to a freed top slot, next rank to its suit's foundation, then onto a
    /// card from winMatchingAvailableCards. It makes the first move it finds and returns true. Each
    /// branch returns right after changing the lists, which matters because going on with a foreach
    /// over a changed List throws. The last two arguments are only given for stock cards.
    /// </summary>
    private bool FindAvailableMove(List<WinCard> winAvailableCards, List<WinCard> winMatchingAvailableCards, List<int> kingSlots, ref int emptyFoundation, int[] topFoundationIndex, List<WinCard>[] winFoundations, ref int winDeckOffset, List<WinCard> winCardsOnTable, List<WinCard> winCardsOnDeck = null, List<WinCard> winOtherAvailableCards = null)
    {
        foreach (WinCard winCard in winAvailableCards)
        {
            // Aces are only placed while fewer than four foundations are started; after that, an
            // ace falls through to the later checks.
            if (winCard.card.GetCardIntValue() == 1 && emptyFoundation < winFoundations.Length)
            {
                // Each ace starts the next foundation while one of the four is empty.
                MoveWinCardToFoundation(winCard, winAvailableCards, winFoundations[emptyFoundation]);
                topFoundationIndex[emptyFoundation]++;//keep track of top card value for each foundation
                emptyFoundation++;
                if (winCardsOnDeck != null)
                {
                    // The stored offset points one before the removed card and is -1 when the card
                    // was first in the stock.
                    winDeckOffset = winCardsOnDeck.IndexOf(winCard) - 1;
                    winCardsOnDeck.Remove(winCard);
                }
                // Leaving a slot in rows 0 to 6 (the top row) frees it for a king.
                if (winCard.slot > -1 && winCard.slot < 7)
                {
                    kingSlots.Add(winCard.slot);
                }
                return true;
            }
            //if current card is a king and there is empty slot
            else if (winCard.card.GetCardIntValue() == 13 && kingSlots.Count > 0)
            {
                // Only a king outside the top row moves, which includes stock kings at slot -1. A
                // king already in the top row gains nothing from the move.
                if (winCard.slot > 6 || winCard.slot == -1)
                {
                    winCard.slot = kingSlots[0];
                    kingSlots.RemoveAt(0);
                    if (winCard.blockedCard != null)
                    {
                        winAvailableCards.Add(winCard.blockedCard);
                        winCard.blockedCard = null;
                    }
                    // Renumbers the run below the king. For example, a king moved to slot 2 puts
                    // its child at 9 and that card's child at 16.
                    WinCard usableChildren = winCard;
                    while (usableChildren.usableChild != null)
                    {
                        usableChildren.usableChild.slot = usableChildren.slot + 7;
                        usableChildren = usableChildren.usableChild;
                    }
                    if (winCardsOnDeck != null)
                    {
                        winDeckOffset = winCardsOnDeck.IndexOf(winCard) - 1;
                        winCardsOnDeck.Remove(winCard);
                        winCardsOnTable.Add(winCard);
                        winOtherAvailableCards.Add(winCard);
                    }
                    return true;
                }
            }
            //if move can be made from deck
            if (emptyFoundation > 0)
            {
                // Checks each started foundation. For example, if foundation 0 holds the ace of
                // Spades, its top value is 1, so the 2 of Spades fits, but only if no card lies on
                // it.
                for (int i = 0; i < emptyFoundation; i++)
                {
                    //find first slot
                    if (winCard.card.GetCardIntValue() == topFoundationIndex[i] + 1 && winCard.card.GetCardSuit() == winFoundations[i][0].card.GetCardSuit() && winCard.usableChild == null)
                    {
                        MoveWinCardToFoundation(winCard, winAvailableCards, winFoundations[i]);

                        topFoundationIndex[i]++;//keep track of top card value for each foundation

                        // remove the card from deck
                        if (winCardsOnDeck != null)
                        {
                            winDeckOffset = winCardsOnDeck.IndexOf(winCard) - 1;
                            winCardsOnDeck.Remove(winCard);
                        }
                        if (winCard.slot > -1 && winCard.slot < 7)
                        {
                            kingSlots.Add(winCard.slot);
                        }

                        return true;
                    }
                }
            }

            // Tableau move: the card must not already sit on a card, and the target must not
            // already carry one.
            foreach (WinCard secondCard in winMatchingAvailableCards)
            {
                //check if these cards are valid move
                if (!ReferenceEquals(winCard, secondCard) && IsValidMove(winCard.card, secondCard.card) && winCard.usableParent == null && secondCard.usableChild == null)
                {
                    if (winCard.blockedCard != null)
                    {
                        winAvailableCards.Add(winCard.blockedCard);
                        winCard.blockedCard = null;
                    }
                    if (winCard.slot > -1 && winCard.slot < 7)
                    {
                        kingSlots.Add(winCard.slot);
                    }
                    // The card goes one row below its target. For example, a target at slot 3 puts
                    // it at slot 10.
                    winCard.slot = secondCard.slot + 7;
                    winCard.usableParent = secondCard;
                    secondCard.usableChild = winCard;
                    if (winCardsOnDeck != null)
                    {
                        winDeckOffset = winCardsOnDeck.IndexOf(winCard) - 1;
                        winCardsOnDeck.Remove(winCard);
                        winCardsOnTable.Add(winCard);
                        winOtherAvailableCards.Add(winCard);
                    }

                    // update the slots of the usable children in this valid move.
                    WinCard usableChildren = winCard;
                    while (usableChildren.usableChild != null)
                    {
                        usableChildren.usableChild.slot = usableChildren.slot + 7;
                        usableChildren = usableChildren.usableChild;
                    }

                    return true;
                }
            }
        }

        // no move found for these cards
        return false;
    }

    /// <summary>
    /// Uncovers the card below, moves the card from the available list to the foundation, and
    /// unlinks it from the card it sat on, so that card can take another. Updating the stock list
    /// and kingSlots is left to the caller.
    /// </summary>
    private void MoveWinCardToFoundation(WinCard card, List<WinCard> availableList, List<WinCard> toList)
    {
        if (card.blockedCard != null)
        {
            availableList.Add(card.blockedCard);
            card.blockedCard = null;
        }

        availableList.Remove(card);
        toList.Add(card);
        if (card.usableParent != null)
        {
            card.usableParent.usableChild = null;
            card.usableParent = null;
        }
    }

    /// <summary>
    /// Rebuilds winAvailableCards as the stock cards a player could reach. For draws of three it
    /// takes every third card from startOffset, plus the last card.
    /// </summary>
    private void GetAvailableDeckCardsForWinning(List<WinCard> winDeck, List<WinCard> winAvailableCards, int startOffset)
    {
        winAvailableCards.Clear();
        if (winDeck.Count == 0)
        {
            return;
        }
        if (cardsEachDraw == 1)
        {
            winAvailableCards.AddRange(winDeck);
            return;
        }


        // Offsets 0 and -1 (the latter when the removed card was first) both restart at index 2,
        // the first card a fresh draw shows.
        if (startOffset == 0 || startOffset == -1)
            startOffset = 2;

        if (winDeck.Count > 2)
        {
            int i = startOffset;
            for (; i < winDeck.Count; i += 3)
            {
                winAvailableCards.Add(winDeck[i]);
            }
            // Adds the last card if the loop missed it. For 8 cards from offset 2, the loop takes
            // 2 and 5 and ends at i = 8; since 5 is not 7, card 7 is added. For 9 cards it takes
            // 2, 5 and 8, and nothing is added.
            if (i - 3 != winDeck.Count - 1)
              winAvailableCards.Add(winDeck[winDeck.Count - 1]);
        }
        else if (winDeck.Count > 1)
        {
            // With exactly two cards, only the second is shown.
            winAvailableCards.Add(winDeck[1]);
        }
        else
        {
            winAvailableCards.Add(winDeck[0]);
        }
    }

    /// <summary>
    /// Valid when the moved card is one rank lower and the colors differ: moveIsRed equals
    /// checkIsBlack only for red on black or black on red. For example, the 6 of Heart on the 7 of
    /// Spades is true, and the 6 of Diamond on the 7 of Heart is false.
    /// </summary>
    private bool IsValidMove(Card cardToMove, Card cardToCheck)
    {
        bool moveIsRed = cardToMove.GetCardSuit() == CardType.Diamond || cardToMove.GetCardSuit() == CardType.Heart;
        bool checkIsBlack = cardToCheck.GetCardSuit() == CardType.Club || cardToCheck.GetCardSuit() == CardType.Spades;
        bool validMove = moveIsRed == checkIsBlack;

        if (validMove && cardToMove.GetCardIntValue() == cardToCheck.GetCardIntValue() - 1)
        {
            return true;
        }

        return false;
    }
    #endregion

    #region Generate Tutorial Card Deck

    /// <summary>
    /// Builds a 52-card deck. Cards are spread over four piles, dealt in a random but pile-ordered
    /// way, and then 16 chosen cards are inserted at set positions.
    /// </summary>
    public CardDeck GenerateTutorialCardDeck()
    {
        CardDeck carddeck = CardDeck.GenerateSortedCardDeck();
        List<Card>[] suitCards = new List<Card>[4];
        suitCards[0] = new List<Card>();
        suitCards[1] = new List<Card>();
        suitCards[2] = new List<Card>();
        suitCards[3] = new List<Card>();

        // Reads the sorted deck as 13 groups of four (i * 4 to i * 4 + 3). Each pile gets one card
        // per group. On even groups the outer pair goes to piles 0 and 1 and the inner pair to
        // piles 2 and 3; odd groups swap these pairings.
        for (int i = 0; i < 13; i++)
        {
            if (i % 2 == 0)
            {
                // Random.value is a coin flip here, picking which pile of the pair gets which
                // card.
                if (Random.value < 0.5f)
                {
                    suitCards[0].Add(carddeck.cards[i * 4]);
                    suitCards[1].Add(carddeck.cards[i * 4 + 3]);
                }
                else
                {
                    suitCards[1].Add(carddeck.cards[i * 4]);
                    suitCards[0].Add(carddeck.cards[i * 4 + 3]);
                }

                if (Random.value < 0.5f)
                {
                    suitCards[2].Add(carddeck.cards[i * 4 + 1]);
                    suitCards[3].Add(carddeck.cards[i * 4 + 2]);
                }
                else
                {
                    suitCards[3].Add(carddeck.cards[i * 4 + 1]);
                    suitCards[2].Add(carddeck.cards[i * 4 + 2]);
                }
            }
            else
            {
                if (Random.value < 0.5f)
                {
                    suitCards[2].Add(carddeck.cards[i * 4]);
                    suitCards[3].Add(carddeck.cards[i * 4 + 3]);
                }
                else
                {
                    suitCards[3].Add(carddeck.cards[i * 4]);
                    suitCards[2].Add(carddeck.cards[i * 4 + 3]);
                }

                if (Random.value < 0.5f)
                {
                    suitCards[0].Add(carddeck.cards[i * 4 + 1]);
                    suitCards[1].Add(carddeck.cards[i * 4 + 2]);
                }
                else
                {
                    suitCards[1].Add(carddeck.cards[i * 4 + 1]);
                    suitCards[0].Add(carddeck.cards[i * 4 + 2]);
                }
            }

        }

        carddeck.cards.Clear();

        // The first 24 cards are drawn from random non-empty piles at random positions.
        for (int i = 0; i < 24; i++)
        {
            // The first 24 cards each come from a random non-empty pile at a random position. The
            // do loop always ends because 52 cards remain.
            int typeOfCardToAdd = 0;

            do
            {
                typeOfCardToAdd = Random.Range(0, 4);
            }
            while (suitCards[typeOfCardToAdd].Count == 0);

            // Unity's integer Random.Range excludes the upper bound, so the index is between 0 and
            // Count - 1.
            int indexOfCard = Random.Range(0, suitCards[typeOfCardToAdd].Count);
            Card c = suitCards[typeOfCardToAdd][indexOfCard];
            suitCards[typeOfCardToAdd].Remove(c);
            carddeck.AddCard(c);
        }

        // The rest come from random non-empty piles but always from the front of the pile, so each
        // pile keeps its group order.
        while (suitCards[0].Count > 0 || suitCards[1].Count > 0 || suitCards[2].Count > 0 || suitCards[3].Count > 0)
        {
            int typeOfCardToAdd = 0;

            do
            {
                typeOfCardToAdd = Random.Range(0, 4);
            }
            while (suitCards[typeOfCardToAdd].Count == 0);

            Card c1 = suitCards[typeOfCardToAdd][0];
            suitCards[typeOfCardToAdd].Remove(c1);
            carddeck.cards.Add(c1);
        }

        // Collects 16 cards by suit and value from carddeck, so that each one can be inserted at
        // its set position below.
        CardDeck orderdeck = new CardDeck();

        orderdeck.AddCard(carddeck.GetCard(CardType.Club, 13));
        orderdeck.AddCard(carddeck.GetCard(CardType.Heart, 12));
        orderdeck.AddCard(carddeck.GetCard(CardType.Club, 5));
        orderdeck.AddCard(carddeck.GetCard(CardType.Heart, 8));
        orderdeck.AddCard(carddeck.GetCard(CardType.Spades, 7));
        orderdeck.AddCard(carddeck.GetCard(CardType.Diamond, 4));
        orderdeck.AddCard(carddeck.GetCard(CardType.Club, 2));
        orderdeck.AddCard(carddeck.GetCard(CardType.Diamond, 6));
        orderdeck.AddCard(carddeck.GetCard(CardType.Club, 1));
        orderdeck.AddCard(carddeck.GetCard(CardType.Spades, 11));
        orderdeck.AddCard(carddeck.GetCard(CardType.Heart, 13));
        orderdeck.AddCard(carddeck.GetCard(CardType.Diamond, 1));
        orderdeck.AddCard(carddeck.GetCard(CardType.Diamond, 3));
        orderdeck.AddCard(carddeck.GetCard(CardType.Spades, 10));
        orderdeck.AddCard(carddeck.GetCard(CardType.Club, 11));
        orderdeck.AddCard(carddeck.GetCard(CardType.Diamond, 10));
        // Inserts run in increasing index order, so later inserts never shift earlier ones. The
        // cards end at positions 23 to 29, 32, 33, 36, 38, 43, 44 and 49 to 51. In WinnableDeck's
        // terms, index 23 is the first stock card and 24 to 51 are table cards.
        carddeck.cards.Insert(23, orderdeck.GetCard(CardType.Diamond, 10));
        carddeck.cards.Insert(24, orderdeck.GetCard(CardType.Club, 2));
        carddeck.cards.Insert(25, orderdeck.GetCard(CardType.Diamond, 6));
        carddeck.cards.Insert(26, orderdeck.GetCard(CardType.Diamond, 4));
        carddeck.cards.Insert(27, orderdeck.GetCard(CardType.Diamond, 3));
        carddeck.cards.Insert(28, orderdeck.GetCard(CardType.Spades, 10));
        carddeck.cards.Insert(29, orderdeck.GetCard(CardType.Spades, 7));
        carddeck.cards.Insert(32, orderdeck.GetCard(CardType.Club, 1));
        carddeck.cards.Insert(33, orderdeck.GetCard(CardType.Heart, 8));
        carddeck.cards.Insert(36, orderdeck.GetCard(CardType.Club, 11));
        carddeck.cards.Insert(38, orderdeck.GetCard(CardType.Club, 5));
        carddeck.cards.Insert(43, orderdeck.GetCard(CardType.Heart, 13));
        carddeck.cards.Insert(44, orderdeck.GetCard(CardType.Club, 13));
        carddeck.cards.Insert(49, orderdeck.GetCard(CardType.Diamond, 1));
        carddeck.cards.Insert(50, orderdeck.GetCard(CardType.Spades, 11));
        carddeck.cards.Insert(51, orderdeck.GetCard(CardType.Heart, 12));

        return carddeck;
    }
    #endregion
}
