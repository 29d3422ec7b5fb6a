/*
 * Drives whole game features through the Session command strings and checks the results on scene
 * objects, saved PlayerPrefs and printed output. Most tests reach play the same way: optionally
 * seed PlayerPrefs (XP, Wave, isBuy flags), Start, buy in the opening magazine, close it, wait for
 * the wave text, and switch to the pistol with "next". Timings in "wait" commands are chosen
 * against animation lengths, so shortening one can make a check run before the effect happens.
 * Start is called a second time in some tests to prove that purchases and progress were saved.
 */
using System.IO;
using System.Linq;
using AppUsersServer;
using Example;
using ObleRex.Shooter.SinglePlayer.Characters.Bot;
using ObleRex.Shooter.SinglePlayer.ShopWeapons.Shop1;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>One test for each job, through the example's scene and commands.</summary>
    public class JobTests : GameTest
    {
        [Fact]
        public void WaveStartShowsTheTextThenSpawnsThePackAndScalesDamage()
        {
            Start();
            // The wave text is shown as soon as the scene starts, before the shop is closed.
            Assert.Equal("Wave 1\r\nKill 3 zombies", scene.gameBehavior.textWave.text);
            Assert.True(scene.gameBehavior.textWave.gameObject.activeInHierarchy);
            // 2.9 seconds is just short of the text's 3.1-second clip, so no bot has spawned yet.
            Run("close", "wait 2.9");
            Assert.Empty(session.LiveBots());
            while (scene.gameBehavior.textWave.gameObject.activeSelf) Host.Frame(Session.FrameTime);
            Assert.Equal(3, session.LiveBots().Count);
            // The first pack of three spawns together within 0.2 of the point (0, 0, 30).
            Assert.All(session.LiveBots(), b => Assert.True(Vector3.Distance(b.transform.position, new Vector3(0, 0, 30)) < 0.2f));
            // At wave 1 the pistol deals 22, or 42 to the head.
            Assert.Equal(22, Weapon(1).ammoShot.damage);
            Assert.Equal(42, Weapon(1).ammoShot.damageHead);
        }

        [Fact]
        public void KillsPayAndTheLastOneWinsTheWave()
        {
            Start();
            // buy 0 costs 800 of the starting 5500, hence 4700 below.
            Run("buy 0", "close", "wait 3.1", "next", "wait 1");
            // A large reserve keeps the loop from stalling on an empty pistol.
            Weapon(1).allAmmo = 120;
            Assert.Equal(4700, AchievementsManager.CurrentGold);
            // Up to 80 rounds of aiming at a bot's head and firing, or waiting for the next pack,
            // until the win panel opens.
            for (int i = 0; i < 80 && !scene.winPanel.activeSelf; i++) {
                Run(session.LiveBots().Count > 0 ? "look bot head" : "wait 0.5", "fire", "wait 0.3", "release", "wait 0.2");
            }
            Assert.True(scene.winPanel.activeSelf);
            // Gold since the round started: 3 kills and the bonus, less the pistol bought after.
            Assert.Equal("500", scene.gameMenu.textGold.text);
            // The stored total rises from 4700 to 6000 once the wave is won.
            Assert.Equal(6000, AchievementsManager.CurrentGold);
            Assert.Equal(150, PlayerPrefs.GetInt("XP"));
            // The kill achievement counter holds one step per kill.
            Assert.Equal(3, PlayerPrefs.GetInt("Achievement_DeadEnemy10"));
            Assert.Equal(2, PlayerPrefs.GetInt("Wave"));
            // Reloading the scene reads the saved wave and opens wave 2.
            Start();
            Assert.StartsWith("Wave 2", scene.gameBehavior.textWave.text);
        }

        [Fact]
        public void ShotFliesHitsOnArrivalAndAnEmptyMagazineReloads()
        {
            Start();
            // Fires at a fixed point away from the bots, so the shot hits the scene rather than a
            // bot.
            Run("buy 0", "close", "wait 3.1", "next", "wait 1", "look 8 1 8", "fire");
            // One shot takes one copy each from the bullet, hole and hit-flash pools.
            Assert.Equal(1, Active(scene.bullets));
            Assert.Equal(1, Active(scene.holes));
            Assert.Equal(1, Active(scene.hitFlashes));
            Run("release", "wait 0.5");
            // One round gone from the 12-round magazine, and the hole has gone back to its pool
            // within 0.5 seconds.
            Assert.Equal(11, Weapon(1).ammo);
            Assert.Equal(0, Active(scene.holes));

            var healths = session.LiveBots().Sum(b => b.health);
            // Health is unchanged right after firing because the hit lands only when the shot
            // arrives.
            Run("look bot", "fire", "release");
            Assert.Equal(healths, session.LiveBots().Sum(b => b.health));
            Run("wait 0.5");
            // After the flight the bots have lost exactly the pistol's 22.
            Assert.Equal(healths - 22, session.LiveBots().Sum(b => b.health));

            // Firing the last round leaves the magazine empty, which starts the reload animation
            // without a reload command.
            Weapon(1).ammo = 1;
            Run("look 8 1 8", "fire", "wait 0.35");
            Assert.Equal("reload", scene.player.animatorHands.currentStateName);
            Run("release", "wait 2");
            Assert.Equal(12, Weapon(1).ammo);

            // Gives weapon 0 the scene's hole pool so its hit can be counted below.
            Weapon(0).ammoShot.defaultBulletHole = scene.holes;
            // With only weapons 0 and 1 owned, next goes back to 0; the player moves close to the
            // target point before firing.
            Run("next", "wait 1", "move 5 0 5", "look 8 1 8", "fire");
            Assert.Equal(1, Active(scene.holes));
            Assert.Equal(1, Active(scene.hitFlashes));
        }

        [Fact]
        public void ReloadTopsUpFromTheReserveAndSavesIt()
        {
            // 3000 XP unlocks bay 3, which the test buys alongside the pistol.
            PlayerPrefs.SetInt("XP", 3000);
            Start();
            Run("buy 0", "buy 3", "close", "next", "wait 1");
            Weapon(1).ammo = 5;
            Weapon(1).allAmmo = 12;
            // Magazine 5 and reserve 12: seven rounds move in, leaving 12 in the magazine and 5 in
            // reserve.
            Run("reload", "wait 2");
            Assert.Equal("Ammo \"12/5\"", "Ammo \"" + scene.player.textAmmoCount.text + "\"");
            // The two saved keys hold 12 and 5 after the reload.
            Assert.Equal(12, PlayerPrefs.GetInt("ammo1"));
            Assert.Equal(5, PlayerPrefs.GetInt("ammoInMagazine1"));

            Run("next", "wait 1");
            Weapon(4).ammo = 3;
            Weapon(4).allAmmo = 10;
            // Weapon 4 reloads a round at a time: after 0.55 seconds one round has gone in, 3
            // becoming 4.
            Run("reload", "wait 0.55");
            Assert.Equal(4, Weapon(4).ammo);
            Run("wait 2");
            Assert.Equal(6, Weapon(4).ammo);
            // By the end three rounds have moved, 3 to 6 in the magazine and 10 to 7 in reserve.
            Assert.Equal(7, Weapon(4).allAmmo);
        }

        [Fact]
        public void NextWeaponSkipsWeaponsNotOwned()
        {
            // Weapons 1 and 4 are marked owned; weapon 0 is owned from the start.
            PlayerPrefs.SetInt("isBuy1", 1);
            PlayerPrefs.SetInt("isBuy4", 1);
            Start();
            Play();
            // Next cycles 1, 4, 0 and skips unowned 2 and 3.
            foreach (var expected in new[] { 1, 4, 0 }) {
                Run("next", "wait 1");
                Assert.Equal(expected, scene.player.currentIndexWeapon);
                Assert.True(Weapon(expected).gui_gun.activeInHierarchy);
                Assert.True(Weapon(expected).hands.activeSelf);
                // The ammo count is hidden only for weapon 0.
                Assert.Equal(expected != 0, scene.player.textAmmoCount.gameObject.activeSelf);
            }
            // Switching away hides the previous weapon's hands.
            Assert.False(Weapon(1).hands.activeSelf);
        }

        [Fact]
        public void AimHidesTheHudAndTheAkShowsItsScope()
        {
            // 2000 XP unlocks bay 2, which holds weapon 3.
            PlayerPrefs.SetInt("XP", 2000);
            Start();
            // Aiming hides the whole HUD and plays the plain aim camera state.
            Run("buy 2", "close", "wait 0.5", "aim");
            Assert.False(scene.guiHud.activeSelf);
            Assert.Equal("iam", scene.player.animatorCamera.currentStateName);
            // The first aim here ends aiming, then weapon 3 aims with its scope and the 5x zoom
            // state instead.
            Run("aim", "next", "wait 1", "aim");
            Assert.Equal(3, scene.player.currentIndexWeapon);
            Assert.True(scene.scope.activeSelf);
            Assert.False(scene.weaponPanel.activeSelf);
            Assert.Equal("zoomx5", scene.player.animatorCamera.currentStateName);
            Run("aim");
            Assert.False(scene.scope.activeSelf);
            // Leaving the scope brings back both the HUD and the weapon panel.
            Assert.True(scene.guiHud.activeSelf && scene.weaponPanel.activeSelf);
        }

        [Fact]
        public void PickupsHealToTheMaximumAndTopUpAmmo()
        {
            Start();
            Play();
            // 125 minus 65 leaves 60.
            scene.player.Damage(65, false);
            // 60 + 40 gives 100; a further 100 is capped at the 125 maximum.
            Run("pick 0 40");
            Assert.Equal("100/125", scene.player.txtHealth.text);
            Run("pick 0 100");
            Assert.Equal("125/125", scene.player.txtHealth.text);
            // An ammo pickup of 1000 fills the pistol's reserve only to 120 and switches to the
            // pistol.
            Run("pick 1 1000", "wait 1");
            Assert.Equal(120, Weapon(1).allAmmo);
            Assert.Equal(1, scene.player.currentIndexWeapon);
        }

        [Fact]
        public void PlayerHurtDiesAndComesBack()
        {
            Start();
            Play();
            ShopWeapon.addGold = 300;
            // Stands at z 26, near where the pack spawns, and waits up to 30 seconds for the bots
            // to kill the player.
            Run("move 0 0 26");
            for (int i = 0; i < 300 && scene.player.health > 0; i++) Run("wait 0.1");
            Assert.Equal("0/125", scene.player.txtHealth.text);
            Assert.False(scene.controller.enabled);
            // Death clears the held gold bonus.
            Assert.Equal(0, ShopWeapon.addGold);
            // Controls are off after death, so the move is refused and a message is printed.
            Run("move 0 0 0", "wait 1");
            Assert.Contains("the controls are off", output.ToString());
            Assert.Equal("Die", scene.player.animatorCamera.currentStateName);
            // The lose panel appears only after about two seconds of the death animation.
            Assert.False(scene.losePanel.activeSelf);
            Run("wait 1");
            Assert.True(scene.losePanel.activeSelf);
            // Replay hides the health text while the player comes back.
            Run("replay", "wait 0.3");
            Assert.False(scene.player.txtHealth.gameObject.activeSelf);
            Run("wait 2.7");
            Assert.False(scene.losePanel.activeSelf);
            Assert.Equal(125, scene.player.health);
            Assert.True(scene.player.blinking.enabled && scene.controller.enabled);
            // After coming back the player has full health, blinks, can move again and gets the
            // 300 bonus back.
            Assert.Equal(300, ShopWeapon.addGold);
            // Blinking lasts about four more seconds, then the health text returns.
            Run("wait 4.1");
            Assert.False(scene.player.blinking.enabled);
            Assert.True(scene.player.txtHealth.gameObject.activeSelf);
        }

        [Fact]
        public void BotsPatrolChaseAndTakeCover()
        {
            // Wave 4 mixes walkers, which patrol, with slow zombies, which head for the shelter
            // path.
            PlayerPrefs.SetInt("Wave", 4);
            Start();
            Run("buy 0", "close", "wait 3.1", "next", "wait 1");
            AICharacterControl Ai(Component bot) => bot.GetComponent<AICharacterControl>();
            var bots = session.LiveBots();
            Assert.All(bots.Where(b => b.name == "Zombie50_walk"), b => Assert.Equal("PatrolPath", Ai(b).target.parent.name));
            Assert.Equal("ShelterPath", Ai(bots.Single(b => b.name == "Zombie15_slowly")).target.parent.name);

            Run("look bot", "fire", "release", "wait 0.5");
            // Only the bot that was shot is below its maximum health.
            var hit = session.LiveBots().Single(b => b.health < b.maxHealth);
            var cover = hit.GetComponent<AIBotGoToShelter>();
            Assert.True(cover.enabled);
            // A hit bot turns on cover and heads for the shelter point nearest to it.
            Assert.Equal(scene.shelter.GetNearPoint(hit.transform.position), Ai(hit).target);
            // Up to 20 seconds for it to turn back on the player, then for cover to switch off.
            for (int i = 0; i < 40 && Ai(hit).target != scene.player.transform; i++) Run("wait 0.5");
            Assert.Equal(scene.player.transform, Ai(hit).target);
            for (int i = 0; i < 40 && cover.enabled; i++) Run("wait 0.5");
            Assert.False(cover.enabled);

            // Standing at (0, 0, 40) puts every bot onto chasing the player.
            Run("move 0 0 40", "wait 1");
            Assert.All(session.LiveBots(), b => Assert.Equal(scene.player.transform, Ai(b).target));
        }

        [Fact]
        public void BotsFacingThePlayerAimAndHurtHim()
        {
            Start();
            Play();
            // Standing near the pack lets the bots turn to face the player.
            Run("move 0 0 26", "wait 3");
            var aim = session.LiveBots().First().GetComponent<BotAimToTarget>();
            // A bot is aiming when it looks at the target within its maximum angle, and its
            // right-hand IK weight is raised.
            Assert.True(aim.isLookatTarget && aim.angle <= aim.maxAngle);
            Assert.True(aim.GetComponent<Animator>().GetIKPositionWeight(AvatarIKGoal.RightHand) > 0);
            for (int i = 0; i < 50 && scene.player.health == 125; i++) Run("wait 0.1");
            Assert.True(scene.player.health < 125);
            // Bot hits come in steps of 10.
            Assert.Equal(0, (125 - scene.player.health) % 10);
            // Moving far behind them ends the bots' aiming.
            Run("move 0 0 -40", "wait 0.1");
            Assert.False(aim.isLookatTarget);
        }

        [Fact]
        public void MagazineSellsWeaponsThenAmmoAndKeepsThem()
        {
            Start();
            // The magazine opens with the scene, showing 5500 gold and holding the controls off.
            Assert.Equal("5500", scene.magazine.txt_allGold.text);
            Assert.True(scene.magazine.gameObject.activeSelf);
            Assert.False(scene.controller.enabled);
            // Bay 1 is locked at the starting level.
            Run("buy 1");
            Assert.Contains("bay 1 is locked", output.ToString());
            Run("buy 0");
            Assert.Equal("4700", scene.magazine.txt_allGold.text);
            // The first buy gets the weapon for 800; a second buy on the same bay gets ammo for
            // 200, shown as 60.
            Run("buy 0");
            Assert.Equal("4500", scene.magazine.txt_allGold.text);
            Assert.Equal("60", scene.magazine.dataWeaponBay[0].text_ammo.text);
            Run("close");
            Assert.True(scene.controller.enabled && scene.hud.activeSelf);
            // The purchase, gold and ammo text come back after reloading the scene.
            Start();
            Assert.True(Weapon(1).isBuy);
            Assert.Equal("4500", scene.magazine.txt_allGold.text);
            Assert.Equal("60", scene.magazine.dataWeaponBay[0].text_ammo.text);
        }

        [Fact]
        public void ShopWeaponOpensWithHeldGoldAndSellsWeaponThenAmmo()
        {
            // Holding a bonus of 500 makes the shop open at 4500 gold.
            ShopWeapon.addGold = 500;
            Start();
            Run("close", "shop1");
            Assert.Equal("4500", scene.shopWeapon.txt_allGold.text);
            Assert.False(scene.controller.enabled);
            // The first pick buys the pistol for 800 and shows its ammo button; the second buys
            // ammo for 200.
            Run("shop1 pistol");
            Assert.Equal("3700", scene.shopWeapon.txt_allGold.text);
            Assert.True(Weapon(1).isBuy && scene.shopWeapon.dataWeaponBay[0].buyAmmo.activeSelf);
            Run("shop1 pistol");
            Assert.Equal("3500", scene.shopWeapon.txt_allGold.text);
            Assert.Equal("48", scene.shopWeapon.dataWeaponBay[0].text_ammo.text);
            Run("shop1 close");
            Assert.True(scene.controller.enabled);
        }

        [Fact]
        public void RegisterByEmail()
        {
            using (var server = new RegistrationServer()) {
                Start(server.Url);
                // A malformed address is refused and leaves the user unregistered.
                Run("register not-an-address");
                Assert.Contains("registration failed", output.ToString());
                Assert.False(AppUsers.IsRegistered);
                Run("register player@example.com");
                Assert.Contains("registered\n", output.ToString().Replace("\r", ""));
                Assert.True(AppUsers.IsRegistered);
                Assert.True(server.users.ContainsKey("player@example.com"));
                // Once registered, a further register adds no user to the server.
                Run("register other@example.com");
                Assert.Single(server.users);
            }
        }

        [Fact]
        public void RegisterThroughFacebook()
        {
            using (var server = new RegistrationServer()) {
                Start(server.Url);
                Run("fblogin fan@example.com");
                Assert.True(AppUsers.IsRegistered);
                // The Facebook login sends the email in the user's info field.
                Assert.Contains("fan@example.com", server.users["fan@example.com"]["info"]);
            }
        }

        [Fact]
        public void ScreenshotsAreNumberedAndWeaponsHide()
        {
            Start();
            // Each screenshot takes the next free number in the test folder.
            Run("screenshot", "screenshot");
            Assert.True(File.Exists(Path.Combine(folder, "Screenshot_1.png")));
            Assert.True(File.Exists(Path.Combine(folder, "Screenshot_2.png")));
            Run("weapons off");
            // Weapons off hides each weapon's gun mesh; weapons on shows it again.
            Assert.False(Weapon(0).meshRenderer_gun[0].activeSelf);
            Run("weapons on");
            Assert.True(Weapon(0).meshRenderer_gun[0].activeSelf);
        }
    }
}
