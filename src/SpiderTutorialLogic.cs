/*
 * Runs the Spider Solitaire tutorial on top of the normal game logic, as a coroutine that walks an
 * ordered list of steps. Each step shows a text prompt and then waits for one of four things: a
 * specific card move, a deck draw, the prompt closing, or, on the two wait steps, the first
 * foundation receiving a card. Card interactivity, the deck triggers, a pointing arrow and the
 * hint button are switched on and off for each step. Event handlers set moveOn, which the
 * coroutine polls every frame before advancing. After the last step the tutorial is marked
 * finished and the UI returns home.
 */
using System.Collections;
using System.Collections.Generic;
using CardGameFramework;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Pairs the card slots a tutorial step points at with the kind of action that advances it.
/// </summary>
public struct TutorialStepData
{
    public List<int> slots;
    public AdvanceTutorialType type;
    
    public TutorialStepData(List<int> s, AdvanceTutorialType t)
    {
        slots = s;
        type = t;
    }
}

public class SpiderTutorialLogic : SpiderSolitaireLogic
{
    /// <summary>
    /// Order matters: the coroutine advances with currentStep++, and each value up to FINAL indexes
    /// tutorialStrings, so a new step needs its text inserted at the same position.
    /// </summary>
    enum TutorialSteps
    {
        INTRO = 0,
        BASIC_MOVE,
        SAME_SUIT,
        STACK_MOVEMENT,
        STACK_PT_2,
        COMPLETE_STACK,
        WAIT_FOR_STACK,
        EMPTY_SLOT,
        WAIT_FOR_STACK2,
        DRAW_CARDS,
        DRAW_LIMITS,
        FINAL,
        FINISHED
    };
    
    /// <summary>
    /// Set by TutorialUIManager.Init through RegisterTutorialUIManager.
    /// </summary>
    static TutorialUIManager m_tutorialUIManager;
    
    /// <summary>
    /// Set by the event handlers and polled by TutorialStep; it is reset to false before each new
    /// step.
    /// </summary>
    bool moveOn = false;
    TutorialSteps currentStep = TutorialSteps.INTRO;
    bool sawEmptySlotTutorial;
    GameObject hintButton;

    public DrawCardTrigger[] triggerDrawCardScript;
    public Material InActiveMat;
    public Material ActiveMat;

    /// <summary>
    /// Steps with no entry only show their prompt and advance once it has closed. For ValidMove
    /// steps the first slot holds the card to move and the second the destination; for example,
    /// BASIC_MOVE moves the card in slot 53 onto slot 44. DRAW_CARDS points at no card, hence -1.
    /// </summary>
    Dictionary<TutorialSteps, TutorialStepData> tutorialMaps = new Dictionary<TutorialSteps, TutorialStepData>()
    {
        {TutorialSteps.BASIC_MOVE, new TutorialStepData(new List<int>(){53, 44}, AdvanceTutorialType.ValidMove)},
        {TutorialSteps.SAME_SUIT, new TutorialStepData(new List<int>(){43, 54}, AdvanceTutorialType.ValidMove)},
        {TutorialSteps.STACK_MOVEMENT, new TutorialStepData(new List<int>(){44, 48}, AdvanceTutorialType.ValidMove)},
        {TutorialSteps.STACK_PT_2, new TutorialStepData(new List<int>(){48, 33}, AdvanceTutorialType.TapButton)},
        {TutorialSteps.DRAW_CARDS, new TutorialStepData(new List<int>(){-1}, AdvanceTutorialType.DrawCard)},
    };

    /// <summary>
    /// Holds one entry per step from INTRO to FINAL, twelve in all, indexed by the step value. The
    /// two empty strings belong to the wait steps, which show no prompt.
    /// </summary>
    string[] tutorialStrings = 
    {
        // Intro
        "<size=125%><b>Welcome to Spider Solitaire!</b></size>\nYour goal is to form 8 full runs of all the cards in each suit in order, King through Ace.",
        // basic move
        "<size=125%><b>Building runs</b></size>\nCard runs must be created in order from low cards to high cards, so move that 5 onto the 6.",
        // same suit
        "<size=125%><b>The Suits</b></size>\nYou revealed a 4 of spades! In Spider Solitaire, card runs must all be the same suit in order to win. So put that 4 onto the 5 of spades you just moved.",
        // stack movement
        "<size=125%><b>Run Movement</b></size>\nYou can move a whole run of cards at once - try it, use the 6 to move the 6-5-4 run you just created onto that 7 of diamonds.",
        // stack movement pt 2
        "Note that you can only move a run of cards that is all the same suit, in order. So that 7-6-5-4 run can't be moved onto the 8 of diamonds.",
        // complete a run
        "<size=125%><b>Complete a full run</b></size>\nThe goal of the game is to complete full runs in one suit, King to Ace. See if you can finish a full run now.",
        // wait for stack
        "",
        // empty slot
        "<size=125%><b>Empty Slot</b></size>\nYou opened up an empty slot! You can move any card or run of cards into empty slots, to free up blocked cards.",
        // wait for stack (but now they could be able to use the empty slot too)
        "",
        // draw cards
        "<size=125%><b>Drawing Cards</b></size>\nWhen you run out of things to do, you should draw a set of cards - each set includes 1 card for each column on the screen. Draw some now.",
        // draw limits
        "<size=125%><b>5 Sets to Draw From</b></size>\nAs you can see, there are 5 sets of cards to draw from. Once those 5 draws are used up, there are no more.",
        // final
        "<size=125%><b>You're Done!</b></size>\nCongratulations, you now know everything you need to play Spider Solitaire."
    }; 

