/*
 * Runs the example game headless for tests: each test gets a fresh temporary folder for saved
 * PlayerPrefs and screenshots, a fixed random seed and a cleared static gold bonus. Start builds
 * the scene and a Session that writes to a shared StringWriter, and Run passes text commands to
 * that session in order. Tests must call Start before Run, Weapon or any scene field, and Start
 * may be called again to reload from the same saved prefs.
 */
using System;
using System.IO;
using System.Linq;
using Example;
using ObleRex.Shooter.Managers;
using ObleRex.Shooter.SinglePlayer.ShopWeapons.Shop1;
using ObleRex.Shooter.SinglePlayer.Weapons;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Builds the example's scene with its own PlayerPrefs file and a fixed seed, and
    /// delivers the example's commands.</summary>
    public abstract class GameTest : IDisposable
    {
        /// <summary>
        /// Default registration address; RegistrationThatCannotReachTheServerFails depends on
        /// nothing answering there.
        /// </summary>
        protected const string NoServer = "http://127.0.0.1:9/appusers/?method=user.register";
        protected readonly string folder = Path.Combine(Path.GetTempPath(), "shooter-tests-" + Guid.NewGuid().ToString("N"));
        protected readonly StringWriter output = new StringWriter();
        protected Scene scene;
        protected Session session;

        protected GameTest()
        {
            // Each test has its own folder, so saved progress never leaks between tests, and
            // reloading with Start within one test reads back what that test saved.
            Directory.CreateDirectory(folder);
            PlayerPrefs.path = Path.Combine(folder, "prefs.json");
            UnityEngine.Random.InitState(7);
            // addGold is static and would otherwise carry one test's held gold into the next.
            ShopWeapon.addGold = 0;
        }

        protected void Start(string url = NoServer)
        {
            scene = Scene.Build(url, folder);
            session = new Session(scene, output);
            // Advances one frame so the scene's first update has run before a test inspects it.
            session.Frames(Session.FrameTime);
        }

        protected void Run(params string[] commands)
        {
            foreach (var command in commands) session.Execute(command);
        }

        /// <summary>Closes the shop and waits for the wave text's clip to end.</summary>
        protected void Play()
        {
            Run("close", "wait 3.1");
        }

        protected Weapon Weapon(int index)
        {
            return scene.player.weapons[index];
        }

        protected static int Active(PoolGameObjects pool)
        {
            // Counts only the pool's direct children that are themselves active.
            return pool.transform.Cast<Transform>().Count(t => t.gameObject.activeSelf);
        }

        public void Dispose()
        {
            Host.Reset();
            // Restores real console output, because a test redirects Console to the shared writer.
            Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }
    }
}
