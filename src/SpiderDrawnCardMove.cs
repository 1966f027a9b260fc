/*
 * Undo record for a Spider stock deal. It keeps only the game logic and hands the whole undo to
 * UndoDrawnSpiderCardSequence, so the saved form is just the DrawCard type.
 */
using System.Collections;
using System.Collections.Generic;
using CardGameFramework;
using UnityEngine;

[System.Serializable]
public class SpiderDrawnCardMove : CardMove
{
    SpiderSolitaireLogic gamelogic;

    public SpiderDrawnCardMove(SpiderSolitaireLogic logic)
    {
        gamelogic = logic;
    }

    public override IEnumerator UndoMove() {
        // With no logic, this logs an error and undoes nothing.
        if (gamelogic == null) {
            Utilities.DebugLogError("couldn't find game logic");
            yield break;
        }

        yield return gamelogic.UndoDrawnSpiderCardSequence();        
    }

    public override CardMoveData ToCardMoveData() {
        CardMoveData data = new CardMoveData();
        data.MoveType = MoveType.DrawCard;

        return data;
    }
}