    public static void RegisterTutorialUIManager(TutorialUIManager m)
    {
        m_tutorialUIManager = m;
    }

    void OnEnable()
    {
        // The deck stays hidden and cannot be touched until the DRAW_CARDS step unblocks it.
        BlockCardsOnDeck(true);
        CardGamelogic.FinishDealCardsEvent += StartTutorial;
    }

    protected override void OnDisable()
    {
        CardGamelogic.FinishDealCardsEvent -= StartTutorial;
        CardGamelogic.ValidMoveEvent -= OnValidMoveInTutorial;
        CardGamelogic.DrawCardEvent -= OnValidMoveInTutorial;
        // Hides the arrow so it is not left on screen. The tutorial is also marked finished here,
        // even when it is left part way.
        if (TutorialArrows.Length > 0 && TutorialArrows[0] != null)
        {
            TutorialArrows[0].SetActive(false);
        }
        CardGamelogic.TutorialFinish = true;
        base.OnDisable();
    }

    
    void StartTutorial(CardGamelogic cgl)
    {
        // Precondition: a GameObject with exactly this name must be active when dealing finishes,
        // because GameObject.Find skips inactive objects.
        hintButton = GameObject.Find("Button: Hint");
        hintButton.SetActive(false);
        currentStep = TutorialSteps.INTRO;
        StartCoroutine(TutorialStep());
    }

    IEnumerator TutorialStep()
    {
        BlockAllFaceUpCardsOnTable(true);
        // All face-up cards are blocked before the first prompt, which appears 0.8 seconds later.
        yield return new WaitForSeconds(0.8f);

        while (currentStep < TutorialSteps.FINISHED)
        {
            if (currentStep != TutorialSteps.WAIT_FOR_STACK && currentStep != TutorialSteps.WAIT_FOR_STACK2)
            {
                UIPromptBehaviour prompt = UIPromptController.Instance.ShowPrompt(
                    "TutorialButtonPrompt",
                    tutorialStrings[(int)currentStep],
                    TutorialOKButton,
                    TutorialOKButton
                    );

                if (tutorialMaps.ContainsKey(currentStep))
                {
                    if (tutorialMaps[currentStep].type == AdvanceTutorialType.ValidMove)
                    {
                        BlockAllFaceUpCardsOnTable(false);
                        ShowTutorialCards(currentStep);
                        // Cards are unblocked first; ShowTutorialCards then blocks all but the
                        // card to move.
                        CardGamelogic.ValidMoveEvent += OnValidMoveInTutorial;
                    }
                    else if (tutorialMaps[currentStep].type == AdvanceTutorialType.TapButton)
                    {
                        ShowTutorialCards(currentStep);
                        // A TapButton step ends when the prompt's exit animation finishes, not on
                        // a move.
                        prompt.OnFinishedExitAnimationEvent += () =>
                        {
                            UnDimCards();
                            StartNextStep();};
                    }
                    else if (tutorialMaps[currentStep].type == AdvanceTutorialType.DrawCard)
                    {
                        ShowTutorialCards(currentStep);
                        BlockCardsOnDeck(false);
                        // Drawing reuses the move handler, which removes both subscriptions, so
                        // only the first draw or move advances the step.
                        CardGamelogic.DrawCardEvent += OnValidMoveInTutorial;
                    }
                }
                else
                {
                    BlockAllFaceUpCardsOnTable(true);
                    // Steps without a map entry keep the table blocked and advance when the
                    // prompt's exit animation finishes.
                    prompt.OnFinishedExitAnimationEvent += StartNextStep;
                }
                // Yields one frame at a time until a handler sets moveOn.
                while (!moveOn)
                {
                    yield return null;
                }
            }
            else
            {
                // Wait steps let the player play freely until the first foundation receives a
                // card. In WAIT_FOR_STACK, an empty column that appears first ends the wait early,
                // and only once. The next step is EMPTY_SLOT either way; if a run was completed
                // first, WAIT_FOR_STACK2 ends at once because the foundation already holds cards.
                BlockAllFaceUpCardsOnTable(false);
                while (Foundations[0].CardsOnFoundation.Count == 0)
                {
                    yield return null;
                    if (EmptySlots.Count > 0 && !sawEmptySlotTutorial)
                    {
                        sawEmptySlotTutorial = true;
                        break;
                    }
                }
            }

            moveOn = false;
            currentStep++;
            // The hint button is available only during the two wait steps.
            if (currentStep == TutorialSteps.WAIT_FOR_STACK || currentStep == TutorialSteps.WAIT_FOR_STACK2)
            {
                hintButton.SetActive(true);
            }
            else
            {
                hintButton.SetActive(false);
            }
        }
        // The static delegate is invoked only when a listener is attached.
        CardGamelogic.TutorialFinish = true;
        if (CardGamelogic.OnTutorialFinishEvent != null)
        {
            CardGamelogic.OnTutorialFinishEvent();
        }
        UIManager.Instance.ChangeState(UIState.HOME);
    }

