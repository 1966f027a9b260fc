using CardGameFramework;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Because our game doesn't have the scoring in original Card game (Freecell, Spider Solitaire) - so after playing, the card might be not shuffled well.
/// We hope this scoring logics would help player to make the right decision.
/// 
/// We use combo system in this case.
/// 
/// Number of combo will increase when player:
/// add a card to Foundation.
/// move a suitable card top of a suitable card (same color, and the upper card is one point lower than the lower one - eg: moving 3 spade upon 4 heart).
/// 
/// 
/// Number of combo will reset to 0 when:
/// player press an Invalid move (moving wrong card, moving invalid cards, or trying to move a card to foundation when the previous card has not added to foundation yet).
/// Since we allow player to have unlimited draw card, we can easily check if they are putting some kind of loop in the game
/// </summary>
public class StatTrackingManager : MonoBehaviour
{
    private const int BonusForCombo = 5;
    private const int PointForEachMove = 10;

    public const int BonusFromTimer = 300;
    public const int BonusFromMoves = 100; 

    private const int PenaltyFromUsingUndoOrHint = 1;

    static float gameTimer;

    static int playerScore;

    static int playerMoves;

    int initSize;

    bool trackTime = false;

    public static StatTrackingManager Instance;

    public static Action<int> OnScoresChanged;
    public static Action<int> OnMovesChanged;
    public static Action<float> OnGameTimerChanged;

    public static float GameTimer
    {
        get
        {
            return gameTimer;
        }
        set
        {
            gameTimer = value;

            if (OnGameTimerChanged != null)
            {
                OnGameTimerChanged(gameTimer);
            }
        }
    }

    public static int PlayerScore
    {
        get
        {
            return playerScore;
        }
        set
        {
            playerScore = value < 0 ? 0 : value;

            if (OnScoresChanged != null)
            {
                OnScoresChanged(playerScore);
            }
        }
    }

    public static int PlayerMoves
    {
        get
        {
            return playerMoves;
        }
        set
        {
            playerMoves = value;

            if (OnMovesChanged != null)
            {
                OnMovesChanged(playerMoves);
            }
        }
    }

    void Awake()
    {
        Instance = this;
        // Kept while the game screen is hidden: GAME_WIN and HOME hide it before they are announced.
        UIManager.OnChangeUIStateEvent += UIManager_OnChangeUIStateEvent;
    }


    void OnEnable()
    {
        CardGamelogic.ValidMoveEvent += AddPlayerMove;
        CardGamelogic.DrawCardEvent += AddPlayerMove;
        CardGamelogic.RestartGameEvent += RestartStats;
        CardGamelogic.FinishDealCardsEvent += StartTimer;

        CardGamelogic.CardMovedToPileEvent += AddScore;
        CardGamelogic.InValidMoveEvent += ResetCombo;
        CardGamelogic.DrawCardEvent += CheckCombo;


        HintController.OnHintButtonPress += HandleHintEvent;
        UndoController.OnPressUndoEvent += HandleUndoEvent;

        CardGamelogic.ValidMoveEvent += AddScoreForSolitaire;

    }

    public static int NumberOfCombo = 0;
    public static int numberOfDrawCard = 0;
    public static List<int> PreviousMovePoints = new List<int>();

    void CheckCombo(CardGamelogic obj, CardBehaviour cb)
    {
        Utilities.DebugLog("handle draw card event");

        // Because we allow player can draw unlimited cards, we need to have something to declare if they put some kind of loop in the game
        // One way to check that is when player draw 2 cards repeatly - which can't be possible.
        numberOfDrawCard++;  

        // so if the player draw 1 more cards, we reset the serial number of cards draw, and also reset the combo factor.
        if(numberOfDrawCard == 2) 
        {
            numberOfDrawCard = 0;
            NumberOfCombo = 0;
        }
    }

    void ResetCombo(CardGamelogic obj)
    {
        NumberOfCombo = 0;
    }

    void AddScore(CardGamelogic obj)
    {
        CalculateScore();
        NumberOfCombo++;

        numberOfDrawCard = 0;
    }
    
    // For Spider Solitaire, the real winning combo is when player can add a full stack of cards (same color, and upper card is one point lower than the lower one) on to a foundation.
    // So we need to increase combo when they are moving top the move top the free slot and draw the next stack.
    void AddScoreForSolitaire(CardGamelogic c, CardBehaviour cb)
    {
        if(cb == null || c == null)
        {
            return;
        }

        if (cb.BlockedCards != null && cb.BlockedCards.Count > 0)
        {
            AddScore(null);

        }
    }
    void UIManager_OnChangeUIStateEvent(UIState newState)
    {
        if (UIManager.Instance.currentState == UIState.HOME)
        {
            GameTimer = 0;
            PlayerScore = 0;
            PlayerMoves = 0;
        }
        else if (UIManager.Instance.currentState == UIState.GAME_WIN 
            || UIManager.Instance.currentState == UIState.GAME_LOSE)
        {
            trackTime = false;
            StopCoroutine("StartTimerCoroutine");
            if (UIManager.Instance.currentState == UIState.GAME_WIN)
            {
                SavePlayerStats();
            }
        } 
        
  
    }

