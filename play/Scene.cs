/*
 * Builds the whole scene in code and wires every component's fields and button listeners. It
 * creates a camera sized to the orientation and split, a managers object, prompts, the UI manager
 * with its panels and exit buttons, the game and tutorial tables, and the settings manager. Load
 * wraps Build between BeginScene and EndScene and then runs one frame, and FinishLoading takes the
 * UI past the loading screen. The public fields keep the objects that Program and Screenshot read,
 * ActiveTable picks the table on screen, and the bonusShown flag is shared by the win-state
 * handler and the bonus trigger.
 */
using System;
using System.Collections.Generic;
using CardGameFramework;
using GoogleMobileAds.Api;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
    /// <summary>
    /// The game's scene, as the Unity scene would hold it: its objects, their components and the
    /// inspector values. Clip events are called where the clips would call them. No game rule lives here.
    /// </summary>
    public class SpiderScene
    {
        /// <summary>
        /// Build fills these fields so that Program and Screenshot can reach the objects without
        /// looking them up by name.
        /// </summary>
        public Camera Camera;
        public UIManager UI;
        public SettingUIManager Settings;
        public TutorialUIManager TutorialUI;
        public SpiderSolitaireLogic Game;
        public SpiderSolitaireLogic Tutorial;
        public UndoController Undo;
        public StatUI Stats;
        public PanelGameWinBehaviour WinPanel;
        public OutOfMovePanelBehaviour OutOfMoves;
        public AutoCompleteController AutoComplete;
        public HintArrowBehaviour HintArrow;
        public HintArrowBehaviour TutorialArrow;
        public UIPromptController Prompts;
        public AdManager Ads;
        public MainMenuXPBehaviour HomeMenu;
        public CycleThroughImage Backgrounds;
        public Animator LoadingAnimator;

        /// <summary>
        /// This is reset to false each time the UI enters GAME_WIN and set by the first bonus
        /// trigger after that. As a result AddBonusPoints runs at most once per win, however often
        /// the trigger fires.
        /// </summary>
        bool bonusShown;

        /// <summary>
        /// The prefab assets: never on screen themselves.
        /// </summary>
        Transform Prefabs;

        /// <summary>
        /// Builds and loads the scene; the first frame runs the scripts' Start. split is the app
        /// window's share of the display: of its width when the display is held sideways, else of
        /// its height.
        /// </summary>
        public static SpiderScene Load(bool landscape = false, float split = 1)
        {
            // Every object is created between BeginScene and EndScene, and only after that is a
            // frame run.
            SpiderScene scene = new SpiderScene();
            Engine.BeginScene();
            scene.Build(landscape, split);
            Engine.EndScene();
            Engine.Frame();
            return scene;
        }

        static GameObject Obj(string name, Transform parent = null, bool active = true)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                // Passing false keeps the new object's local position, rotation and scale instead
                // of its world position; objects with no parent stay scene roots.
                go.transform.SetParent(parent, false);
            }
            // The active flag is applied after parenting, so an inactive object is already in
            // place when it is switched off.
            go.SetActive(active);
            return go;
        }

        static Button Btn(string name, Transform parent, Action onClick = null)
        {
            Button button = Obj(name, parent).AddComponent<Button>();
            if (onClick != null)
            {
                // The action is wrapped in a listener. With no action, the button has no listener
                // of its own and is only found and tapped by name.
                button.onClick.AddListener(() => onClick());
            }
            return button;
        }

        static TextMeshProUGUI Label(string name, Transform parent)
        {
            return Obj(name, parent).AddComponent<TextMeshProUGUI>();
        }

        /// <summary>
        /// A panel with its animator, whose exit clip ends by handing over to the next state.
        /// </summary>
        static UIPanel Panel(string name, Transform parent)
        {
            // Panels start inactive.
            GameObject go = Obj(name, parent, false);
            UIPanel panel = go.AddComponent<UIPanel>();
            // Setting the exit trigger on this animator calls OnExitAnimationFinished on the
            // panel.
            go.AddComponent<Animator>().OnTrigger(AnimationHashID.TriggerExitAnimation, panel.OnExitAnimationFinished);
            return panel;
        }

        /// <summary>
        /// A button that plays its panel's exit and then goes to a state.
        /// </summary>
        static GameObject ExitButton(string name, UIPanel panel, UIState state, Transform parent = null)
        {
            // With parent null the button goes under the panel itself, which is how every call in
            // this file uses it.
            GameObject go = Obj(name, parent ?? panel.transform);
            OnClickTriggerExitAnimation exit = go.AddComponent<OnClickTriggerExitAnimation>();
            exit.myPanel = panel;
            exit.ChangeToState = state;
            return go;
        }

        void Build(bool landscape, float split)
        {
            // The display is 1920x1080 or 1080x1920, and split scales only the window's long side:
            // the width in landscape, the height in portrait. For example, portrait with split 0.5
            // gives a 1080x960 window, so the camera's aspect becomes 1.125.
            Screen.currentResolution = landscape ? new Resolution { width = 1920, height = 1080 } : new Resolution { width = 1080, height = 1920 };
            Screen.width = landscape ? (int)(1920 * split) : 1080;
            Screen.height = landscape ? 1080 : (int)(1920 * split);
            Camera = Obj("Main Camera").AddComponent<Camera>();
            Camera.transform.position = new Vector3(0, 0, -10);
            Camera.aspect = (float)Screen.width / Screen.height;
            Screen.orientation = landscape ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;

            GameObject managers = Obj("Game Managers");
            managers.AddComponent<PlayerStateController>();
            managers.AddComponent<OrientationController>();
            GameModeManager modes = managers.AddComponent<GameModeManager>();
            SoundController sound = managers.AddComponent<SoundController>();
            // The sound controller gets an AudioSource on the same object and two named clips.
            sound.audioSource = managers.AddComponent<AudioSource>();
            sound.undoSound = new AudioClip("Undo");
            sound.outOfMoveButtonPressSound = new AudioClip("Out Of Move Button Press");
            managers.AddComponent<ServerDataController>();
            Ads = managers.AddComponent<AdManager>();
            // AdController is handed the same AdManager whose shown list Screenshot prints.
            managers.AddComponent<AdController>().adManager = Ads;
            managers.AddComponent<TestAdHolder>();
            managers.AddComponent<Storm8CrossPromoController>();
            managers.AddComponent<TiltDeviceController>();
            DebugUIAnimation debugHome = managers.AddComponent<DebugUIAnimation>();
            // This pairs KeyCode.H with UIState.HOME; the key command can press H.
            debugHome.keyChangeUIState = KeyCode.H;
            debugHome.stateToChange = UIState.HOME;

            GameObject autoComplete = Obj("Auto Complete");
            AutoComplete = autoComplete.AddComponent<AutoCompleteController>();
            // This animator's Triggers list is what Screenshot reads to tell whether the
            // auto-complete button is shown.
            AutoComplete.animator = autoComplete.AddComponent<Animator>();
            AutoComplete.AutoCompleteButton = Btn("Button: Auto Complete", autoComplete.transform);

            Prompts = Obj("Prompts").AddComponent<UIPromptController>();
            // Prefabs is created inactive, so everything under it is inactive in the hierarchy and
            // lies outside the roots Screenshot scans for buttons.
            Prefabs = Obj("Prefabs", null, false).transform;
            GameObject promptPrefab = Obj("TutorialButtonPrompt", Prefabs);
            UIPromptBehaviour prompt = promptPrefab.AddComponent<UIPromptBehaviour>();
            prompt.text = Label("Prompt Text", promptPrefab.transform);
            prompt.okButton = Btn("Button: OK", promptPrefab.transform);
            prompt.closeButton = Btn("Button: Close Prompt", promptPrefab.transform);
            // The prompt prefab, with its text, OK and Close buttons, is the only entry in
            // promptPrefabs.
            Prompts.promptPrefabs = new[] { promptPrefab };

            UI = Obj("UIManager").AddComponent<UIManager>();
            // The UI starts in LOADING, which is the state FinishLoading checks before leaving the
            // loading screen.
            UI.startState = UIState.LOADING;
            Transform ui = UI.transform;
            Obj("DarkBackground", ui, false);
            GameObject loading = Obj("LoadingImage", ui, false);
            // LoadingAnimator is kept for FinishLoading, which hands it to GoToTutorialOnExit.
            LoadingAnimator = loading.AddComponent<Animator>();

            UIPanel home = Panel("Panel-Home Screen", ui);
            HomeMenu = home.gameObject.AddComponent<MainMenuXPBehaviour>();
            // The home panel's exit buttons lead to the draw-card options and the leaderboards;
            // the Info button further down leads to GAME_INFO.
            ExitButton("Button: Play", home, UIState.DRAW_CARD_OPTIONS);
            ExitButton("Button: Leaderboards", home, UIState.LEADERBOARD);
            // The two menu cards, whose place the cross promotion takes; Play stays on the menu.
            HomeMenu.LeftCardButton = Obj("Left Card", home.transform);
            HomeMenu.RightCardButton = Obj("Right Card", home.transform);
            // The cross-promotion menu holds the app name, image and button that Screenshot
            // reports while xpMenu is active.
            HomeMenu.xpMenu = Obj("XP Menu", home.transform);
            HomeMenu.xpAppName = Label("XP App Name", HomeMenu.xpMenu.transform);
            HomeMenu.image = Obj("XP Image", HomeMenu.xpMenu.transform).AddComponent<Image>();
            HomeMenu.xpAppButton = Btn("Button: XP App", HomeMenu.xpMenu.transform);
            ExitButton("Button: Info", home, UIState.GAME_INFO);

            GameObject backgrounds = Obj("Backgrounds", home.transform);
            Backgrounds = backgrounds.AddComponent<CycleThroughImage>();
            // The label assigned to Backgrounds.name is a Text, and Screenshot prints it as the
            // background's name.
            Backgrounds.name = Obj("Background Name", backgrounds.transform).AddComponent<Text>();
            List<Button> backgroundButtons = new List<Button>();
            foreach (string theme in new[] { "Original Theme", "Dark Theme", "Forest Theme" })
            {
                Button b = Btn("Button: Background " + theme, backgrounds.transform);
                // Each theme button gets a sprite over a 2x2 texture named after the theme. The
                // array keeps the order Original, Dark, Forest.
                b.gameObject.AddComponent<Image>().sprite = Sprite.Create(new Texture2D(2, 2) { name = theme }, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
                backgroundButtons.Add(b);
            }
            Backgrounds.backgroundImage = backgroundButtons.ToArray();

            UIPanel options = Panel("DrawCardOptions", ui);
            // The suit buttons start a game directly with 1, 2 or 4 suits, not through an exit
            // animation.
            Btn("Button: 1 Suit", options.transform, () => modes.StartNewGame(1));
            Btn("Button: 2 Suits", options.transform, () => modes.StartNewGame(2));
            Btn("Button: 4 Suits", options.transform, () => modes.StartNewGame(4));
            ExitButton("Button: Back", options, UIState.HOME);

            UIPanel game = Panel("Panel-Game Screen", ui);
            Game = BuildTable(game, typeof(SpiderSolitaireLogic), out HintArrow);
            // BuildTable added the UndoController. Here it is given the Animator that Panel
            // created on this panel.
            Undo = game.GetComponent<UndoController>();
            Undo.animation = game.GetComponent<Animator>();
            Stats = game.gameObject.AddComponent<StatUI>();
            Stats.score = Label("Score", game.transform);
            Stats.moves = Label("Moves", game.transform);
            Stats.time = Label("Time", game.transform);
            OutOfMoves = game.gameObject.AddComponent<OutOfMovePanelBehaviour>();
            // The out-of-moves notice starts hidden, with its OK button inside it, and Screenshot
            // reports it only while it is active.
            OutOfMoves.OutOfMoveUI = Obj("Out Of Moves Notice", game.transform, false);
            OutOfMoves.OkButton = Btn("Button: OK Out Of Moves", OutOfMoves.OutOfMoveUI.transform);
            ExitButton("Button: Menu", game, UIState.HOME_OVERLAY);
            GameObject background = Obj("Background", game.transform);
            // The background gets ScaleOnThin 0.8 and the top bar gets ScaleOnLandScape 1.5.
            // Screenshot prints the background's scale next to the split aspect.
            background.AddComponent<ScaleUIOnSplitChange>().ScaleOnThin = 0.8f;
            GameObject topBar = Obj("Top Bar", game.transform);
            topBar.AddComponent<ScaleUIOnOrientationChange>().ScaleOnLandScape = 1.5f;

            // These two panels are plain inactive objects, with no UIPanel and no animator.
            Obj("RewardedVideoPanel", ui, false);
            Obj("RewardedVideoNotReadyPanel", ui, false);

            UIPanel win = Panel("Panel-Game Win", ui);
            WinPanel = win.gameObject.AddComponent<PanelGameWinBehaviour>();
            WinPanel.animator = win.GetComponent<Animator>();
            WinPanel.ScoreUI = Label("Win Score", win.transform);
            WinPanel.MovesUI = Label("Win Moves", win.transform);
            WinPanel.TimerUI = Label("Win Time", win.transform);
            WinPanel.BonusFromMoveUI = Label("Bonus From Moves", win.transform);
            WinPanel.BonusFromTimeUI = Label("Bonus From Time", win.transform);
            // The bonus trigger adds points only while bonusShown is false, so a second trigger in
            // the same win does nothing.
            WinPanel.animator.OnTrigger(AnimationHashID.TriggerCalculateBonusPoint, () =>
            {
                if (!bonusShown)
                {
                    bonusShown = true;
                    WinPanel.AddBonusPoints();
                }
            });
            ExitButton("Button: Home", win, UIState.HOME);
            ExitButton("Button: New Game", win, UIState.DRAW_CARD_OPTIONS);
            // The handler is on a static event. Each change to GAME_WIN clears bonusShown and
            // calls ShowPoints, so the next bonus trigger adds its points again.
            UIManager.OnChangeUIStateEvent += state =>
            {
                if (state == UIState.GAME_WIN)
                {
                    bonusShown = false;
                    WinPanel.ShowPoints();
                }
            };

            UIPanel lose = Panel("Panel-Game Lose", ui);
            ExitButton("Button: Home", lose, UIState.HOME);
            // Each of these panels gets a single Back or Home button that exits to HOME.
            ExitButton("Button: Back", Panel("Panel-Info", ui), UIState.HOME);
            ExitButton("Button: Back", Panel("Panel-Achievements", ui), UIState.HOME);
            ExitButton("Button: Back", Panel("Panel-LeaderBoards", ui), UIState.HOME);
            ExitButton("Button: Back", Panel("AppRatingPanel", ui), UIState.HOME);
            ExitButton("Button: Back", Panel("DrawCardOptionsLeaderBoard", ui), UIState.HOME);
            ExitButton("Button: Home", Panel("Panel-Game Win Tutorial", ui), UIState.HOME);

            UIPanel overlay = Panel("Panel-Home Menu Overlay", ui);
            ExitButton("Button: Resume", overlay, UIState.GAME);
            // Restart carries both the exit to GAME and a Button whose listener calls RestartGame
            // on the game table.
            ExitButton("Button: Restart", overlay, UIState.GAME).AddComponent<Button>().onClick.AddListener(Game.RestartGame);
            ExitButton("Button: Home", overlay, UIState.HOME);

            UIPanel tutorialPrompt = Panel("Panel-Home Screen Tutorial", ui);
            // The Tutorial button calls StartTutorial directly, while Skip exits to HOME.
            Btn("Button: Tutorial", tutorialPrompt.transform, modes.StartTutorial);
            ExitButton("Button: Skip Tutorial", tutorialPrompt, UIState.HOME);

            UIPanel tutorial = Panel("Panel-Game Screen Tutorial", ui);
            Tutorial = BuildTable(tutorial, typeof(SpiderTutorialLogic), out TutorialArrow);
            // The cast holds because BuildTable added a component of type SpiderTutorialLogic.
            SpiderTutorialLogic tutorialLogic = (SpiderTutorialLogic)Tutorial;
            tutorialLogic.TutorialArrows = new[] { TutorialArrow.gameObject };
            // Passing true includes inactive children, so the stock's DrawCardTrigger is found
            // even though this panel is still inactive.
            tutorialLogic.triggerDrawCardScript = tutorial.GetComponentsInChildren<DrawCardTrigger>(true);
            tutorialLogic.InActiveMat = new Material("Inactive");
            tutorialLogic.ActiveMat = new Material("Active");
            tutorial.GetComponent<UndoController>().animation = tutorial.GetComponent<Animator>();
            GameObject tutorialScreens = Obj("Tutorial Screens", tutorial.transform);
            TutorialUI = tutorialScreens.AddComponent<TutorialUIManager>();
            // The tutorial screens' manager starts in NONE, so Screenshot reports no tutorial
            // screen until that state changes.
            TutorialUI.startState = UIState.NONE;
            // One inactive panel is made for each name in each list of
            // PyramidTutorialUIPrefabs.m_uiPrefabs, and null lists count as empty. Each panel's
            // Next button sets the tutorial state to TUTORIAL_IDLE.
            foreach (List<string> names in PyramidTutorialUIPrefabs.m_uiPrefabs.Values)
            {
                foreach (string name in names ?? new List<string>())
                {
                    UIPanel screen = Panel(name, tutorialScreens.transform);
                    Obj("Button: Next", screen.transform).AddComponent<OnClickChangeTutorialState>().newState = UIState.TUTORIAL_IDLE;
                }
            }

            Settings = Obj("SettingUIManager").AddComponent<SettingUIManager>();
            Settings.startState = UIState.NONE;
            UIPanel settingsPanel = Panel("Panel-Settings", Settings.transform);
            // GameSettings sits on the managers object, while its right-hand toggle goes inside
            // the settings panel.
            GameSettings gameSettings = managers.AddComponent<GameSettings>();
            gameSettings.RightHandToggle = Btn("Button: Right Hand", settingsPanel.transform);
            // The close button carries two exits: the settings panel exits to NONE, and the game
            // panel exits to GAME.
            GameObject close = ExitButton("Button: Close Settings", settingsPanel, UIState.NONE);
            OnClickTriggerExitAnimation backToGame = close.AddComponent<OnClickTriggerExitAnimation>();
            backToGame.myPanel = game;
            backToGame.ChangeToState = UIState.GAME;
            Panel("RestorePurchaseConfirmationUI", Settings.transform);
            // Opening settings combines the game panel's exit to GAME_SETTINGS with a listener
            // that puts the settings manager in SETTINGS.
            GameObject openSettings = ExitButton("Button: Settings", game, UIState.GAME_SETTINGS);
            openSettings.AddComponent<Button>().onClick.AddListener(() => Settings.ChangeState(UIState.SETTINGS));
        }

        /// <summary>
        /// A table screen: layout before logic (the layout's OnEnable deals), its holders and
        /// piles, the stock's collider, the card prefab, and the buttons of the game screen.
        /// </summary>
        SpiderSolitaireLogic BuildTable(UIPanel panel, Type logicType, out HintArrowBehaviour arrow)
        {
            GameObject go = panel.gameObject;
            Transform t = go.transform;
            SpiderSolitaireLayout layout = go.AddComponent<SpiderSolitaireLayout>();
            // The component is added by the given type and cast to the base logic class. logicType
            // must derive from SpiderSolitaireLogic, or the cast throws.
            SpiderSolitaireLogic logic = (SpiderSolitaireLogic)go.AddComponent(logicType);
            go.AddComponent<StatTrackingManager>();
            go.AddComponent<UndoController>();

            // Layout and logic hold references to each other, so either one can reach the other.
            layout.cardGameLogic = logic;
            logic.cardGameLayout = layout;
            layout.CardHolder = Obj("CardHolder", t).transform;
            layout.DeckHolder = Obj("DeckHolder", t).transform;
            // The portrait and landscape anchors are world positions. The tablet left-hand ones
            // are Vector2 values between 0 and 1.
            layout.Portrait_DeckHolder_Pos = new Vector3(1.2f, 4.2f, 0);
            layout.Portrait_TopPile_Pos = new Vector3(-2.4f, 4.2f, 0);
            layout.Portrait_Start_Pos = new Vector3(0.25f, 3.3f, 0);
            layout.Landscape_DeckHolder_Pos = new Vector3(5.2f, -3.5f, 0);
            layout.Landscape_TopPile_Pos = new Vector3(5.2f, 4.2f, 0);
            layout.Landscape_Start_Pos = new Vector3(-1.5f, 4.2f, 0);
            layout.adjustForLeftHandLayout = 1.2f;
            layout.Tablet_LandScape_LeftHand_DeckHolder_Pos = new Vector2(0.05f, 0.1f);
            layout.Tablet_LandScape_LeftHand_TopPile_Pos = new Vector2(0.05f, 0.9f);
            layout.Tablet_LandScape_LeftHand_Start_Pos = new Vector2(0.55f, 0.9f);
            // There is one top pile per foundation and one empty-slot marker per column, each
            // named by its index.
            layout.TopPile = new Transform[Constants.NUM_FOUNDATIONS];
            for (int i = 0; i < layout.TopPile.Length; i++)
            {
                layout.TopPile[i] = Obj("TopPile " + i, t).transform;
            }
            layout.EmptySlotsUI = new Transform[Constants.NUM_CARD_COLUMNS];
            for (int i = 0; i < layout.EmptySlotsUI.Length; i++)
            {
                layout.EmptySlotsUI[i] = Obj("EmptySlot " + i, t).transform;
            }
            // There are five deck holders, and Screenshot prints the first one's position as the
            // stock's place.
            layout.DeckHolders = new Transform[5];
            for (int i = 0; i < layout.DeckHolders.Length; i++)
            {
                layout.DeckHolders[i] = Obj("DeckHolder " + i, t).transform;
            }

            // The stock gets a collider, the Active material and a DrawCardTrigger tied to this
            // table's logic. Screenshot lists it with the buttons and marks it blocked when its
            // collider is disabled.
            GameObject stock = Obj("Stock", layout.DeckHolder);
            stock.AddComponent<Collider>();
            stock.AddComponent<Renderer>().material = new Material("Active");
            stock.AddComponent<DrawCardTrigger>().gameLogic = logic;

            // Each table adds its own Card prefab under Prefabs, so the two tables don't share
            // one.
            GameObject card = Obj("Card", Prefabs);
            card.AddComponent<Collider>();
            card.AddComponent<CardBehaviour>();
            // The next-card point sits -Portrait_VerticalSpace on y and -offsetOnZ on z. Both
            // values are read as they stand when the table is built.
            Obj("Next Card Point", card.transform).transform.localPosition = new Vector3(0, -layout.Portrait_VerticalSpace, -layout.offsetOnZ);
            logic.CardPrefab = card;

            // The hint arrow starts inactive, and Screenshot prints it only while it is active.
            arrow = Obj("Hint Arrow", t, false).AddComponent<HintArrowBehaviour>();
            HintController hint = go.AddComponent<HintController>();
            hint.gameLogic = logic;
            hint.hintArrow = arrow;
            hint.HintButton = Btn("Button: Hint", t);

            UndoController undo = go.GetComponent<UndoController>();
            // There is a single undo button, with its count label inside an "Undo Counter" child.
            // Screenshot reads that child's active flag to print either the count or "unlimited".
            undo.UndoButtons = new[] { Btn("Button: Undo", t) };
            undo.UndoCountText = new[] { Label("Undo Count", Obj("Undo Counter", undo.UndoButtons[0].transform).transform) };
            return logic;
        }

        /// <summary>
        /// The loading screen's clip: it ends once what the app asked the network for has come
        /// (or failed), and its state's exit behaviour (GoToTutorialOnExit) picks the next screen.
        /// </summary>
        public void FinishLoading()
        {
            Engine.RunUntilStill();
            // If the frames above already moved the UI out of LOADING, the exit behaviour is not
            // called.
            if (UI.currentState == UIState.LOADING)
            {
                // The exit behaviour is called directly with an empty state info and layer 0. The
                // second run lets the screen it chose settle.
                new GoToTutorialOnExit().OnStateExit(LoadingAnimator, new AnimatorStateInfo(), 0);
            }
            Engine.RunUntilStill();
        }

        /// <summary>
        /// The table that is on screen: the game's or the tutorial's.
        /// </summary>
        public SpiderSolitaireLogic ActiveTable
        {
            // Only the tutorial panel's state decides which table is returned. If the tutorial
            // panel is inactive, the game table is returned even when its own panel is hidden,
            // which is why Screenshot checks again.
            get { return Tutorial.gameObject.activeInHierarchy ? Tutorial : Game; }
        }
    }
}
