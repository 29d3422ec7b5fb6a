/*
 * Builds the whole playable scene in code under one root that stays inactive until every part is
 * wired. It returns a Scene holding the parts that Session reads and drives. Build calls the
 * builders in the order their inputs need, because each one reads fields set by earlier ones. Bot
 * and effect templates sit under an inactive Prefabs object and reach the game only through the
 * pools given them. Per-weapon data is indexed by position in WeaponNames throughout.
 */
using System.Collections.Generic;
using ObleRex.Shooter.Effects;
using ObleRex.Shooter.Managers;
using ObleRex.Shooter.SinglePlayer.Characters.Bot;
using ObleRex.Shooter.SinglePlayer.Characters.Bots.AttackBehaviours;
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;
using ObleRex.Shooter.SinglePlayer.ShopWeapons.Shop1;
using ObleRex.Shooter.SinglePlayer.Weapons;
using ObleRex.Shooter.SinglePlayer.Weapons.AnimationStatesBehaviours;
using ObleRex.Shooter.SinglePlayer.Weapons.Effects;
using ObleRex.Shooter.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Builds the game's scene in code, as the scene file would: every script in place and wired as
    /// its fields expect. Art and sound are blank placeholders.
    /// </summary>
    public class Scene
    {
        /// <summary>
        /// Layer numbers; weapons build their hit masks from these as bit flags, so an object's
        /// layer decides whose shots can hit its collider.
        /// </summary>
        public const int LayerPlayer = 8, LayerBot = 9, LayerWall = 10;
        /// <summary>
        /// The position here is the weapon index everywhere: player.weapons, Weapon.indexWeapon,
        /// the per-index tables in BuildWeapon, and shop bay i, which holds weapon i + 1.
        /// </summary>
        public static readonly string[] WeaponNames = { "knife", "pistol", "uzi", "ak", "shotgun" };

        /// <summary>
        /// Objects that Session lists in its panel line or checks before acting; hud also gates
        /// Session's taps.
        /// </summary>
        public GameObject root, hud, guiHud, weaponPanel, scope, winPanel, losePanel;
        public Player player;
        public FirstPersonController controller;
        public Camera camera;
        public GameBehavior gameBehavior;
        public Magazine magazine;
        public ShopWeapon shopWeapon;
        public GameMenu gameMenu;
        public AppUsers appUsers;
        public ScreenShot screenShot;
        public PathWayPoints patrol, shelter;
        public PoolGameObjects[] botPools;
        public PoolGameObjects bullets, flashes, hitFlashes, blood, holes;
        public Collider wall;
        /// <summary>
        /// The point 1.2 above the player's origin that every bot's BotAimToTarget is given as its
        /// target.
        /// </summary>
        public Transform chest;

        /// <summary>Destroys what the host holds, builds the scene and starts it.</summary>
        public static Scene Build(string registrationUrl, string screenshotFolder)
        {
            Host.Reset();
            var s = new Scene();
            s.root = new GameObject("Scene");
            // Kept inactive until the last step, so nothing under it is active in the hierarchy
            // while the builders are still setting fields.
            s.root.SetActive(false);
            var prefabs = Make("Prefabs", s.root.transform, Vector3.zero);
            // Stays inactive for the whole run; the objects under it serve only as the templates
            // handed to pools.
            prefabs.SetActive(false);
            s.BuildEffects(prefabs.transform);
            s.BuildHud();
            // Needs the pools from BuildEffects for the weapons' shots and the HUD objects from
            // BuildHud; BuildPaths and BuildBots follow because bots use the paths and the
            // player's chest.
            s.BuildPlayer();
            s.BuildPaths();
            s.BuildBots(prefabs.transform);
            s.BuildShops();
            s.BuildGame();
            s.BuildMenus(registrationUrl, screenshotFolder);
            s.root.SetActive(true);
            return s;
        }

        public static GameObject Make(string name, Transform parent, Vector3 position)
        {
            var go = new GameObject(name);
            // With worldPositionStays false the object takes on the parent's frame, so the
            // position is local: the chest at (0, 1.2, 0) stays 1.2 above the player wherever it
            // stands.
            go.transform.SetParent(parent, false);
            go.transform.localPosition = position;
            return go;
        }

        private static Text MakeText(string name, Transform parent, string text, bool active = true)
        {
            var t = Make(name, parent, Vector3.zero).AddComponent<Text>();
            t.text = text;
            // An inactive text is skipped by Session's screen print until something activates it.
            t.gameObject.SetActive(active);
            return t;
        }

        private static Collider AddCollider(GameObject go, Vector3 center, float radius)
        {
            // The collider gets only a centre and a radius; which weapons can hit it depends on
            // the layer of the object it is added to.
            var c = go.AddComponent<Collider>();
            c.center = center;
            c.radius = radius;
            return c;
        }

        private static AudioClip Clip(string name)
        {
            // Placeholder clip with a name and no audio data.
            return new AudioClip { name = name };
        }

        private PoolGameObjects Pool(string name, GameObject prefab)
        {
            // Each pool object sits directly under the root, and Session counts its active
            // children as the effect count.
            var pool = Make(name, root.transform, Vector3.zero).AddComponent<PoolGameObjects>();
            pool.prefab = prefab;
            return pool;
        }

        /// <summary>An effect prefab closed by a TimeManager, with one child.</summary>
        private static GameObject Effect(string name, Transform prefabs, float closeTime)
        {
            var go = Make(name, prefabs, Vector3.zero);
            // closeTime differs per effect, from 0.05 s for a muzzle flash to 2 s for a bullet.
            go.AddComponent<TimeManager>().closeTime = closeTime;
            // This single child is the one BuildEffects reaches with GetChild(0).
            Make(name + "Child", go.transform, Vector3.zero);
            return go;
        }

        private void BuildEffects(Transform prefabs)
        {
            var bullet = Effect("Bullet", prefabs, 2f);
            // Only the bullet's child gets a Rigidbody and an AmmoFly with speed 100.
            bullet.transform.GetChild(0).gameObject.AddComponent<Rigidbody>();
            bullet.transform.GetChild(0).gameObject.AddComponent<AmmoFly>().speed = 100f;
            bullets = Pool("bullets", bullet);
            flashes = Pool("flashes", Effect("Flash", prefabs, 0.05f));
            hitFlashes = Pool("hitFlashes", Effect("HitFlash", prefabs, 0.3f));
            blood = Pool("blood", Effect("Blood", prefabs, 0.5f));
            holes = Pool("holes", Effect("BulletHole", prefabs, 1f));
        }

        private void BuildHud()
        {
            // guiHud and weaponPanel are children of HUD, so hiding HUD hides both; the scope is a
            // sibling under the root and starts hidden.
            hud = Make("HUD", root.transform, Vector3.zero);
            guiHud = Make("GuiHud", hud.transform, Vector3.zero);
            MakeText("Crosshair", guiHud.transform, "+");
            weaponPanel = Make("WeaponPanel", hud.transform, Vector3.zero);
            scope = Make("Scope", root.transform, Vector3.zero);
            MakeText("ScopeView", scope.transform, "(optical sight)");
            scope.SetActive(false);
        }

        /// <summary>
        /// twoAttacks gives a queued attack1 plus attack2, used for the uzi (index 2). onceReload
        /// replaces the single 1.5 s reload with a 0.5 s onceReload state, used for the shotgun
        /// (index 4). attackLength comes from BuildWeapon's per-index table.
        /// </summary>
        private static RuntimeAnimatorController HandsController(bool twoAttacks, bool onceReload, float attackLength)
        {
            var c = new RuntimeAnimatorController();
            c.AddState("show", null, 0.3f, new StateShow());
            if (twoAttacks) {
                c.AddState("attack1", "attack1", attackLength, new StateAttak_Queue_Start(), new StateAttak_Queue_End());
                c.AddState("attack2", "attack2", attackLength, new StateAttak2());
            } else {
                c.AddState("attack1", "attack1", attackLength, new StateAttak1());
            }
            if (onceReload) {
                c.AddState("onceReload", "onceReload", 0.5f, new StateReload_Start(), new StateReload_Continue());
            } else {
                c.AddState("reload", "reload", 1.5f, new StateReload());
            }
            c.AddState("hide", "hide", 0.3f, new StateHide());
            return c;
        }

        private void BuildPlayer()
        {
            var go = Make("Player", root.transform, Vector3.zero);
            // The Player tag and layer 8 put the player inside the bots' claw mask, 1 << 8 = 256.
            go.tag = "Player";
            go.layer = LayerPlayer;
            player = go.AddComponent<Player>();
            AddCollider(go, new Vector3(0, 1, 0), 0.5f);
            controller = go.AddComponent<FirstPersonController>();
            player.characterControlMoving = controller;
            // Session reads this source's played list for its sounds line and clears it after each
            // print.
            player.shoting = go.AddComponent<AudioSource>();
            chest = Make("Chest", go.transform, new Vector3(0, 1.2f, 0)).transform;

            // The camera sits at eye height 1.6, above the chest at 1.2; weapon hands are built
            // under it, so they turn with the view.
            var cam = Make("Camera", go.transform, new Vector3(0, 1.6f, 0));
            camera = cam.AddComponent<Camera>();
            player.mainCamera = camera;
            player.noDieRuntimeAnimatorController = new RuntimeAnimatorController()
                .AddState("iam", "iam", 0.5f)
                .AddState("zoomx5", "zoomx5", 0.5f)
                .AddState("IsDamageTime", "IsDamageTime", 0.5f, new DamageCamera());
            // Of the three states, only IsDamageTime is a trigger.
            player.noDieRuntimeAnimatorController.states[2].isTrigger = true;
            // The die controller is stored on the player only; animatorCamera starts with the
            // no-die controller.
            player.dieRuntimeAnimatorController = new RuntimeAnimatorController().AddState("Die", "Die", 2f);
            player.animatorCamera = cam.AddComponent<Animator>();
            player.animatorCamera.runtimeAnimatorController = player.noDieRuntimeAnimatorController;

            player.txtHealth = MakeText("Health", hud.transform, "");
            // The ammo text starts inactive, so it is absent from the first printed screen.
            player.textAmmoCount = MakeText("Ammo", hud.transform, "", false);
            player.guiHud = guiHud;
            player.weaponPanel = weaponPanel;
            player.damageTriggers = new GameObject[0];
            // Blinking targets only the health text and starts disabled; Session prints (blinking)
            // while it is enabled.
            player.blinking = go.AddComponent<Blinking>();
            player.blinking.targets = new[] { player.txtHealth.gameObject };
            player.blinking.enabled = false;

            player.weapons = new Weapon[WeaponNames.Length];
            for (int i = 0; i < WeaponNames.Length; i++) {
                player.weapons[i] = BuildWeapon(i, cam.transform);
            }
            player.currentIndexWeapon = 0;
            // Starts on the knife: index 0 is current, its hands are the only ones active, and its
            // hands' Animator becomes animatorHands.
            player.animatorHands = player.weapons[0].hands.GetComponent<Animator>();
        }

        private Weapon BuildWeapon(int index, Transform cam)
        {
            string name = WeaponNames[index];
            var hands = Make("Hands_" + name, cam, Vector3.zero);
            hands.AddComponent<Animator>().runtimeAnimatorController =
                HandsController(index == 2, index == 4, new[] { 0.5f, 0.3f, 0.1f, 0.12f, 0.8f }[index]);
            var model = Make("Model_" + name, hands.transform, new Vector3(0.1f, -0.15f, 0.3f));
            MakeText("ModelView_" + name, model.transform, "[" + name + " in hands]");
            var muzzle = Make("Muzzle_" + name, hands.transform, new Vector3(0.1f, -0.15f, 0.5f));
            // Only the knife's hands start active, matching currentIndexWeapon 0.
            hands.SetActive(index == 0);

            // The Weapon object hangs from the player, while its hands, model and muzzle hang from
            // the camera.
            var weapon = Make("Weapon_" + name, player.transform, Vector3.zero).AddComponent<Weapon>();
            weapon.indexWeapon = index;
            weapon.hands = hands;
            weapon.meshRenderer_gun = new[] { model };
            // Only the knife's entry in the weapon panel starts active.
            weapon.gui_gun = MakeText("Gun_" + name, weaponPanel.transform, name, index == 0).gameObject;
            weapon.spawnAmmoPoint = muzzle.transform;
            // Covers the bot and wall layers: (1 << 9) | (1 << 10) = 512 + 1024 = 1536. The
            // player's own layer 8 is not in the mask.
            weapon.layerMask = new LayerMask { value = (1 << LayerBot) | (1 << LayerWall) };
            weapon.sound_shot = Clip(name + " shot");
            weapon.sound_reload = Clip(name + " reload");
            weapon.sound_getWeapon = Clip(name + " get");
            weapon.sound_getHide = Clip(name + " hide");
            // Magazine sizes by index. allAmmo is three magazines and maxAmmo ten, so the pistol
            // starts with 12 loaded, 36 in reserve and a cap of 120.
            int[] magazine = { 1, 12, 30, 30, 6 };
            weapon.ammo = weapon.maxAmmoInMagazine = magazine[index];
            weapon.allAmmo = magazine[index] * 3;
            weapon.maxAmmo = magazine[index] * 10;
            weapon.accuracy = new[] { 0f, 0.005f, 0.01f, 0.005f, 0.05f }[index];
            // Running multiplies the spread by four: the shotgun's 0.05 becomes 0.2, and the knife
            // stays at 0.
            weapon.accuracyRunnig = weapon.accuracy * 4;
            weapon.twoTypeAtatck = index == 2;
            weapon.shotGunEffect = index == 4;
            // Set on every weapon, though only the shotgun has shotGunEffect on.
            weapon.shotGunParticle = 8;
            if (index == 0) {
                // The knife is owned from the start and has infinite ammo.
                weapon.isBuy = true;
                weapon.isInfinityAmmo = true;
            }
            if (index == 3) {
                // Only the ak gets the scope object as its optical sight.
                weapon.aimOpticalPricel = scope;
            }

            var shot = weapon.gameObject.AddComponent<Shot>();
            weapon.ammoShot = shot;
            shot.soundData = new Shot.SoundData[0];
            // Body damage by index; head damage is double, so the ak does 35 and 70.
            shot.damage = new[] { 50, 20, 15, 35, 12 }[index];
            shot.damageHead = shot.damage * 2;
            shot.isKnife = index == 0;
            // The knife reaches 2.5 units and the guns 500.
            shot.maxDistanceShot = index == 0 ? 2.5f : 500f;
            shot.bloodHit = blood;
            shot.flashHit = hitFlashes;
            // The knife gets no bullet, muzzle-flash or hole pool; every weapon shares the blood
            // and hit-flash pools.
            if (index != 0) {
                shot.bullet = bullets;
                shot.flashShot = flashes;
                shot.defaultBulletHole = holes;
            }
            return weapon;
        }

        private static PathWayPoints MakePath(string name, Transform parent, params Vector3[] points)
        {
            var path = Make(name, parent, Vector3.zero).AddComponent<PathWayPoints>();
            for (int i = 0; i < points.Length; i++) {
                // Points become children in the order given.
                Make(string.Format("point0 ({0})", i), path.transform, points[i]);
            }
            return path;
        }

        private void BuildPaths()
        {
            // Patrol is a 10 by 8 rectangle spanning z 30 to 38; the shelter path's three points
            // lie nearer the player, at z 22 to 26.
            patrol = MakePath("PatrolPath", root.transform, new Vector3(-5, 0, 30), new Vector3(5, 0, 30), new Vector3(5, 0, 38), new Vector3(-5, 0, 38));
            shelter = MakePath("ShelterPath", root.transform, new Vector3(-10, 0, 22), new Vector3(10, 0, 22), new Vector3(0, 0, 26));
            var wallObject = Make("Wall", root.transform, new Vector3(8, 1, 8));
            wallObject.layer = LayerWall;
            // The wall sits on layer 10, which is in the player's weapon mask, so shots can strike
            // it.
            wall = AddCollider(wallObject, Vector3.zero, 2f);
        }

        /// <summary>A bot prefab: the same Player script as the player, driven by the bot AI.</summary>
        private GameObject BuildBot(string name, Transform prefabs, bool brave, int currentPath)
        {
            var go = Make(name, prefabs, Vector3.zero);
            // Session finds bots by this tag. The Head child is made first, so GetChild(0) reaches
            // it when Session aims with look bot head.
            go.tag = "Bot";
            go.layer = LayerBot;
            AddCollider(go, new Vector3(0, 1, 0), 0.4f);
            var head = Make("Head", go.transform, new Vector3(0, 1.7f, 0));
            head.tag = "Head";
            head.layer = LayerBot;
            AddCollider(head, Vector3.zero, 0.25f);
            var body = go.AddComponent<Rigidbody>();
            // Kinematic; it is also the one rigidbody handed to RagdollState.
            body.isKinematic = true;
            var agent = go.AddComponent<NavMeshAgent>();
            // Starts at 1.5, the Walk speed set below, so a fresh bot reports walking.
            agent.speed = 1.5f;
            agent.stoppingDistance = 1.5f;
            var animator = go.AddComponent<Animator>();
            animator.runtimeAnimatorController = new RuntimeAnimatorController()
                .AddState("Die", "Die", 1.5f, new Die())
                .AddState("attack1", "attack1", 0.6f, new StateAttak1());
            var character = go.AddComponent<ThirdPersonCharacter>();
            var ai = go.AddComponent<AICharacterControl>();

            var bot = go.AddComponent<Player>();
            bot.isDieAnimation = true;
            // The body Animator serves as the bot's hands animator, holding the Die and attack1
            // states.
            bot.animatorHands = animator;
            bot.shoting = go.AddComponent<AudioSource>();
            bot.damageTriggers = new GameObject[0];
            bot.timeManager = go.AddComponent<TimeManager>();
            bot.timeManager.closeTime = 3f;
            // Disabled at start, with a 3 s closeTime.
            bot.timeManager.enabled = false;
            bot.ragdollState = go.AddComponent<RagdollState>();
            bot.ragdollState.rigidbodies = new[] { body };

            var states = go.AddComponent<ManagerBotState>();
            states.navMeshAgent = agent;
            states.thirdPersonCharacter = character;
            // Run's speed of 3 is the threshold at which Session's Bot reports running.
            states.stateBotData = new[] {
                new ManagerBotState.StateBotData { state = ManagerBotState.State.Run, speed = 3f },
                new ManagerBotState.StateBotData { state = ManagerBotState.State.Walk, speed = 1.5f, animSpeedMultipler = 0.8f },
                new ManagerBotState.StateBotData { state = ManagerBotState.State.Crouching, speed = 0.8f, movingSpeedMultipler = 0.8f, animSpeedMultipler = 0.6f },
            };

            var bodyPoint = Make("Body", go.transform, new Vector3(0, 1.2f, 0));
            var hands = Make("Hands", go.transform, new Vector3(0, 1.3f, 0.2f));
            var aim = go.AddComponent<BotAimToTarget>();
            aim.manipulatorHands = hands.transform;
            aim.trRightHand = Make("RightHand", hands.transform, new Vector3(0.2f, 0, 0.2f)).transform;
            aim.trLeftHand = Make("LeftHand", hands.transform, new Vector3(-0.2f, 0, 0.2f)).transform;
            // Every bot aims at the player's chest, which is why BuildBots must run after
            // BuildPlayer.
            aim.trTargetPlayer = chest;
            aim.botBody = bodyPoint.transform;
            aim.traxis = go.transform;

            var claws = Make("Claws", hands.transform, Vector3.zero).AddComponent<Weapon>();
            claws.isBuy = true;
            claws.isInfinityAmmo = true;
            claws.accuracy = claws.accuracyRunnig = 0;
            claws.hands = hands;
            claws.meshRenderer_gun = new GameObject[0];
            claws.spawnAmmoPoint = Make("ClawsTip", hands.transform, new Vector3(0, 0, 0.3f)).transform;
            // Claws hit only the player layer, 1 << 8 = 256.
            claws.layerMask = new LayerMask { value = 1 << LayerPlayer };
            claws.sound_shot = Clip("claws");
            claws.ammoShot = claws.gameObject.AddComponent<Shot>();
            claws.ammoShot.isKnife = true;
            claws.ammoShot.soundData = new Shot.SoundData[0];
            // Does 10 damage to head or body within 2.5 units, the same distance as
            // minimalDistanceShooting below.
            claws.ammoShot.damage = claws.ammoShot.damageHead = 10;
            claws.ammoShot.maxDistanceShot = 2.5f;
            claws.ammoShot.bloodHit = blood;
            claws.ammoShot.flashHit = hitFlashes;
            bot.weapons = new[] { claws };

            var shooting = go.AddComponent<BotShooting>();
            shooting.botAimToTarget = aim;
            shooting.botPlayer = bot;
            shooting.minimalDistanceShooting = 2.5f;
            shooting.timeRandomShooting = 2f;
            shooting.durationPerOneShot = 0.3f;

            var moving = go.AddComponent<AIBotPathMoving>();
            var toShelter = go.AddComponent<AIBotGoToShelter>();
            moving.aiCharacterControl = ai;
            moving.findDistance = 15;
            moving.timeLostPlayer = 1;
            moving.currentPath = currentPath;
            moving.isGotoShelter = true;
            moving.aiBotGoToShelter = toShelter;
            moving.botPlayer = bot;
            moving.thirdPersonCharacter = character;
            moving.navMeshAgent = agent;
            moving.managerBotState = states;
            moving.botAimToTarget = aim;
            moving.brave = brave;
            moving.pathWayShelter = shelter;
            // The shelter path is index 0 and the patrol path index 1; only Zombie50_walk is built
            // with currentPath 1.
            moving.paths = new[] { shelter, patrol };
            moving.targetPlayer = player.transform;
            toShelter.ManagerBotState = states;
            toShelter.aiBotPathMoving = moving;
            toShelter.stopingDistance = 1f;
            // Starts disabled; Session reports taking cover while it is enabled.
            toShelter.enabled = false;
            return go;
        }

        private void BuildBots(Transform prefabs)
        {
            // BuildGame assigns these pools by index to the four named pool fields, so this order
            // matters. The two slowly kinds are built brave.
            botPools = new[] {
                Pool("poolZombies50_walk", BuildBot("Zombie50_walk", prefabs, false, 1)),
                Pool("poolZombies15_slowly", BuildBot("Zombie15_slowly", prefabs, true, 0)),
                Pool("poolZombies2_walk", BuildBot("Zombie2_walk", prefabs, false, 0)),
                Pool("poolZombies_slowly", BuildBot("Zombie_slowly", prefabs, true, 0)),
            };
        }

        private void BuildGame()
        {
            var go = Make("GameBehavior", root.transform, Vector3.zero);
            var points = Make("SpawnPoint", go.transform, Vector3.zero);
            Make("Spawn0", points.transform, new Vector3(0, 0, 30));
            Make("Spawn1", points.transform, new Vector3(25, 0, 25));
            Make("Spawn2", points.transform, new Vector3(-25, 0, 25));
            gameBehavior = go.AddComponent<GameBehavior>();
            // SpawnPoint goes on the parent of the three spawn points, which lie at z 25 to 30.
            gameBehavior.spawnPoints = points.AddComponent<SpawnPoint>();
            gameBehavior.player = player;
            // One entry per player weapon, each pointing at that weapon's Shot, so the two arrays
            // share indexes.
            gameBehavior.dataShotDamage = new GameBehavior.DataShotDamage[player.weapons.Length];
            for (int i = 0; i < player.weapons.Length; i++) {
                gameBehavior.dataShotDamage[i] = new GameBehavior.DataShotDamage { shot = player.weapons[i].ammoShot };
            }
            gameBehavior.poolZombies50_walk = botPools[0];
            gameBehavior.poolZombies15_slowly = botPools[1];
            gameBehavior.poolZombies2_walk = botPools[2];
            gameBehavior.poolZombies_slowly = botPools[3];

            gameBehavior.textWave = MakeText("WaveText", root.transform, "", false);
            gameBehavior.textWave.gameObject.AddComponent<Animator>().runtimeAnimatorController =
                new RuntimeAnimatorController().AddState("show", null, 3f);
            // The three-second show state gets endMessage OnEndAnimation; the EndAnimation on the
            // same text holds the GameBehavior object and the message OnEndAnimation_TextWave.
            gameBehavior.textWave.GetComponent<Animator>().runtimeAnimatorController.states[0].endMessage = "OnEndAnimation";
            var end = gameBehavior.textWave.gameObject.AddComponent<EndAnimation>();
            end.goReciver = go;
            end.strMessage = "OnEndAnimation_TextWave";
        }

        private void BuildShops()
        {
            var green = new Color(0, 1, 0);
            var panel = Make("Magazine", root.transform, Vector3.zero);
            magazine = panel.AddComponent<Magazine>();
            magazine.buyColor = green;
            magazine.txt_allGold = MakeText("MagazineGold", panel.transform, "");
            magazine.player = player;
            magazine.goActive = new[] { hud };
            magazine.error = Clip("error");
            // Bay i sells weapon i + 1, and ammo costs a quarter of the weapon: pistol 800/200,
            // uzi 1500/375, ak 3000/750, shotgun 2500/625.
            int[] costs = { 800, 1500, 3000, 2500 };
            // Only the pistol bay, with level 0, starts unlocked; the others carry lockLevel 1 to
            // 3, and Session refuses to buy from a locked bay.
            int[] locks = { 0, 1, 2, 3 };
            magazine.dataWeaponBay = new Magazine.DataWeaponBay[4];
            for (int i = 0; i < 4; i++) {
                string name = WeaponNames[i + 1];
                var bay = new Magazine.DataWeaponBay {
                    nameWeapon = name,
                    costWeapon = costs[i],
                    costAmmo = costs[i] / 4,
                    buyAmo = Clip("buy " + name + " ammo"),
                    isLock = locks[i] > 0,
                    indexWeapon = i + 1,
                    lockLevel = locks[i],
                };
                bay.ico = Make("Bay_" + name, panel.transform, Vector3.zero).AddComponent<Image>();
                bay.icoLock = Make("Lock_" + name, panel.transform, Vector3.zero).AddComponent<Image>();
                // A bay shows either its icon or its lock icon, never both.
                bay.ico.gameObject.SetActive(!bay.isLock);
                bay.icoLock.gameObject.SetActive(bay.isLock);
                bay.buyWeapon = MakeText("Price_" + name, bay.ico.transform, bay.costWeapon.ToString());
                bay.text_ammo = MakeText("BayAmmo_" + name, bay.ico.transform, "", false);
                magazine.dataWeaponBay[i] = bay;
            }

            var shop = Make("ShopWeapon", root.transform, Vector3.zero);
            // This second shop starts hidden, while the Magazine panel above starts shown;
            // Session's shop1 command activates it.
            shop.SetActive(false);
            shopWeapon = shop.AddComponent<ShopWeapon>();
            shopWeapon.buyColor = green;
            shopWeapon.txt_allGold = MakeText("ShopGold", shop.transform, "");
            shopWeapon.player = player;
            shopWeapon.goActive = new[] { hud };
            shopWeapon.dataWeaponBay = new ShopWeapon.DataWeaponBay[4];
            for (int i = 0; i < 4; i++) {
                string name = WeaponNames[i + 1];
                // These bays have no lock fields, so all four weapons are offered.
                var bay = new ShopWeapon.DataWeaponBay {
                    nameWeapon = name,
                    buyAmo = Clip("buy " + name + " ammo"),
                    indexWeapon = i + 1,
                    myPlayer = player,
                    costWeapon = costs[i],
                    costAmmo = costs[i] / 4,
                };
                bay.ico = Make("ShopBay_" + name, shop.transform, Vector3.zero).AddComponent<Image>();
                bay.text_ammo = MakeText("ShopAmmo_" + name, bay.ico.transform, "");
                bay.buyWeapon = MakeText("ShopBuy_" + name, bay.ico.transform, "buy " + bay.costWeapon).gameObject;
                // The ammo button text starts inactive.
                bay.buyAmmo = MakeText("ShopBuyAmmo_" + name, bay.ico.transform, "ammo " + bay.costAmmo, false).gameObject;
                shopWeapon.dataWeaponBay[i] = bay;
            }
        }

        private void BuildMenus(string registrationUrl, string screenshotFolder)
        {
            var menu = Make("GameMenu", root.transform, Vector3.zero);
            gameMenu = menu.AddComponent<GameMenu>();
            winPanel = Make("WinPanel", menu.transform, Vector3.zero);
            MakeText("WinTitle", winPanel.transform, "Wave cleared! Gold earned:");
            gameMenu.textGold = MakeText("WinGold", winPanel.transform, "");
            // Both end panels start hidden; Session's replay command works only while the lose
            // panel is shown.
            winPanel.SetActive(false);
            losePanel = Make("LosePanel", menu.transform, Vector3.zero);
            MakeText("LoseTitle", losePanel.transform, "You died. Replay?");
            losePanel.SetActive(false);
            gameMenu.winPanel = winPanel;
            gameMenu.losePanel = losePanel;

            appUsers = Make("AppUsers", root.transform, Vector3.zero).AddComponent<AppUsers>();
            appUsers.url = registrationUrl;

            screenShot = Make("ScreenShot", root.transform, Vector3.zero).AddComponent<ScreenShot>();
            screenShot.path = screenshotFolder;
            var models = new List<GameObject>();
            // Gathers the model objects of all five weapons, so the screenshot's weapon toggle
            // covers every weapon.
            foreach (var weapon in player.weapons) {
                models.AddRange(weapon.meshRenderer_gun);
            }
            screenShot.goWeapons = models.ToArray();
            screenShot.stateWeapons = true;
        }
    }
}
