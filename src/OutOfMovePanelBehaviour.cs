/*
 * In Classic mode, checks after every card move whether any move is still possible, and shows an
 * out-of-moves panel four seconds later if none is. A later move that leaves a valid move, or an
 * undo, cancels the pending display. The OK button hides the panel, and the component registers
 * itself with HintController while enabled.
 */
using System.Collections.Generic;
using System.Linq;
using CardGameFramework;
using UnityEngine;
using UnityEngine.UI;

public class OutOfMovePanelBehaviour : MonoBehaviour
{
    List<CardBehaviour> cardsCanMove;

    public GameObject OutOfMoveUI;
    public Button OkButton;

    /// <summary>
    /// Each subscription here is paired with a removal in OnDisable, so every enable adds exactly
    /// one handler per event.
    /// </summary>
    void OnEnable()
    {
        OutOfMoveUI.SetActive(false);
        OkButton.onClick.AddListener(DisableOutOfMoveUI);
        if (GameModeManager.currentGameMode == GameModeManager.GameMode.Classic)
        {
            cardsCanMove = new List<CardBehaviour>();
            UndoController.OnPressUndoEvent += CancelDisplayOutOfMoveUI;
            CardGamelogic.CardMovedToPileEvent += CheckValidMove;
        }

        HintController.outOfMovePanel = this;
    }

    void OnDisable()
    {
        if (GameModeManager.currentGameMode == GameModeManager.GameMode.Classic)
        {
            CardGamelogic.CardMovedToPileEvent -= CheckValidMove;
            UndoController.OnPressUndoEvent -= CancelDisplayOutOfMoveUI;
        }
        OkButton.onClick.RemoveListener(DisableOutOfMoveUI);
        if (HintController.outOfMovePanel == this)
        {
            HintController.outOfMovePanel = null;
        }
    }

    void CancelDisplayOutOfMoveUI(CardMove obj)
    {
        CancelInvoke();
    }

    void CheckValidMove(CardGamelogic gamelogic)
    {
        bool isRealCardsOnTable = false;
        // The last drawn card is appended to the table list so the check also considers it. It is
        // removed again at the end, leaving CardsOnTable as it was.
        if(gamelogic.DrawnCards.Count > 0)
        {
            isRealCardsOnTable = true;
            gamelogic.CardsOnTable.Add(gamelogic.DrawnCards.Last());
        }

        cardsCanMove.Clear();
        bool result = gamelogic.CheckCardCanMove(gamelogic.CardsOnTable, ref cardsCanMove);

        if (!result)
        {
            // The panel appears only if no later valid move or undo calls CancelInvoke within the
            // four seconds.
            Invoke("EnableOutOfMoveUI", 4f);
        }
        else
        {
            CancelInvoke();
        }

        if(isRealCardsOnTable)
        {
            // Removes the last entry, which is the drawn card added above, since nothing else
            // changes the list in between.
            gamelogic.CardsOnTable.Remove(gamelogic.CardsOnTable.Last());
        }
    }

    public void DisableOutOfMoveUI()
    {
        OutOfMoveUI.SetActive(false);
    }

    public void EnableOutOfMoveUI()
    {
        CancelInvoke();
        OutOfMoveUI.SetActive(true);
    }
}
