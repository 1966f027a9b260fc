using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using CardGameFramework;
using Play;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A new device for each test: an empty data folder, no statics left from another test, and the
/// scene loaded as play/ loads it.
/// </summary>
public static class Fresh
{
    static readonly Assembly[] Game = { typeof(SpiderSolitaireLogic).Assembly, typeof(Engine).Assembly, typeof(SpiderScene).Assembly };

    public static void Device(bool tutorialDone = true)
    {
        Engine.Reset();
        foreach (FieldInfo f in Game.SelectMany(a => a.GetTypes()).SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
        {
            if (typeof(Delegate).IsAssignableFrom(f.FieldType) && f.DeclaringType != typeof(IAPController) && !f.IsInitOnly && !f.FieldType.IsGenericTypeDefinition && !f.DeclaringType.ContainsGenericParameters)
            {
                f.SetValue(null, null);
            }
        }
        Set(typeof(PlayerStateController), "m_writePath", null);
        Set(typeof(PlayerStateController), "checkSaveData", -1);
        Set(typeof(AdController), "adsRemoved", false);
        AdController.hasInternet = false;
        SpiderSolitaireLogic.savedData = null;
        GameModeManager.currentGameMode = GameModeManager.GameMode.Classic;
        CardGamelogic.UnLimitUndo = false;
        StatTrackingManager.PlayerScore = 0;
        StatTrackingManager.PlayerMoves = 0;
        StatTrackingManager.GameTimer = 0;
        StatTrackingManager.NumberOfCombo = 0;
        StatTrackingManager.numberOfDrawCard = 0;
        StatTrackingManager.PreviousMovePoints = new List<int>();
        GameServicesManager.ReportedValues.Clear();
        AndroidRotationLockUtil.RotationAllowed = true;
        Input.gyro.rotationRateUnbiased = Vector3.zero;
        Application.OpenedURLs.Clear();
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:9");
        UnityEngine.Random.InitState(7);
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "spider-tests", Guid.NewGuid().ToString());
        CardGamelogic.TutorialFinish = tutorialDone;
    }

    static void Set(Type type, string field, object value)
    {
        type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
    }

    /// <summary>
    /// A started app, past its loading screen.
    /// </summary>
    public static SpiderScene Scene(bool tutorialDone = true, bool landscape = false)
    {
        Device(tutorialDone);
        return Start(landscape);
    }

    /// <summary>
    /// Starts the app on the device as it is (its save and PlayerPrefs stay).
    /// </summary>
    public static SpiderScene Start(bool landscape = false, float split = 1)
    {
        Engine.Reset();
        Set(typeof(PlayerStateController), "checkSaveData", -1);
        SpiderScene scene = SpiderScene.Load(landscape, split);
        scene.FinishLoading();
        return scene;
    }

    /// <summary>
    /// A started game whose table was saved as written: columns split by '|', cards like "5S",
    /// "10H", "KD"; a leading '#' means face down. The stock holds the stock's cards (the first
    /// goes to column 0), else stockRows rows of 2 of hearts.
    /// </summary>
    public static SpiderScene Table(string columns, int stockRows = 0, int fullFoundations = 0, int suits = 1, string stock = null)
    {
        Device();
        Save(columns, stockRows, fullFoundations, suits, stock);
        return Start();
    }

    /// <summary>
    /// Saves that table on this device; the next game screen resumes it, as after a start.
    /// </summary>
    public static void Save(string columns, int stockRows = 0, int fullFoundations = 0, int suits = 1, string stock = null)
    {
        ClassicSolitaireGameData data = new ClassicSolitaireGameData();
        data.cardGameData = new CardGameData { NumberOfSuits = suits, UndoCount = CardGamelogic.UNDO_COUNT, PreviousMovePoints = new List<int>() };
        string[] cols = columns.Split('|');
        for (int col = 0; col < cols.Length; col++)
        {
            string[] cards = cols[col].Split(' ', StringSplitOptions.RemoveEmptyEntries);
            for (int row = 0; row < cards.Length; row++)
            {
                data.cardsOnTable.Add(new CardData(Parse(cards[row].TrimStart('#')), row * 10 + col, cards[row].StartsWith("#") ? 1 : 0));
            }
        }
        foreach (Card card in stock != null ? stock.Split(' ').Select(Parse) : Enumerable.Repeat(new Card(CardType.Heart, 2), stockRows * 10))
        {
            data.cardsOnDeck.Add(new CardData(card, -1));
        }
        for (int f = 0; f < 8; f++)
        {
            data.foundations.Add(f < fullFoundations ? Enumerable.Range(1, 13).Select(v => new CardData(new Card(CardType.Club, v), -1)).ToList() : new List<CardData>());
        }
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "Spider_Solitaire_Data.json"), Newtonsoft.Json.JsonConvert.SerializeObject(data));
        Set(typeof(PlayerStateController), "checkSaveData", -1);
    }

    public static Card Parse(string text)
    {
        string rank = text.Substring(0, text.Length - 1);
        int value = rank == "A" ? 1 : rank == "J" ? 11 : rank == "Q" ? 12 : rank == "K" ? 13 : int.Parse(rank);
        CardType suit = new[] { CardType.Spades, CardType.Heart, CardType.Diamond, CardType.Club }.First(s => s.ToString()[0] == text[text.Length - 1]);
        return new Card(suit, value);
    }

    public static void Do(this SpiderScene scene, params string[] commands)
    {
        foreach (string command in commands)
        {
            Assert.True(Program.Run(scene, command) == null, command + " failed on\n" + Screenshot.Print(scene));
        }
    }

    /// <summary>
    /// The cards of a column, top first, as "5S" or "#5S" when face down.
    /// </summary>
    public static string Column(this SpiderSolitaireLogic table, int col)
    {
        return string.Join(" ", table.CardsOnTable.Where(c => c.CardSlot % 10 == col).OrderBy(c => c.CardSlot)
            .Select(c => (c.numberOfBlockerCards > 0 ? "#" : "") + c.GetCard()));
    }

    public static CardBehaviour At(this SpiderSolitaireLogic table, int slot)
    {
        return table.CardsOnTable.Find(c => c.CardSlot == slot);
    }
}
