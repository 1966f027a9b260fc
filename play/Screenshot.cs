/*
 * Turns the scene into a text screen. A header gives the UI state, the orientation and the hand,
 * followed by one section for each visible part: home menu, table, win panel, ads shown, prompt,
 * tutorial state and settings state. A final line lists the tappable names. Each section is
 * printed only while its object is active or its state is not NONE. PrintTable draws the table
 * screen's stats, stock, foundations, card grid, hint arrow and notices.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CardGameFramework;
using UnityEngine;

namespace Play
{
    /// <summary>
    /// What the screen shows, as text.
    /// </summary>
    public static class Screenshot
    {
        public static string Print(SpiderScene scene)
        {
            StringBuilder s = new StringBuilder();
            s.AppendFormat("== {0} == {1}, {2} hand\n", scene.UI.currentState, OrientationController.CurrentScreenOrientation, GameSettings.RightHandLayout ? "right" : "left");

            if (scene.HomeMenu.gameObject.activeInHierarchy)
            {
                // An active xpMenu is printed as the promo panel, with "loading" when no sprite
                // has been set yet and the texture size once one has.
                if (scene.HomeMenu.xpMenu.activeSelf)
                {
                    Sprite sprite = scene.HomeMenu.image.sprite;
                    s.AppendFormat("Home menu: promo panel '{0}', image {1}, store link {2}\n", scene.HomeMenu.xpAppName.text,
                        sprite == null ? "loading" : sprite.texture.width + "x" + sprite.texture.height, ServerDataController.Instance.xpStoreURL);
                }
                else
                {
                    s.Append("Home menu: card buttons\n");
                }
                s.AppendFormat("Background: {0}\n", scene.Backgrounds.name.text);
                // Only the most recently opened URL is shown.
                if (Application.OpenedURLs.Count > 0)
                {
                    s.AppendFormat("Opened: {0}\n", Application.OpenedURLs.Last());
                }
            }

            SpiderSolitaireLogic table = scene.ActiveTable;
            // ActiveTable can return the game table while its panel is hidden, so the table is
            // printed only when it is active.
            if (table.gameObject.activeInHierarchy)
            {
                PrintTable(s, scene, table);
            }
            if (scene.WinPanel.gameObject.activeInHierarchy)
            {
                s.AppendFormat("Win: score {0}, moves {1}, time {2}, bonus from moves {3}, bonus from time {4}\n", scene.WinPanel.ScoreUI.text, scene.WinPanel.MovesUI.text,
                    scene.WinPanel.TimerUI.text, scene.WinPanel.BonusFromMoveUI.text, scene.WinPanel.BonusFromTimeUI.text);
                // Every key and value recorded by GameServicesManager is printed on one line.
                s.Append("Leaderboards: " + string.Join(", ", GameServicesManager.ReportedValues.Select(p => p.Key + " = " + p.Value)) + "\n");
            }

            if (scene.Ads.Shown.Count > 0)
            {
                s.AppendFormat("Ads shown: {0}\n", string.Join(", ", scene.Ads.Shown));
            }

            // GetComponentsInChildren skips inactive objects by default, so only an active prompt
            // is found, and only the first one is printed.
            UIPromptBehaviour prompt = scene.Prompts.GetComponentsInChildren<UIPromptBehaviour>().FirstOrDefault();
            if (prompt != null)
            {
                s.AppendFormat("Prompt: {0}\n", prompt.text.text);
            }
            if (scene.TutorialUI.gameObject.activeInHierarchy && scene.TutorialUI.currentState != UIState.NONE)
            {
                s.AppendFormat("Tutorial screen: {0}\n", scene.TutorialUI.currentState);
            }
            if (scene.Settings.currentState != UIState.NONE)
            {
                s.AppendFormat("Settings: {0}\n", scene.Settings.currentState);
            }

            // Names are gathered from the active objects under the UI, settings and prompt roots.
            // Any object named "Button: ..." or "Stock" counts.
            IEnumerable<GameObject> onScreen = new Component[] { scene.UI, scene.Settings, scene.Prompts }
                .SelectMany(root => root.GetComponentsInChildren<Transform>()).Select(t => t.gameObject);
            s.Append("Buttons: " + string.Join(", ", onScreen.Where(go => go.name.StartsWith("Button: ") || go.name == "Stock")
                .Select(go => go.GetComponent<Collider>() is Collider c && !c.enabled ? go.name + " (blocked)" : go.name).Distinct()));
            return s.ToString();
        }

        static void PrintTable(StringBuilder s, SpiderScene scene, SpiderSolitaireLogic table)
        {
            if (table == scene.Game)
            {
                // Stats and the undo count are printed only for the game table. When the Undo
                // Counter object is inactive, the count reads "unlimited".
                s.AppendFormat("Score {0}  Moves {1}  Time {2}  Undo {3}\n", scene.Stats.score.text, scene.Stats.moves.text, scene.Stats.time.text,
                    scene.Undo.UndoCountText[0].transform.parent.gameObject.activeSelf ? scene.Undo.UndoCountText[0].text : "unlimited");
            }
            SpiderSolitaireLayout layout = (SpiderSolitaireLayout)table.cardGameLayout;
            // Stock rows use integer division: if NUM_CARD_COLUMNS is 10, 50 cards on the deck
            // print as 5 and 45 print as 4. A foundation counts as filled when it holds at least
            // one card.
            s.AppendFormat("Stock: {0} rows left at {1}   Foundations: {2}/8 filled from {3}\n", table.CardsOnDeck.Count / Constants.NUM_CARD_COLUMNS,
                layout.DeckHolders[0].position, table.Foundations.Count(f => f.CardsOnFoundation.Count > 0), layout.TopPile[0].position);

            // The row count comes from the highest slot. With 10 columns, a highest slot of 53
            // gives 53/10+1 = 6 rows, and no cards give 0 rows.
            int rows = table.CardsOnTable.Count == 0 ? 0 : table.CardsOnTable.Max(c => c.CardSlot) / Constants.NUM_CARD_COLUMNS + 1;
            s.Append("row |" + string.Concat(Enumerable.Range(0, Constants.NUM_CARD_COLUMNS).Select(c => c.ToString().PadLeft(5))) + "   (slot = row * 10 + column, ## face down)\n");
            for (int row = 0; row < rows; row++)
            {
                s.Append(row.ToString().PadLeft(3) + " |");
                for (int col = 0; col < Constants.NUM_CARD_COLUMNS; col++)
                {
                    CardBehaviour card = table.CardsOnTable.Find(c => c.CardSlot == row * Constants.NUM_CARD_COLUMNS + col);
                    // A card with any blocker prints as "##", others print with Card.ToString (for
                    // example "10H"), and empty slots stay blank. Each cell is padded to five
                    // characters.
                    string text = card == null ? "" : card.numberOfBlockerCards > 0 ? "##" : card.GetCard().ToString();
                    s.Append(text.PadLeft(5));
                }
                s.Append('\n');
            }

            if (table == scene.Game)
            {
                // The background is found by name, and Find returns only an active object.
                s.AppendFormat("Split aspect {0}, background scale {1}\n", OrientationController.CurrentSplitAspect, GameObject.Find("Background").transform.localScale);
            }

            HintArrowBehaviour arrow = table == scene.Game ? scene.HintArrow : scene.TutorialArrow;
            if (arrow.gameObject.activeInHierarchy)
            {
                // A negative FromSlot means the hint points at the stock.
                s.AppendFormat("Hint arrow: {0}\n", arrow.FromSlot < 0 ? "the stock" : "slot " + arrow.FromSlot + " -> slot " + arrow.ToSlot);
            }
            if (scene.OutOfMoves.OutOfMoveUI.activeInHierarchy)
            {
                s.Append("Out-of-moves notice: shown\n");
            }
            List<int> autoComplete = scene.AutoComplete.animator.Triggers;
            // The auto-complete button counts as shown when some trigger has been set and the last
            // one was not the off trigger.
            if (autoComplete.Count > 0 && autoComplete.Last() != AnimationHashID.TriggerAutoCompleteOff)
            {
                s.Append("Auto-complete button: shown\n");
            }
        }
    }
}
