/*
 * Wires the hint button and hides the arrow after any valid move, dealt row or undo. A press asks
 * FindHint for a from slot and a to slot and animates the arrow between them. With no hint, it
 * parks the arrow on the stock row dealt next. With an empty stock, it opens the out-of-moves
 * panel if one is registered.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The hint button: shows a move with the hint arrow, else the stock, else the out-of-moves notice.
/// </summary>
public class HintController : MonoBehaviour
{
    public static event Action OnHintButtonPress;
    /// <summary>
    /// Static and set elsewhere; while it is null, a stuck game shows nothing.
    /// </summary>
    public static OutOfMovePanelBehaviour outOfMovePanel;

    public Button HintButton;
    public SpiderSolitaireLogic gameLogic;
    public HintArrowBehaviour hintArrow;

    void OnEnable()
    {
        HintButton.onClick.AddListener(ShowHint);
        CardGamelogic.ValidMoveEvent += HideHint;
        CardGamelogic.DrawCardEvent += HideHint;
        UndoController.OnPressUndoEvent += HideHint;
        hintArrow.gameObject.SetActive(false);
    }

    void OnDisable()
    {
        HintButton.onClick.RemoveListener(ShowHint);
        CardGamelogic.ValidMoveEvent -= HideHint;
        CardGamelogic.DrawCardEvent -= HideHint;
        UndoController.OnPressUndoEvent -= HideHint;
    }

    void HideHint(CardGamelogic logic, CardBehaviour card)
    {
        HideHint(null);
    }

    void HideHint(CardMove undoneMove)
    {
        hintArrow.StopHintMotion();
        hintArrow.gameObject.SetActive(false);
    }

    public void ShowHint()
    {
        // Presses are ignored while dealing or while cards move, so FindHint never reads a table
        // mid-move.
        if (!gameLogic.isFinishDealCard || gameLogic.isCardMoving)
        {
            return;
        }
        if (OnHintButtonPress != null)
        {
            OnHintButtonPress();
        }

        SpiderSolitaireLayout layout = (SpiderSolitaireLayout)gameLogic.cardGameLayout;
        int fromSlot;
        int toSlot;
        if (gameLogic.FindHint(out fromSlot, out toSlot))
        {
            CardBehaviour target = gameLogic.CardsOnTable.Find(c => c.CardSlot == toSlot);
            hintArrow.gameObject.SetActive(true);
            hintArrow.Init(gameLogic, fromSlot, gameLogic.CardsOnTable.Find(c => c.CardSlot == fromSlot).transform);
            // An empty column has no card at toSlot, so the arrow heads for that column's
            // empty-slot marker.
            StartCoroutine(hintArrow.BeginHintMotion(toSlot, target != null ? target.transform : layout.EmptySlotsUI[toSlot], Vector3.zero));
        }
        else if (gameLogic.CardsOnDeck.Count > 0)
        {
            hintArrow.gameObject.SetActive(true);
            // The row dealt next: with 30 stock cards, 30 / 10 - 1 = 2. The arrow stays still
            // here.
            hintArrow.Init(gameLogic, -1, layout.GetDeckHolderTransform(gameLogic.CardsOnDeck.Count / Constants.NUM_CARD_COLUMNS - 1));
        }
        else if (outOfMovePanel != null)
        {
            outOfMovePanel.EnableOutOfMoveUI();
        }
    }
}