    void TutorialOKButton()
    {
        UIPromptController.Instance.ClosePrompt();
    }

    void StartNextStep()
    {
        moveOn = true;
    }

    void OnValidMoveInTutorial(CardGamelogic cgl, CardBehaviour cb)
    {
        // Removing both handlers first stops a second event in the same step from advancing the
        // tutorial again.
        CardGamelogic.ValidMoveEvent -= OnValidMoveInTutorial;
        CardGamelogic.DrawCardEvent -= OnValidMoveInTutorial;
        
        UIPromptController.Instance.DestroyCurrentPrompt();
        // The arrow is shown only for ValidMove and DrawCard steps, so only those hide it here.
        // The map lookup needs the current step to have an entry, which holds because this handler
        // is subscribed only for mapped steps.
        if (tutorialMaps[currentStep].type == AdvanceTutorialType.ValidMove || tutorialMaps[currentStep].type == AdvanceTutorialType.DrawCard)
        {
            TutorialArrows[0].GetComponent<HintArrowBehaviour>().StopHintMotion();
            TutorialArrows[0].SetActive(false);
        }
        
        UnDimCards();
        StartNextStep();
    }

    void UnDimCards()
    {
        foreach (CardBehaviour cb in CardsOnTable)
        {
            cb.SetCardActive(false);
        }
    }

    void ShowTutorialCards(TutorialSteps step)
    {
        List<int> slots = tutorialMaps[step].slots;
        List<CardBehaviour> seq = new List<CardBehaviour>();
        foreach (CardBehaviour cb in CardsOnTable)
        {
            if (slots.Contains(cb.CardSlot))
            {
                // Cards are gathered in slot-list order, whatever order CardsOnTable gives, and
                // the Min clamp keeps Insert within range. For example, with slots {53, 44}: if
                // the slot-44 card comes first, i = 1 is clamped to 0, giving [44]; the slot-53
                // card then inserts at 0, giving [53, 44].
                int i = slots.IndexOf(cb.CardSlot);
                // Only the first listed card stays interactable, and on TapButton steps none do.
                if (i > 0 || tutorialMaps[step].type == AdvanceTutorialType.TapButton)
                {
                    cb.Interactable = false;
                }
                i = Mathf.Min(i, seq.Count);
                seq.Insert(i, cb);
            }
            else
            {
                // Cards outside the step are made non-interactable and passed to SetCardInActive.
                cb.SetCardInActive(false);
                cb.Interactable = false;
            }
        }

        if (tutorialMaps[step].type == AdvanceTutorialType.ValidMove)
        {
            HintArrowBehaviour arrow = TutorialArrows[0].GetComponent<HintArrowBehaviour>();
            // The arrow runs from the first slot's card to the second's. Both slots must therefore
            // hold cards on the table for seq to have two entries.
            arrow.Init(this, slots[0], seq[0].transform);
            TutorialArrows[0].SetActive(true);
            StartCoroutine(arrow.BeginHintMotion(slots[1], seq[1].transform, Vector3.zero));
        }
        else if (tutorialMaps[step].type == AdvanceTutorialType.DrawCard)
        {
            HintArrowBehaviour arrow = TutorialArrows[0].GetComponent<HintArrowBehaviour>();
            // For the draw step the arrow starts at deck holder 4 and is raised by 0.1 units on y.
            arrow.Init(this, -1, cardGameLayout.GetDeckHolderTransform(4));
            TutorialArrows[0].SetActive(true);
            TutorialArrows[0].transform.position += new Vector3(0f, 0.1f, 0f);
        }
    }

    void BlockAllFaceUpCardsOnTable(bool isBlock)
    {
        foreach (CardBehaviour cb in CardsOnTable)
        {
            // Cards with blocker cards on them are skipped, so only uncovered cards change.
            if (cb.numberOfBlockerCards > 0) continue;
            cb.Interactable = !isBlock;
        }
    }

    void BlockCardsOnDeck(bool isBlock)
    {
        // Only the first trigger's collider is toggled, while every trigger switches between the
        // inactive and active material. Deck cards are hidden while the deck is blocked.
        triggerDrawCardScript[0].GetComponent<Collider>().enabled = !isBlock;
        foreach (DrawCardTrigger d in triggerDrawCardScript)
        {
            d.GetComponent<Renderer>().material = isBlock ? InActiveMat : ActiveMat;
        }
        
        foreach (CardBehaviour cb in CardsOnDeck)
        {
            cb.gameObject.SetActive(!isBlock);
        }
    }
}
