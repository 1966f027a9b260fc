/*
 * Undo record for turning the drawn pile back into the deck. Undo lowers the logic's refreshDeck
 * count and plays the reverse animation chosen by CardsPerDraw. Only the move type is saved.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CardGameFramework;

[System.Serializable]
public class RefreshDeckMove : CardMove
{
    public CardGamelogic gamelogic;

    public RefreshDeckMove(CardGamelogic m_gamelogic)
    {
        gamelogic = m_gamelogic;
    }

    public override IEnumerator UndoMove()
    {
        // A null logic yields nothing, so the refresh count is left unchanged.
        if (gamelogic != null)
        {
            gamelogic.refreshDeck--;

            if (CardGamelogic.CardsPerDraw == 1)
            {
                yield return gamelogic.ReverseMoveCardsToDeckAnimation();
            }
            else
            {
                yield return gamelogic.ReverseRefreshDeckWhenDrawMultipleCards();
            }
        }
    }

    public override CardMoveData ToCardMoveData()
    {
        CardMoveData data = new CardMoveData();
        data.MoveType = MoveType.RefreshDeck;

        return data;
    }

}
