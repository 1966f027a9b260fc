/*
 * Runs the undo buttons: it keeps the moves made this game, shows the remaining undo count on
 * every counter label and reverses the newest move on a press. UndoMove checks the game state and
 * plays a sound. StartUndoSequence then spends one undo, raises OnPressUndoEvent, waits for the
 * move's own undo coroutine and then drops the move. With no undos left it raises OnOutOfUndoPress
 * or, offline, plays a prompt. Restarts clear the list; counter and purchase events update the
 * labels and the unlimited flag.
 */
using CardGameFramework;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UndoController : MonoBehaviour
{
    public static UndoController Instance;

    public static event Action<CardMove> OnPressUndoEvent;

    public static event Action OnOutOfUndoPress;

    public Button[] UndoButtons;

    public TextMeshProUGUI[] UndoCountText;

    public Animator animation; //show watch ad to get more moves

    /// <summary>
    /// The newest move is last; StartUndoSequence reads and removes moves from that end.
    /// </summary>
    public List<CardMove> MoveList = new List<CardMove>();

    public bool unlimitUndo;

    CardGamelogic gamelogic;

    private void OnEnable()
    {
        Instance = this;

        MoveList = new List<CardMove>();

        //register buttons event
        for (int i = 0; i < UndoButtons.Length; i++)
        {
            UndoButtons[i].onClick.AddListener(UndoMove);
        }

        // With ads off, undo is unlimited and the parents of the counter labels are hidden.
        if (!AdController.ShowAd)
        {
            unlimitUndo = true;
            for (int i = 0; i < UndoCountText.Length; i++)
            {
                UndoCountText[i].transform.parent.gameObject.SetActive(false);
            }
        }

        CardGamelogic.UnLimitUndo = unlimitUndo;

        // Labels start from the saved undo count when save data exists, otherwise from
        // CardGamelogic.UNDO_COUNT.
        if (PlayerStateController.HasSavedData)
        {
            for(int i = 0; i < UndoCountText.Length; i++)
            {
                UndoCountText[i].text = PlayerStateController.m_CardGameData.UndoCount.ToString();
            }
        } else
        {
            for (int i = 0; i < UndoCountText.Length; i++)
            {
                UndoCountText[i].text = CardGamelogic.UNDO_COUNT.ToString();
            }
        }

        CardGamelogic.RestartGameEvent += CardGamelogic_RestartGameEvent;
        CardGamelogic.IncreasementUndoCounterEvent += CardGamelogic_IncreasementUndoCounterEvent;

        IAPController.OnFinishPurchasedRemoveAd += IAPController_OnFinishPurchasedRemoveAd;
    }

    private void OnDisable()
    {
        for (int i = 0; i < UndoButtons.Length; i++)
        {
            UndoButtons[i].onClick.RemoveListener(UndoMove);
        }

        CardGamelogic.RestartGameEvent -= CardGamelogic_RestartGameEvent;
        CardGamelogic.IncreasementUndoCounterEvent -= CardGamelogic_IncreasementUndoCounterEvent;

        IAPController.OnFinishPurchasedRemoveAd -= IAPController_OnFinishPurchasedRemoveAd;
    }

    private void IAPController_OnFinishPurchasedRemoveAd()
    {
        unlimitUndo = true;
        CardGamelogic.UnLimitUndo = unlimitUndo;

        for (int i = 0; i < UndoCountText.Length; i++)
        {
            UndoCountText[i].transform.parent.gameObject.SetActive(false);
        }
    }

    private void CardGamelogic_IncreasementUndoCounterEvent(int count)
    {
        // A count equal to the full allowance counts up on the labels; any other value is written
        // at once.
        if (count == CardGamelogic.UNDO_COUNT)
        {
            StartCoroutine(IncreaseUndoCountAnimation(count));
        }
        else
        {
            for (int i = 0; i < UndoCountText.Length; i++)
            {
                UndoCountText[i].text = count.ToString();
            }
        }
    }

    /// <summary>
    /// For a count of 3, the labels show 1, 2 and then 3, 0.1 seconds apart.
    /// </summary>
    IEnumerator IncreaseUndoCountAnimation(int count)
    {
        int currentUndo = 0;

        while(currentUndo < count)
        {
            currentUndo++;

            for (int i = 0; i < UndoCountText.Length; i++)
            {
                UndoCountText[i].text = currentUndo.ToString();
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    private void CardGamelogic_RestartGameEvent(CardGamelogic obj)
    {
        //when card game is restart, clear the move list
        MoveList.Clear();
        MoveList = new List<CardMove>();
    }

    public void UndoMove()
    {
        // The game logic is looked up once and cached; if none is found, the press does nothing.
        if (gamelogic == null)
        {
            gamelogic = FindObjectOfType<CardGamelogic>();
        }

        if (gamelogic == null)
        {
            return;
        }
        
        // Presses are ignored while dealing is unfinished, a card is moving or the deck is
        // refreshing, so an undo is not started during those animations.
        if (!gamelogic.isFinishDealCard)
        {
            return;
        }
        
        if (gamelogic.isCardMoving)
        {
            return;
        }

        if (gamelogic.isRefreshingDeck)
        {
            return;
        }
        
        //play undo sound
        if(CardGamelogic.UndoCount > 0)
            SoundController.Instance.PlaySound(SoundController.Instance.undoSound, 0.1f);
        else
            SoundController.Instance.PlaySound(SoundController.Instance.outOfMoveButtonPressSound, 0.1f);

        // The sound was chosen from UndoCount alone, so it plays even when the move list is empty.
        StartCoroutine(StartUndoSequence());
    }

    IEnumerator StartUndoSequence()
    {
        // Every exit path re-enables the buttons, so while the sequence runs a press on them
        // cannot start a second undo.
        for (int i = 0; i < UndoButtons.Length; i++)
        {
            UndoButtons[i].interactable = false;
        }

        if (MoveList != null && MoveList.Count > 0)
        {
            // With moves recorded but no undos left, nothing is undone and the count is left
            // unchanged.
            if (CardGamelogic.UndoCount == 0)
            {
                if (AdController.hasInternet)
                {
                    Utilities.DebugLog("has internet");
                    if(OnOutOfUndoPress != null)
                        OnOutOfUndoPress();
                } else
                {
                    Utilities.DebugLog("doesn't have internet");
                    animation.SetTrigger(AnimationHashID.TriggerGameScreenPrompt);
                }

                for (int i = 0; i < UndoButtons.Length; i++)
                {
                    UndoButtons[i].interactable = true;
                }

                yield break;
            }

            //decrease the undo count by 1
            CardGamelogic.UndoCount--;

            // The move stays in the list while its undo coroutine runs and is removed only after
            // that coroutine finishes.
            CardMove lastMove = MoveList.Last();
            if (OnPressUndoEvent != null)
                OnPressUndoEvent(lastMove);
            yield return StartCoroutine(lastMove.UndoMove());

            MoveList.Remove(lastMove);
        }

        for (int i = 0; i < UndoButtons.Length; i++)
        {
            UndoButtons[i].interactable = true;
        }
    }
}
