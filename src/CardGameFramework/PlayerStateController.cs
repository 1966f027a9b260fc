/*
 * Persists an unfinished Spider game as JSON in the app's persistent data folder and restores it
 * at most once. When the app is paused in a game-related UI state, the scene's game logic is
 * converted to JSON and written to one fixed file. The first read of HasSavedData loads that file
 * into SpiderSolitaireLogic.savedData and m_CardGameData, deletes it, and caches the answer. UI
 * state changes clear that cached answer and delete the file once a game ends or the player goes
 * home. GetSaveGameMode reads m_CardGameData, so it needs a HasSavedData read that returned true
 * first.
 */
using UnityEngine;
using System.IO;

namespace CardGameFramework
{
    public class PlayerStateController : MonoBehaviour
{
    private static string m_writePath;
    public static CardGameData m_CardGameData;

    /// <summary>
    /// Tri-state cache: -1 means the file has not been checked yet, 0 means no save, and 1 means a
    /// save was loaded.
    /// </summary>
    private static int checkSaveData = -1;

    static string SavedDataFileName
    {
        get { return Constants.saveFileName; }
    }

    public static string writePath {
        get {
            // The path is built on first use and reused afterwards.
            if (string.IsNullOrEmpty(m_writePath)) {
                m_writePath = Path.Combine(Application.persistentDataPath, SavedDataFileName);
            }
            return m_writePath;
        }
    }

    public static bool HasSavedData {
        get {
            // Only the first read touches the disk. Once the cache holds 0 or 1, later reads just
            // compare it, even though the file itself was deleted during that first check.
            if (checkSaveData == -1) {
                checkSaveData = CheckSaveData() ? 1 : 0;
                return checkSaveData == 1;
            }
            else {
                return checkSaveData == 1;
            }
        }
    }

    private void Awake()
    {
        UIManager.OnChangeUIStateEvent += UIManager_OnChangeUIStateEvent;
    }

    private void OnDisable()
    {
        UIManager.OnChangeUIStateEvent -= UIManager_OnChangeUIStateEvent;

    }

    void UIManager_OnChangeUIStateEvent(UIState newState)
    {
        // LOADING is ignored completely, so passing through a loading screen neither clears the
        // cache nor deletes the file.
        if (newState == UIState.LOADING) {
            return;
        }

        if (newState != UIState.GAME) {
            // After any state other than GAME, HasSavedData reports false without checking the
            // disk again.
            checkSaveData = 0;
        }

        if (newState == UIState.GAME_WIN || newState == UIState.GAME_LOSE || newState == UIState.HOME) {
            // A finished or abandoned game must not be offered for resume, so its file is removed.
            if (File.Exists(writePath)) {
                File.Delete(writePath);
            }
        }
       
    }

    /// <summary>
    /// The save is used up: it is read, deserialized and then deleted, so a second launch will not
    /// find it.
    /// </summary>
    static bool CheckSaveData() {
        if (File.Exists(writePath)) {
            string json = File.ReadAllText(writePath);

            DeserializeJsonData(json);

            Utilities.DebugLog("delete file: " + writePath);
            File.Delete(writePath);

            return true;
        }

        return false;
    }

    public static GameModeManager.GameMode GetSaveGameMode() {
        // A stored GameMode of 0 maps to Classic and any other value maps to Strategy.
        if (m_CardGameData.GameMode == 0) {
            return GameModeManager.GameMode.Classic;
        }
        return GameModeManager.GameMode.Strategy;
    }


    void OnApplicationPause(bool isPaused)
    {
        if (isPaused) {

            // Saving happens only on pause, and only in these three states. Resuming (isPaused
            // false) does nothing.
            if (UIManager.Instance.currentState == UIState.GAME || UIManager.Instance.currentState == UIState.GAME_SETTINGS || UIManager.Instance.currentState == UIState.HOME_OVERLAY) {
                SaveCards();
            }


        }
    }

    void SaveCards() {
        Utilities.DebugLog("Save card");
        
        CardGamelogic gameController = FindObjectOfType<CardGamelogic>();
        if(gameController == null)
        {
            Utilities.DebugLogError("no card controller");
            return;
        }

        string json = GetCardJson(gameController);
        Utilities.DebugLog("Json: " + json);

        // WriteAllText replaces any earlier save, so only the latest pause is kept.
        File.WriteAllText(writePath, json);
    }

    string GetCardJson(CardGamelogic gameLogic) {
        // The cast needs the scene's logic to be a SpiderSolitaireLogic. Any other type throws
        // InvalidCastException.
        SpiderSolitaireLogic logic = (SpiderSolitaireLogic)gameLogic;
        return CardJson.ConvertClassicDataToJSON(logic);
    }


    static void DeserializeJsonData(string json) {
        Utilities.DebugLog("Get json data for Classic Solitaire");

        SpiderSolitaireLogic.savedData = Newtonsoft.Json.JsonConvert.DeserializeObject<ClassicSolitaireGameData>(json);


        m_CardGameData = SpiderSolitaireLogic.savedData.cardGameData;
        // The suit count is copied into the logic's static setting so the restored game deals with
        // the same number of suits.
        SpiderSolitaireLogic.NumberOfSuitsSelected = m_CardGameData.NumberOfSuits;

    }

}
}
