/*
 * Checks single game rules directly: wave sizes, pack spawning, damage scaling, reload arithmetic,
 * player damage, shop prices and unlocks, locale choice, waypoint paths, bot states, timers, pools
 * and levels. Most tests reach a state with Start and commands, then call game methods directly or
 * set fields to hit one branch. Theory rows give worked inputs with the expected output for each.
 */
using System.Linq;
using System.Reflection;
using Example;
using ObleRex.Shooter.Managers;
using ObleRex.Shooter.SinglePlayer.Characters.Bot;
using ObleRex.Shooter.SinglePlayer.ShopWeapons.Shop1;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The rules, branches and error paths that the jobs rest on.</summary>
    public class RuleTests : GameTest
    {
        /// <summary>
        /// Rows pair a saved wave with the kill count in its wave text.
        /// </summary>
        [Theory]
        [InlineData(1, "Kill 3 zombies")]
        [InlineData(30, "Kill 16 zombies")]
        [InlineData(50, "Kill 26 zombies")]
        public void PacksSplitTheZombiesTheWaveNeeds(int wave, string kill)
        {
            PlayerPrefs.SetInt("Wave", wave);
            Start();
            Assert.EndsWith(kill, scene.gameBehavior.textWave.text);
        }

        [Fact]
        public void PackSharesGetTheirHealthAndTheNextPackWaitsForTheLastKill()
        {
            // Wave 30 spawns its first pack as 11 walkers at 185 health and two slow zombies at
            // 310.
            PlayerPrefs.SetInt("Wave", 30);
            Start();
            Play();
            var bots = session.LiveBots();
            Assert.Equal(new[] { 185 }, bots.Where(b => b.name == "Zombie50_walk").Select(b => b.maxHealth).Distinct());
            Assert.Equal(11, bots.Count(b => b.name == "Zombie50_walk"));
            Assert.Equal(new[] { 310, 310 }, bots.Where(b => b.name == "Zombie15_slowly").Select(b => b.health));
            // All bots but the first are killed; the next pack must not spawn while one is left.
            foreach (var bot in bots.Skip(1)) bot.Damage(5000, false);
            Run("wait 2");
            Assert.Single(session.LiveBots());
            // A head kill of the last bot releases the next pack of three walkers and counts one
            // headshot.
            bots[0].Damage(5000, true);
            Run("wait 2");
            Assert.Equal(3, session.LiveBots().Count(b => b.name == "Zombie50_walk"));
            Assert.Equal(1, PlayerPrefs.GetInt("Achievement_HeadShot1"));
        }

        [Fact]
        public void APackWithNoBotIsSkippedAndTheWaveStillEnds()
        {
            // 22000 XP gives 13 zombies, split so that one pack ends up with no bot.
            PlayerPrefs.SetInt("XP", 22000);
            Start();
            Assert.EndsWith("Kill 13 zombies", scene.gameBehavior.textWave.text);
            Play();
            // Killing every spawned bot still wins the wave and saves wave 2.
            foreach (var bot in session.LiveBots()) bot.Damage(5000, false);
            Run("wait 2");
            Assert.True(scene.winPanel.activeSelf);
            Assert.Equal(2, PlayerPrefs.GetInt("Wave"));
        }

        [Fact]
        public void DamageIsScaledFromTheCapturedOriginals()
        {
            Start();
            Play();
            var data = scene.gameBehavior.dataShotDamage[1];
            // Scaling twice with the same arguments gives 31 and 51, not a compounded value,
            // because each call starts from the captured originals.
            data.SetNewDamage(4, 3);
            data.SetNewDamage(4, 3);
            Assert.Equal(31, data.shot.damage);
            Assert.Equal(51, data.shot.damageHead);
        }

        /// <summary>
        /// Rows: full magazine unchanged; 7 moved from 12 leaves 5; 7 moved from 20 leaves 13;
        /// reserve of 3 only fills to 8.
        /// </summary>
        [Theory]
        [InlineData(12, 36, 12, 36)]
        [InlineData(5, 12, 12, 5)]
        [InlineData(5, 20, 12, 13)]
        [InlineData(5, 3, 8, 0)]
        public void ReloadLosesNoRound(int ammo, int allAmmo, int expectedAmmo, int expectedAllAmmo)
        {
            PlayerPrefs.SetInt("isBuy1", 1);
            Start();
            Run("close", "next", "wait 1");
            Weapon(1).ammo = ammo;
            Weapon(1).allAmmo = allAmmo;
            Run("reload", "wait 2");
            Assert.Equal(expectedAmmo, Weapon(1).ammo);
            Assert.Equal(expectedAllAmmo, Weapon(1).allAmmo);
        }

        [Fact]
        public void OneRoundReloadStopsWhenTheReserveRunsOut()
        {
            PlayerPrefs.SetInt("isBuy4", 1);
            Start();
            Run("close", "next", "wait 1");
            Weapon(4).ammo = 4;
            // One-round reload with a reserve of 1 adds that round and clears onceReload instead
            // of waiting on an empty reserve.
            Weapon(4).allAmmo = 1;
            Run("reload", "wait 2");
            Assert.Equal(5, Weapon(4).ammo);
            Assert.Equal(0, Weapon(4).allAmmo);
            Assert.False(scene.player.animatorHands.GetBool("onceReload"));
        }

        [Fact]
        public void DamageIsClampedIgnoredWhileBlinkingAndKillsOnce()
        {
            Start();
            Play();
            ShopWeapon.addGold = 300;
            // 200 damage clamps health to 0 rather than going negative.
            scene.player.Damage(200, false);
            Assert.Equal(0, scene.player.health);
            // A second hit on a dead player must not run death again; otherwise the cleared bonus
            // would be stored as 0 and not come back as 300.
            scene.player.Damage(10, false);
            Run("wait 2.1", "replay");
            Assert.Equal(300, ShopWeapon.addGold);
            // While blinking after replay, damage is ignored and health stays at 125.
            scene.player.Damage(50, false);
            Assert.Equal(125, scene.player.health);
        }

        [Fact]
        public void ShopsRefuseShortGoldAndMagazineUnlocksByLevel()
        {
            // 1000 XP unlocks bay 1 but not bay 2, and 1000 gold is short of bay 1's price.
            PlayerPrefs.SetInt("XP", 1000);
            PlayerPrefs.SetInt("Gold", 1000);
            Start();
            Assert.False(scene.magazine.dataWeaponBay[1].isLock);
            Assert.True(scene.magazine.dataWeaponBay[2].isLock);
            // Short gold plays the error sound and leaves weapon and gold unchanged.
            Run("buy 1");
            Assert.Contains("sounds: error", output.ToString());
            Assert.False(Weapon(2).isBuy);
            Assert.Equal(1000, AchievementsManager.CurrentGold);

            // The shop likewise refuses both weapons and keeps 1000.
            Run("close", "shop1", "shop1 ak", "shop1 shotgun");
            Assert.Equal("1000", scene.shopWeapon.txt_allGold.text);
            Assert.False(Weapon(4).isBuy);
        }

        [Fact]
        public void RegistrationThatCannotReachTheServerFails()
        {
            Start();
            // The connection error is written to Console, so it is captured here; Dispose restores
            // real output.
            System.Console.SetOut(output);
            Run("register player@example.com");
            Assert.Contains("Error:", output.ToString());
            Assert.DoesNotContain("registered", output.ToString());
            Assert.Contains("registration failed", output.ToString());
            Assert.False(AppUsers.IsRegistered);
        }

        [Theory]
        [InlineData(SystemLanguage.Ukrainian, "uk")]
        [InlineData(SystemLanguage.ChineseTraditional, "zh")]
        [InlineData(SystemLanguage.Faroese, "en")]
        [InlineData(SystemLanguage.Unknown, "en")]
        public void LocaleFallsBackToEnglish(SystemLanguage language, string locale)
        {
            Start();
            // toLocale is a private instance method, so it is called through reflection.
            var toLocale = typeof(AppUsers).GetMethod("toLocale", BindingFlags.Instance | BindingFlags.NonPublic);
            Assert.Equal(locale, toLocale.Invoke(scene.appUsers, new object[] { language }));
        }

        [Fact]
        public void PathWayPointsStepWrapAndFindTheNearest()
        {
            Start();
            var points = scene.patrol.points;
            // Next point steps forward and wraps from the last of four points to the first.
            Assert.Equal(points[1], scene.patrol.GetNextPoint(points[0]));
            Assert.Equal(points[0], scene.patrol.GetNextPoint(points[3]));
            // A transform that is not on the path has no next point.
            Assert.Null(scene.patrol.GetNextPoint(scene.player.transform));
            // Of the four points, point 2 is nearest to (6, 0, 37).
            Assert.Equal(points[2], scene.patrol.GetNearPoint(new Vector3(6, 0, 37)));
        }

        [Fact]
        public void BotStatesSetSpeedAndCrouch()
        {
            Start();
            Play();
            var bot = session.LiveBots().First();
            var states = bot.GetComponent<ManagerBotState>();
            // Path moving is turned off so it cannot change the bot's state during the check.
            bot.GetComponent<AIBotPathMoving>().enabled = false;
            states.SetState(ManagerBotState.State.Crouching);
            Run("wait 0.1");
            Assert.True(states.thirdPersonCharacter.isShelter && bot.GetComponent<Animator>().GetBool("Crouch"));
            // Crouching slows the agent to 0.8 and the animator to 0.6; walking sets the agent to
            // 1.5.
            Assert.Equal(0.8f, states.navMeshAgent.speed);
            Assert.Equal(0.6f, bot.GetComponent<Animator>().speed);
            states.SetState(ManagerBotState.State.Walk);
            Assert.False(states.thirdPersonCharacter.isShelter);
            Assert.Equal(1.5f, states.navMeshAgent.speed);
        }

        [Fact]
        public void BotShootingPressesAndReleasesInBursts()
        {
            Start();
            Play();
            Run("move 0 0 26", "wait 3");
            var bot = session.LiveBots().First();
            // Counts changes of the bot's fire button over 600 frames; at least two presses and
            // two releases show bursts rather than constant fire.
            int presses = 0, releases = 0;
            bool pressed = bot.isPressBtnShot;
            for (int i = 0; i < 600; i++) {
                Host.Frame(Session.FrameTime);
                if (bot.isPressBtnShot != pressed) {
                    pressed = bot.isPressBtnShot;
                    if (pressed) presses++; else releases++;
                }
            }
            Assert.True(presses >= 2 && releases >= 2);
        }

        [Fact]
        public void TimeManagerRaisesItsEventOnceThenDestroysItsObject()
        {
            Start();
            var timer = new GameObject("timer").AddComponent<TimeManager>();
            timer.closeTime = 0.5f;
            timer.damage = 7;
            int calls = 0;
            // The handler sums the damage it receives, so 7 means exactly one call.
            timer.closeTimeIvent += (player, damage, head) => calls += damage;
            // Nothing is raised at 0.4 seconds; by 0.6 the 0.5-second timer has fired once.
            session.Frames(0.4f);
            Assert.Equal(0, calls);
            session.Frames(0.2f);
            Assert.Equal(7, calls);
            // Unity's equality treats a destroyed object as null.
            Assert.True(timer.gameObject == null);
        }

        [Fact]
        public void PoolReusesItsInactiveCopies()
        {
            Start();
            var first = scene.blood.GetObject(Vector3.zero, Quaternion.identity);
            // The pool hands out an inactive copy and leaves it inactive.
            Assert.False(first.activeSelf);
            // While the copy stays inactive, the next request returns it again, moved to the new
            // position.
            Assert.Same(first, scene.blood.GetObject(Vector3.one, Quaternion.identity));
            Assert.Equal(Vector3.one, first.transform.position);
            // Passing true returns the same copy and leaves it active, so the next request must
            // make or take another.
            var second = scene.blood.GetObject(Vector3.zero, Quaternion.identity, true);
            Assert.Same(first, second);
            Assert.NotSame(first, scene.blood.GetObject(Vector3.zero, Quaternion.identity));
        }

        [Theory]
        [InlineData(999, 0)]
        [InlineData(1000, 1)]
        [InlineData(2500, 2)]
        public void LevelComesFromXP(int xp, int level)
        {
            // XP is added to a fresh prefs file, so the level reflects only this amount: 999 stays
            // at 0, 1000 reaches 1, 2500 reaches 2.
            AchievementsManager.AddXP(xp);
            Assert.Equal(level, AchievementsManager.CurrentLvl);
        }
    }
}
