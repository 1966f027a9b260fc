/*
 * Drives the game from text commands. Flags set a random seed, a local server, a split window and
 * a landscape start, and the loaded scene is printed once. After that, each input line goes
 * through Run, which acts on the scene and runs frames until still. The loop then prints either
 * Run's error or a new screenshot, and the server is stopped once input ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using CardGameFramework;
using UnityEngine;

namespace Play
{
    /// <summary>
    /// Starts the game as the Unity player would, then reads commands from standard input, turns
    /// them into taps, clicks and device events, runs frames until nothing moves, and prints the screen.
    /// </summary>
    public static class Program
    {
        const string Help = "commands: click <object name> | tap <slot> | wait <seconds> | rotate [Portrait|LandscapeLeft|...] | rotation-lock on|off | key <KeyCode> | tilt <rate> | pause | resume | show | help | quit";

        public static int Main(string[] args)
        {
            if (args.Contains("--seed"))
            {
                // The seed is the argument right after --seed and must parse as an integer.
                UnityEngine.Random.InitState(int.Parse(args[Array.IndexOf(args, "--seed") + 1]));
            }
            GameServer server = null;
            if (args.Contains("--server"))
            {
                // The server reads game-server.json next to the executable. HttpClient requests
                // that use the default proxy then go through its Url, and ads are told the
                // internet is available.
                server = GameServer.Start(Path.Combine(AppContext.BaseDirectory, "game-server.json"));
                HttpClient.DefaultProxy = new WebProxy(server.Url);
                AdController.hasInternet = true;
            }

            // This is parsed with the invariant culture, so "0.5" reads the same on every machine.
            // Without --split the window fills the whole display.
            float split = args.Contains("--split") ? float.Parse(args[Array.IndexOf(args, "--split") + 1], System.Globalization.CultureInfo.InvariantCulture) : 1;
            SpiderScene scene = SpiderScene.Load(args.Contains("--landscape"), split);
            // Loading is finished before the first print, so the first screen shown is the one
            // that follows the loading screen.
            scene.FinishLoading();
            Console.WriteLine(Screenshot.Print(scene));

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with '#' are skipped without an echo, so command
                // scripts can carry notes.
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                Console.WriteLine("> " + line);
                if (line == "quit")
                {
                    // Before the loop ends, the same pause message that the pause command sends is
                    // broadcast.
                    Engine.Broadcast("OnApplicationPause", true);
                    break;
                }
                string error = Run(scene, line);
                // A null result means success and the screen is printed; on an error only the
                // message is shown.
                Console.WriteLine(error ?? Screenshot.Print(scene));
            }
            if (server != null)
            {
                server.Stop();
            }
            return 0;
        }

        /// <summary>
        /// Carries out one command; an error message when it can't.
        /// </summary>
        public static string Run(SpiderScene scene, string line)
        {
            // Only the first space splits the line, so names with spaces stay whole: "click
            // Button: Play" gives the command "click" and the rest "Button: Play".
            string[] words = line.Split(' ', 2);
            string rest = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "click":
                    // If the name finds nothing or the tap reports failure, an error is returned
                    // before any frame runs.
                    if (!Engine.Tap(GameObject.Find(rest)))
                    {
                        return "nothing to click named '" + rest + "' on screen";
                    }
                    break;
                case "tap":
                    // Slots are matched as text, so "tap 23" finds the card whose CardSlot is 23
                    // but "tap 023" finds none.
                    CardBehaviour card = scene.ActiveTable.CardsOnTable.Find(c => c.CardSlot.ToString() == rest);
                    if (card == null)
                    {
                        return "no card at slot " + rest;
                    }
                    Engine.Tap(card.gameObject);
                    break;
                case "wait":
                    Engine.RunSeconds(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "rotate":
                    // With no argument, rotate toggles by the camera's aspect: below 1 counts as
                    // portrait, so it turns to landscape. With an argument, any name starting with
                    // "Landscape" counts as landscape, and Enum.Parse must accept the name.
                    bool toLandscape = rest.Length == 0 ? scene.Camera.aspect < 1 : rest.StartsWith("Landscape");
                    Screen.orientation = rest.Length == 0 ? (toLandscape ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait) : Enum.Parse<ScreenOrientation>(rest);
                    // The camera's aspect switches to 16:9 or 9:16 only when autorotation is
                    // allowed; otherwise only Screen.orientation changes.
                    if (AndroidRotationLockUtil.AllowAutorotation())
                    {
                        scene.Camera.aspect = toLandscape ? 16f / 9f : 9f / 16f;
                    }
                    break;
                case "rotation-lock":
                    // Any argument except "on" unlocks rotation, and a resume message follows the
                    // change.
                    AndroidRotationLockUtil.RotationAllowed = rest != "on";
                    Engine.Broadcast("OnApplicationPause", false);
                    break;
                case "key":
                    Input.PressKey(Enum.Parse<KeyCode>(rest));
                    break;
                case "tilt":
                    // Only the y axis of the unbiased rotation rate is set; x and z become zero.
                    Input.gyro.rotationRateUnbiased = new Vector3(0, float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture), 0);
                    break;
                case "pause":
                    Engine.Broadcast("OnApplicationPause", true);
                    break;
                case "resume":
                    Engine.Broadcast("OnApplicationPause", false);
                    break;
                case "show":
                    // show changes nothing, but like every command that reaches the end it still
                    // runs frames and prints the screen.
                    break;
                case "help":
                    // help, and the unknown-command message below it, return before any frame
                    // runs.
                    return Help;
                default:
                    return "unknown command. " + Help;
            }
            // Every successful command ends here, so the printed screen is taken only after the
            // scene stops changing.
            Engine.RunUntilStill();
            return null;
        }
    }
}
