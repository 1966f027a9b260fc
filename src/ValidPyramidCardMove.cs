using CardGameFramework;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Slot a card went to, with its position offset from that slot.
/// </summary>
public struct ValidMoveInfo
{
    public int cardSlot;
    public Vector3 OffsetFromCardSlot;

    public ValidMoveInfo(int moveToSlot, Vector3 offsetPosition)
    {
        cardSlot = moveToSlot;
        OffsetFromCardSlot = offsetPosition;
    }
}

[System.Serializable]
public class ValidPyramidCardMove : CardMove
{
    /// <summary>
    /// An dictionary store list of valid moves for each card that is removed from table in this single move.
    /// </summary>
    Dictionary<CardBehaviour, List<ValidMoveInfo>> validMove;

    Dictionary<CardBehaviour, List<CardBehaviour>> blockedCardInfo;

    public ValidPyramidCardMove()
    {
        validMove = new Dictionary<CardBehaviour, List<ValidMoveInfo>>();
        blockedCardInfo = new Dictionary<CardBehaviour, List<CardBehaviour>>();
    }

    //save the move as a list of valid move
    //each valid move belongs to a card (ex: 2D -> 7S, 8S) etc.
    //this lets us undo the move individually
    public void AddValidCardHistory(CardBehaviour card, List<ValidMoveInfo> moveInfo, List<CardBehaviour> blockedInfo = null)
    {
        // Dictionary.Add throws if the same card is recorded twice in one move.
        validMove.Add(card, moveInfo);

        if (blockedInfo != null)
        {
            blockedCardInfo.Add(card, blockedInfo);
        }
    }

    /// <summary>
    /// Each removed card undoes its own list of moves, in dictionary order.
    /// </summary>
    public override IEnumerator UndoMove()
    {
        foreach (var item in validMove)
        {
            item.Key.Undo(item.Value);
        }

        yield return null;
    }

    public override CardMoveData ToCardMoveData()
    {
        CardMoveData json = new CardMoveData();
        json.MoveType = MoveType.ValidGameMove;
        json.pyramidValidMove = new List<PyramidCardMoveData>();

        foreach (var item in validMove)
        {
            //initialize card json
            PyramidCardMoveData moveJson = new PyramidCardMoveData();
            // The trailing 0 is passed for the saved card only; blocked cards use the two-argument
            // CardData.
            moveJson.card = new CardData(item.Key.GetCard(), item.Key.CardSlot, 0);
            
            //init move info
            moveJson.moveInfo = item.Value;
            List<CardBehaviour> blockedCards;
            if (blockedCardInfo.TryGetValue(item.Key, out blockedCards))
            {
                foreach (var blockedCard in blockedCards)
                {
                    // Relies on PyramidCardMoveData creating blockedCards itself; this method
                    // never creates the list.
                    moveJson.blockedCards.Add(new CardData(blockedCard.GetCard(), blockedCard.CardSlot));
                }
            }

            //add to json
            json.pyramidValidMove.Add(moveJson);
        }

        return json;
    }
}
