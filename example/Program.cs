/*
 * Runs the built scene as a text-driven game loop. Main builds the Scene against a local
 * registration server, runs one frame, prints the screen, then reads console lines until end of
 * input and saves PlayerPrefs. Execute splits each line into words, and Deliver dispatches on the
 * command word joined with the word count to the matching player, shop, menu or login call.
 * Deliver then advances game time with Frames and reports with PrintScreen. Game time moves only
 * through Host.Frame in fixed 1/60 s steps, so a wait simply runs more frames. PrintScreen empties
 * the player's played-sound list, so each sound is reported once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using AppUsersServer;
using Facebook.Unity;
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Does the host's part: runs the frames at 60 a second of game time and delivers the player's
    /// taps, clicks and mouse as typed commands, one a line, printing the screen after each.
    /// </summary>
    public class Session
    {
        /// <summary>
        /// Every Host.Frame call here advances by exactly this step; Frames and Answer never pass
        /// another value, so game time is always a whole number of frames.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        /// <summary>
        /// Printed for an unparsable number, an unknown command or a wrong word count; the words
        /// listed after each command match the counts in Deliver's case keys.
        /// </summary>
        public const string Help = "commands: wait S | look X Y Z | look bot [head] | move X Y Z | fire | release | reload | next | aim"
            + " | pick I N | buy N | close | shop1 [pistol|uzi|ak|shotgun|close] | replay | register EMAIL | fblogin EMAIL"
            + " | screenshot | weapons on|off";

        public readonly Scene scene;
        private readonly TextWriter output;

        public Session(Scene scene, TextWriter output)
        {
            this.scene = scene;
            this.output = output;
        }

        public static void Main()
        {
            // When SHOOTER_PREFS is unset or empty, PlayerPrefs keeps its default path.
            string prefs = Environment.GetEnvironmentVariable("SHOOTER_PREFS");
            if (!string.IsNullOrEmpty(prefs)) {
                PlayerPrefs.path = prefs;
            }
            using (var server = new RegistrationServer()) {
                var session = new Session(Scene.Build(server.Url, Path.Combine(Path.GetTempPath(), "shooter-screenshots")), Console.Out);
                // One frame runs before the first print, so the first screen already shows the
                // state after the scene's first update.
                session.Frames(FrameTime);
                session.PrintScreen();
                string line;
                // Reads until end of input; blank lines run no frames, and every other line is
                // echoed with "> " before its output.
                while ((line = Console.ReadLine()) != null) {
                    if (line.Trim().Length > 0) {
                        Console.WriteLine("> " + line.Trim());
                        session.Execute(line);
                    }
                }
                // Saved inside the using block, so it happens before the registration server is
                // disposed.
                PlayerPrefs.Save();
            }
        }

        public void Frames(float seconds)
        {
            // Rounds to the nearest whole frame and runs at least one: wait 0.5 gives 0.5 / (1/60)
            // = 30 frames, while wait 0.001 rounds to 0 and still runs 1, as does any zero or
            // negative wait.
            for (int i = 0, n = Math.Max(1, (int)Math.Round(seconds / FrameTime)); i < n; i++) {
                Host.Frame(FrameTime);
            }
        }

        /// <summary>Delivers one command, runs the frames it asks for and prints the screen.</summary>
        public void Execute(string line)
        {
            try {
                // RemoveEmptyEntries drops the gaps left by repeated spaces, so "look  1 2 3"
                // still counts as four words.
                Deliver(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
            } catch (FormatException) {
                // FormatException comes from Number's float.Parse when a word is not a number.
                output.WriteLine(Help);
            } catch (Exception e) {
                // As Unity's console would: a script's exception is printed and the game goes on.
                output.WriteLine(e.GetType().Name + ": " + e.Message);
            }
        }

        private void Deliver(string[] w)
        {
            Player player = scene.player;
            // Any command that reaches the end of the switch runs at least one frame, so its
            // effect is visible in the printed screen; only wait and the two logins change this
            // value.
            float seconds = FrameTime;
            // The key joins the command with its word count: "look 1 2 3" becomes look/4 and "look
            // bot head" becomes look/3. A known command with the wrong number of words falls to
            // default.
            switch (w[0] + "/" + w.Length) {
                case "wait/2": seconds = Number(w[1]); break;
                case "look/4": Control(() => Look(new Vector3(Number(w[1]), Number(w[2]), Number(w[3])))); break;
                case "look/2":
                // Any second word is accepted here; only a third word equal to head changes the
                // aim point.
                case "look/3": Control(() => LookAtBot(w.Length == 3 && w[2] == "head")); break;
                case "move/4": Control(() => player.transform.position = new Vector3(Number(w[1]), Number(w[2]), Number(w[3]))); break;
                case "fire/1": Tap(player.OnBtnDownShot); break;
                case "release/1": Tap(player.OnBtnUpShot); break;
                case "reload/1": Tap(player.OnBtnReloadClick); break;
                case "next/1": Tap(player.OnBtnNextWeapon); break;
                case "aim/1": Tap(player.OnBtnAimClick); break;
                case "pick/3": player.PickItem((int)Number(w[1]), (int)Number(w[2])); break;
                case "buy/2":
                    // Bay 0 is the pistol, because Scene builds bay i for WeaponNames[i + 1]. An
                    // index outside 0..3 throws when dataWeaponBay is read; Execute prints that
                    // exception, and no frames run.
                    int bay = (int)Number(w[1]);
                    if (!scene.magazine.gameObject.activeInHierarchy) output.WriteLine("the shop is closed");
                    else if (scene.magazine.dataWeaponBay[bay].isLock) output.WriteLine("bay " + bay + " is locked");
                    else scene.magazine.OnClickPanel(bay);
                    break;
                case "close/1": scene.magazine.OnClickBtnClose(); break;
                case "shop1/1": scene.shopWeapon.gameObject.SetActive(true); break;
                case "shop1/2": Shop1(w[1]); break;
                case "replay/1":
                    if (scene.losePanel.activeInHierarchy) scene.gameMenu.OnClickReplay();
                    else output.WriteLine("the replay button is hidden");
                    break;
                // Answer runs its own frames and then returns one frame, which Frames runs before
                // the screen is printed.
                case "register/2": scene.appUsers.LoginEmailAndRegisterUser(w[1], () => output.WriteLine("registered"), () => output.WriteLine("registration failed")); seconds = Answer(); break;
                case "fblogin/2":
                    FB.SetUser("1001", "Player", w[1]);
                    scene.appUsers.LoginFBAndRegisterUser(() => output.WriteLine("registered"), () => output.WriteLine("registration failed"));
                    seconds = Answer();
                    break;
                // PrintScreen on ScreenShot is not public, so it is found by reflection and
                // invoked without arguments on the scene's instance.
                case "screenshot/1": typeof(ObleRex.Shooter.Utils.ScreenShot).GetMethod("PrintScreen", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(scene.screenShot, null); break;
                // Any word other than on turns the weapons off.
                case "weapons/2": scene.screenShot.stateWeapons = w[1] == "on"; break;
                // Returns before Frames and PrintScreen, so an unknown command leaves game time
                // unchanged.
                default: output.WriteLine(Help); return;
            }
            Frames(seconds);
            PrintScreen();
        }

        private static float Number(string text)
        {
            // Invariant culture makes the dot the decimal separator whatever the machine's locale,
            // so 0.5 parses the same everywhere.
            return float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>The mouse and the move keys reach the player only through an enabled controller.</summary>
        private void Control(Action action)
        {
            // When the controller is off, the action is skipped but Deliver still runs its frame
            // and prints the screen.
            if (scene.controller.enabled) action();
            else output.WriteLine("the controls are off");
        }

        /// <summary>The HUD's buttons can be tapped only while the HUD is shown.</summary>
        private void Tap(Action button)
        {
            if (scene.hud.activeInHierarchy) button();
            else output.WriteLine("the HUD is hidden");
        }

        private void Look(Vector3 point)
        {
            // Turns only the camera, so that its forward axis points from its own position to the
            // point; the player object's rotation is not set here.
            scene.camera.transform.rotation = Quaternion.LookRotation(point - scene.camera.transform.position);
        }

        private void LookAtBot(bool head)
        {
            // Picks the live bot nearest the player, not the one nearest the crosshair;
            // FirstOrDefault gives null when LiveBots is empty.
            var bot = LiveBots().OrderBy(b => Vector3.Distance(b.transform.position, scene.player.transform.position)).FirstOrDefault();
            if (bot == null) output.WriteLine("no live bot");
            else Look(head ? bot.transform.GetChild(0).position : bot.transform.position + new Vector3(0, 1, 0));
        }

        private void Shop1(string button)
        {
            var shop = scene.shopWeapon;
            if (!shop.gameObject.activeInHierarchy) { output.WriteLine("the shop is closed"); return; }
            switch (button) {
                case "pistol": shop.OnClickBtnPistol(); break;
                case "uzi": shop.OnClickBtnUzi(); break;
                case "ak": shop.OnClickBtnAk(); break;
                case "shotgun": shop.OnClickBtnShotGun(); break;
                case "close": shop.OnClickBtnClose(); break;
                default: output.WriteLine(Help); break;
            }
        }

        /// <summary>Runs frames while the registration waits for its answer, ten seconds at most.</summary>
        private float Answer()
        {
            var started = DateTime.Now;
            // The limit is wall-clock time, not game time. At least 5 ms pass per loop, so at most
            // about 2000 frames run. The loop also ends as soon as no coroutine is left, whether
            // or not an answer was printed.
            while (Host.CoroutineCount > 0 && DateTime.Now - started < TimeSpan.FromSeconds(10)) {
                Host.Frame(FrameTime);
                Thread.Sleep(5);
            }
            return FrameTime;
        }

        public List<Player> LiveBots()
        {
            // Bots that are still active but have isDeath set are left out here; PrintScreen's own
            // list keeps them and labels them dead.
            return Host.FindAll<Player>().Where(b => b.CompareTag("Bot") && b.gameObject.activeInHierarchy && !b.isDeath).ToList();
        }

        public void PrintScreen()
        {
            // Lists only texts that are active and enabled, with CRLF line breaks shown as " / "
            // so the texts stay on one output line.
            output.WriteLine(string.Format("[{0:F2}s] texts: {1}", UnityEngine.Time.time, string.Join(" | ",
                Host.FindAll<Text>().Where(t => t.isActiveAndEnabled).Select(t => t.name + " \"" + t.text.Replace("\r\n", " / ") + "\""))));
            // A fixed list of panels; a panel is named only when it is active in the hierarchy, so
            // one under an inactive parent is omitted.
            var panels = new[] { scene.hud, scene.guiHud, scene.weaponPanel, scene.scope, scene.magazine.gameObject, scene.shopWeapon.gameObject, scene.winPanel, scene.losePanel };
            output.WriteLine("  panels: " + string.Join(", ", panels.Where(p => p.activeInHierarchy).Select(p => p.name)));
            Player player = scene.player;
            var weapon = player.GetCurrentWeapon();
            // The ammo part is left out for infinite-ammo weapons such as the knife, and a null
            // animator state name prints as idle.
            output.WriteLine(string.Format("  player {0} health {1}/{2}{3}, weapon {4} {5}(damage {6}/{7}), hands {8}, camera {9}", player.transform.position, player.health, player.maxHealth,
                player.blinking.enabled ? " (blinking)" : "", Scene.WeaponNames[player.currentIndexWeapon], weapon.isInfinityAmmo ? "" : weapon.ammo + "/" + weapon.allAmmo + " ",
                weapon.ammoShot.damage, weapon.ammoShot.damageHead, player.animatorHands.currentStateName ?? "idle", player.animatorCamera.currentStateName ?? "idle"));
            var bots = Host.FindAll<Player>().Where(b => b.CompareTag("Bot") && b.gameObject.activeInHierarchy).ToList();
            output.WriteLine("  bots: " + (bots.Count == 0 ? "none" : string.Join("; ", bots.Select(Bot))));
            // For each pool, counts the children of its object whose own active flag is set.
            output.WriteLine("  effects: " + string.Join(", ", new[] { scene.bullets, scene.flashes, scene.hitFlashes, scene.blood, scene.holes }
                .Select(p => p.name + " " + p.transform.Cast<Transform>().Count(t => t.gameObject.activeSelf))));
            // played is cleared after printing, so each sound appears in one screen only, and a
            // screen with no new sounds has no sounds line.
            var sounds = player.shoting.played;
            if (sounds.Count > 0) {
                output.WriteLine("  sounds: " + string.Join(", ", sounds));
                sounds.Clear();
            }
        }

        private static string Bot(Player bot)
        {
            var agent = bot.GetComponent<NavMeshAgent>();
            var ai = bot.GetComponent<ObleRex.Shooter.SinglePlayer.Characters.Bot.AICharacterControl>();
            // Checked in order: dead first, then the Crouch animator flag, then speed. Scene gives
            // ManagerBotState's Run state a speed of 3, so an agent at the Walk speed of 1.5
            // reports walking.
            string state = bot.isDeath ? "dead" : bot.GetComponent<Animator>().GetBool("Crouch") ? "crouching" : agent.speed >= 3 ? "running" : "walking";
            // The target prints as parent/name when it has a parent and as - when there is no
            // target; taking cover is shown only for a live bot whose AIBotGoToShelter is enabled.
            return string.Format("{0} {1} {2}/{3} {4} to {5}{6}", bot.name, bot.transform.position, bot.health, bot.maxHealth, state,
                ai.target ? (ai.target.parent ? ai.target.parent.name + "/" : "") + ai.target.name : "-", !bot.isDeath && bot.GetComponent<ObleRex.Shooter.SinglePlayer.Characters.Bot.AIBotGoToShelter>().enabled ? " (taking cover)" : "");
        }
    }
}