    void OnDisable()
    {
        CardGamelogic.ValidMoveEvent -= AddPlayerMove;
        CardGamelogic.DrawCardEvent -= AddPlayerMove;
        CardGamelogic.RestartGameEvent -= RestartStats;
        CardGamelogic.FinishDealCardsEvent -= StartTimer;

        CardGamelogic.CardMovedToPileEvent -= AddScore;
        CardGamelogic.InValidMoveEvent -= ResetCombo;
        CardGamelogic.DrawCardEvent -= CheckCombo;

        HintController.OnHintButtonPress -= HandleHintEvent;
        UndoController.OnPressUndoEvent -= HandleUndoEvent;

        CardGamelogic.ValidMoveEvent -= AddScoreForSolitaire;
    }

    void OnDestroy()
    {
        UIManager.OnChangeUIStateEvent -= UIManager_OnChangeUIStateEvent;
    }

    void StartTimer(CardGamelogic obj)
    {
        if (PlayerStateController.HasSavedData)
        {
            PlayerScore = PlayerStateController.m_CardGameData.ScoreCount;
            PlayerMoves = PlayerStateController.m_CardGameData.MovesCount;
            GameTimer = PlayerStateController.m_CardGameData.GameTimer;

            NumberOfCombo = PlayerStateController.m_CardGameData.NumberOfCombo;
            numberOfDrawCard = PlayerStateController.m_CardGameData.NumberOfDrawCard;
            PreviousMovePoints = PlayerStateController.m_CardGameData.PreviousMovePoints;
        }

        StopCoroutine("StartTimerCoroutine");
        StartCoroutine("StartTimerCoroutine");
    }

    void RestartStats(CardGamelogic obj)
    {
        ResetStats();
    }

    void HandleHintEvent()
    {
        Utilities.DebugLog("Handle Hint Event");
        PlayerScore -= PenaltyFromUsingUndoOrHint;
        NumberOfCombo = 0;
        AddPlayerMove(null, null);
    }

    void HandleUndoEvent(CardMove undoMove)
    {
        Utilities.DebugLog("Handle Undo Event");
        NumberOfCombo = 0;
        AddPlayerMove(null, null);
        PlayerScore -= PenaltyFromUsingUndoOrHint;

        if (undoMove is ValidPyramidCardMove || undoMove is ValidSpiderSolitaireCardMove)
        {
            RemoveScore();
        }
        else if (undoMove is SpiderCardToFoundationMove)
        {
            for(int i = 0; i <13; i++)
            {
                RemoveScore();
            }
        }

    }

    public IEnumerator StartTimerCoroutine()
    {
        trackTime = true;

        while (trackTime)
        {
            yield return new WaitForSeconds(1f);
            if (!trackTime)
            {
                break;
            }

            GameTimer += 1;
        }
    }

    public void CalculateScore()
    {
        if(PreviousMovePoints == null)
        {
            PreviousMovePoints = new List<int>();
        }

        int point = PointForEachMove + NumberOfCombo * BonusForCombo;
        PreviousMovePoints.Add(point);
        PlayerScore += point;
        
    }

    public void RemoveScore()
    {
        if(PreviousMovePoints == null || PreviousMovePoints.Count == 0)
        {
            Utilities.DebugLog("No points been added");
            return;
        }

        int point = PreviousMovePoints[PreviousMovePoints.Count - 1];
        PreviousMovePoints.RemoveAt(PreviousMovePoints.Count - 1);
        PlayerScore -= point;
    }

    public void AddPlayerMove(CardGamelogic cgl, CardBehaviour cb= null)
    {
        PlayerMoves++;
    }

    public void ResetStats()
    {
        trackTime = false;
        PlayerMoves = 0;
        PlayerScore = 0;
        GameTimer = 0;
        NumberOfCombo = 0;
        numberOfDrawCard = 0;
        PreviousMovePoints = new List<int>();
    }

    public static void SavePlayerStats()
    {
        // don't save score for Tutorial
        if(GameModeManager.currentGameMode == GameModeManager.GameMode.Tutorial)
        {
            return;
        }

        int totalScore = PlayerScore + GetBonusFromTimer() + GetBonusFromMoves();

        int mode = GameModeManager.currentGameMode == GameModeManager.GameMode.Classic ? 1 : 2;

        int gameType = SpiderSolitaireLogic.NumberOfSuitsSelected;

        SetLeaderBoard(mode, gameType, totalScore, PlayerMoves, (int)GameTimer);
    }

    public static int GetBonusFromMoves()
    {
        return Mathf.Max(BonusFromMoves - PlayerMoves, 0);
    }

    public static int GetBonusFromTimer()
    {
        return Mathf.Max(BonusFromTimer - (int)GameTimer, 0);
    }

    /// <summary>
    /// mode 1: classic
    /// mode 2: tri-peaks
    /// </summary>
    static void SetLeaderBoard(int mode = 1, int subMode = 1, int score = 0, int moves = 0, int timer = 0)
    {

        // we use this because the leaderboard in IOS can't break down this into 2 digit decimal place - so we times time bonus to 1000.
        int timerParameter = 1;

#if UNITY_IOS
        timerParameter = 1000;
#endif
        
        GameServicesManager.SetLeaderBoardValue(GameServicesManager.HIGHEST_SCORE_BOARD(mode, subMode), score);
        GameServicesManager.SetLeaderBoardValue(GameServicesManager.LOWEST_MOVE_BOARD(mode, subMode), moves);
        GameServicesManager.SetLeaderBoardValue(GameServicesManager.SHORTEST_TIME_BOARD(mode, subMode), timer * timerParameter);
    }
}
