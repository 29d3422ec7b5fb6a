/*
 * Holds health, weapons and ammo for one character and serves both the player and bots, which the
 * code tells apart by the Player and Bot tags. Input handlers such as OnBtnDownShot,
 * OnBtnReloadClick and OnBtnNextWeapon mostly set bools on the hands Animator. Separate On...
 * callbacks do the actual work: raycast shots, ammo counting, magazine refills and weapon swaps,
 * keeping the ammo label in step. Damage lowers health, raises OnEventDamage for listeners such as
 * AIBotPathMoving and starts death handling. A player death is undone by Replay, which also
 * switches on a blinking period of invulnerability that Update times.
 */
using UnityEngine;
using ObleRex.Shooter.SinglePlayer.Weapons;
using UnityEngine.UI;
using ObleRex.Shooter.Managers;
using ObleRex.Shooter.Effects;
using ObleRex.Shooter.SinglePlayer.Characters.Bot;
using ObleRex.Shooter.SinglePlayer.ShopWeapons.Shop1;

namespace ObleRex.Shooter.SinglePlayer.Characters.FirstPerson
{
    public class Player : MonoBehaviour
    {
        /// <summary>
        /// Handlers receive the damaged Player and the raw damage amount, before health is clamped
        /// at zero.
        /// </summary>
        public delegate void DelegateDamage(Player player, int valueDamage);
        public event DelegateDamage OnEventDamage;
        public int countDieBot = 10;
        public int health = 125;
        public int maxHealth = 125;
        /// <summary>
        /// The same format serves both the health label and the ammo label, e.g. "12/40".
        /// </summary>
        private const string m_healthTemp = "{0}/{1}";
        public Animator uHudCamera;
        public Animator animatorCamera;
        public Animator animatorHands;
        public TimeManager timeManager;
        public int currentIndexWeapon;
        public Weapon[] weapons;
        public Text textAmmoCount;
        public GameObject weaponPanel;
        private bool isShot;
        private bool isSingleShotUzi;
        private bool isSingleShotMashinegun;
        public string stateAttack1 = "attack1";
        public string stateAttack2 = "attack2";

        public string stateReload = "reload";
        public string stateHide = "hide";
        public string stateAIM = "iam";
        public string stateAIMzoom = "zoomx5";
        public string stateDamageTime = "IsDamageTime";
        public string stateOnceReload = "onceReload";
        [System.NonSerialized]
        public string stateDie = "Die";

        [HideInInspector]
        public bool isDeath = false;
        public bool isPressBtnShot;
        public bool isRunig;
        public AudioSource shoting;

        private bool isHiding;
        private bool isShowing;

        private float newSpeed;
        private float lastReachTime;
        private float lastRemoveTime;
        private int indexNextWeapon;
        private int lastAddGold;
        private float lastBlinkingTime = 0;
        private static float lastTime;

        public Behaviour characterControlMoving;
        public RagdollState ragdollState;
        public bool isDieAnimation;
        public Blinking blinking;

        public Text txtHealth;
        public Camera mainCamera;
        public GameObject guiHud;
        public RuntimeAnimatorController dieRuntimeAnimatorController;
        public RuntimeAnimatorController noDieRuntimeAnimatorController;
        public GameObject[] damageTriggers;
        private bool isHeadShot;

        public bool isStartShotingAnimation;

        void Start() {
            // Every weapon shares the one shoting AudioSource, and only the weapon whose
            // indexWeapon equals currentIndexWeapon stays active.
            for (int i = 0; i < weapons.Length; i++) {
                weapons[i].audioSource = shoting;

                if (weapons[i].indexWeapon != currentIndexWeapon) {
                    weapons[i].SetActive(false, textAmmoCount);
                }
            }
            UpdateHealth();
            // Only the object tagged Player subscribes to the menu's replay event, so bots never
            // run Replay.
            if (this.CompareTag("Player")) {
                GameMenu.Instance.OnReplaySuccess += Replay;
            }


        }

        public void StartAnimationState_DamageCamera() {

        }
        public void EndAnimationState_DamageCamera() {

        }
        void Update() {


            // While blinking is on, lastBlinkingTime counts up and switches blinking off after 7
            // s, then resets so the next period starts at zero. Damage ignores hits for that whole
            // time.
            if ((blinking != null) && blinking.enabled) {
                lastBlinkingTime += Time.deltaTime;
                if (lastBlinkingTime > 7) {
                    lastBlinkingTime = 0;
                    blinking.enabled = false;
                }
                return;
            }
        }

        private void Replay() {
            // Restores a fixed 125 health, starts the blinking invulnerability, puts the camera
            // back on its alive controller and gives back the gold bonus that Damage set aside at
            // death.
            health = 125;
            UpdateHealth();
            blinking.enabled = true;
            SatMainPlayer(true);
            isDeath = false;
            characterControlMoving.enabled = true;
            ShopWeapon.addGold = lastAddGold;
        }

        private void OnDead() {
            GameMenu.Instance.OnEnd(false, -1, 0);
        }

        private void SatMainPlayer(bool state) {
            characterControlMoving.enabled = state;
            characterControlMoving.enabled = state;
            if (animatorCamera) {
                if (state) {
                    // The die and alive controllers are swapped only when needed. The bools are
                    // written again after the swap so that the newly assigned controller has them
                    // too.
                    if (animatorCamera.runtimeAnimatorController != noDieRuntimeAnimatorController) {
                        animatorCamera.SetBool(stateDie, false);
                        animatorCamera.runtimeAnimatorController = noDieRuntimeAnimatorController;
                    }
                    animatorCamera.SetBool(stateDie, false);
                    animatorCamera.SetBool(stateDamageTime, false);
                } else {
                    if (animatorCamera.runtimeAnimatorController != dieRuntimeAnimatorController) {
                        animatorCamera.SetBool(stateDamageTime, false);
                        animatorCamera.runtimeAnimatorController = dieRuntimeAnimatorController;
                    }
                    animatorCamera.SetBool(stateDamageTime, false);
                    animatorCamera.SetBool(stateDie, true);
                }
            }
        }

        private void UpdateHealth() {
            if (txtHealth != null) {
                txtHealth.text = string.Format(m_healthTemp, health, maxHealth);
            }
        }

        public void SetDamageTriggers(bool state) {
            foreach (var trigger in damageTriggers) {
                if (trigger != null) {
                    trigger.SetActive(state);
                }
            }
        }

        /// <summary>
        /// Turns a dying bot into an inert body: AI, navigation, collider and damage triggers go
        /// off and the Rigidbody becomes kinematic. isDeath is set here for bots because Damage
        /// sets it only for the player.
        /// </summary>
        public void OnStartDieBot_StateBehavior() {
            GetComponent<AICharacterControl>().enabled = false;
            isDeath = true;
            GetComponent<NavMeshAgent>().enabled = false;
            GetComponent<Collider>().enabled = false;
            SetDamageTriggers(false);
            GetComponent<Rigidbody>().isKinematic = true;


        }
        public void OnEndDieBot_StateBehavior() {
            animatorHands.enabled = false;
            // Reports the kill together with the head-shot flag that Damage stored when health
            // reached zero.
            GameBehavior.thisGameBehavior.OnKillOneZombee(transform, isHeadShot);
            if (timeManager) {
                timeManager.enabled = true;
            }
        }

        public void Damage(int damage, bool isHeadShot) {
            // Hits during blinking are ignored completely, before health or the event is touched.
            if ((blinking != null) && blinking.enabled) {
                return;
            }
            health -= damage;

            if (OnEventDamage != null) {
                OnEventDamage(this, damage);
            }
            // Health is clamped after the event, so listeners can still read a negative value: 10
            // health and 25 damage reaches -15, then 0.
            if (health < 0) {
                health = 0;
            }

            if (this.CompareTag("Bot")) {
                if (health <= 0) {
                    this.isHeadShot = isHeadShot;
                    if (ragdollState) {
                        ragdollState.state = true;
                    }

                    if (isDieAnimation) {
                        animatorHands.SetBool(stateDie, true);

                    }
                }

            } else if (this.CompareTag("Player")) {
                // For the player the health drop above has already been applied; this return skips
                // only the death and hurt handling and the label update.
                if (isDeath || blinking.enabled) {
                    return;
                }
                if (health <= 0) {
                    isDeath = true;
                    SatMainPlayer(false);
                    if (animatorCamera) {
                        animatorCamera.SetBool(stateDamageTime, false);
                        animatorCamera.SetBool(stateDie, true);
                    }
                    characterControlMoving.enabled = false;
                    // The gold bonus is zeroed while the player is dead and kept in lastAddGold so
                    // that Replay can restore it.
                    lastAddGold = ShopWeapon.addGold;
                    ShopWeapon.addGold = 0;
                    if (isDieAnimation) {
                        animatorHands.SetBool(stateDie, true);

                    } else {
                        if (ragdollState) {
                            ragdollState.state = true;
                        }
                    }
                    // OnDead ends the game through GameMenu after a 2 s delay.
                    Invoke("OnDead", 2);
                } else {
                    // A player who survives the hit only fires the camera's damage trigger.
                    animatorCamera.SetTrigger(stateDamageTime);
                }
            }

            UpdateHealth();
        }



        public void PlayerPause(bool state) {
            characterControlMoving.enabled = !state;
        }

        public void PickItem(int indexWeapon, int count) {
            // Index 0 means a med kit whose count is health points; any other index is a weapon's
            // indexWeapon and the count is ammo.
            if (indexWeapon == 0) {
                PickMedKit(count);
            } else {
                AddAmmo(indexWeapon, count);
            }
        }

        public void PickMedKit(int count) {
            health += count;
            // Health is capped at maxHealth: 100 health plus 50 gives 125 with the default
            // maximum.
            if (health > maxHealth)
                health = maxHealth;

            UpdateHealth();
        }

        public void OnBeginAttack1() {
            BeginAttack();
        }

        public void OnEndAttack1() {
            EndAttack();
        }

        public void OnBeginAttack2() {
            BeginAttack();
        }

        public void OnEndAttack2() {
            EndAttack();
        }

        public void OnBeginReload() {            
            Weapon weapon = GetCurrentWeapon();            
            weapon.PlayReload();
        }

        private void UpdateStrAmmo(Weapon weapon) {
            textAmmoCount.text = string.Format(m_healthTemp, weapon.ammo, weapon.allAmmo);
        }

        private void CalculateWeaponInMagazine(Weapon weapon) {
            // Moves reserve rounds into the magazine up to its size. With 30 per magazine, 12
            // loaded and 40 in reserve, 18 rounds move, leaving 30 loaded and 22 in reserve. With
            // only 10 in reserve, the magazine ends at 22 and the reserve at 0.
            if (weapon.ammo >= weapon.maxAmmoInMagazine) {
                return;
            } else {
                if (weapon.ammo < weapon.maxAmmoInMagazine) {
                    if (weapon.allAmmo == weapon.maxAmmoInMagazine) {
                        weapon.allAmmo -= weapon.maxAmmoInMagazine - weapon.ammo;
                        weapon.ammo = weapon.maxAmmoInMagazine;
                    } else {
                        int minusAmmo = (weapon.maxAmmoInMagazine - weapon.ammo);
                        if (minusAmmo <= weapon.allAmmo) {
                            weapon.allAmmo -= minusAmmo;
                            weapon.ammo += minusAmmo;
                        } else {
                            weapon.ammo += weapon.allAmmo;
                            weapon.allAmmo = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// After the refill, shooting resumes at once if the fire button is still held, and
        /// clearing stateReload lets the hands animator leave the reload state.
        /// </summary>
        public void OnEndReload() {
            Weapon weapon = GetCurrentWeapon();
            CalculateWeaponInMagazine(weapon);
            textAmmoCount.transform.gameObject.SetActive(!weapon.isInfinityAmmo);
            UpdateStrAmmo(weapon);
            weapon.SaveAmmo();
            if (isPressBtnShot) {
                OnBtnDownShot();
            }
            if (weapon.ammoShot.arbaletRowEffect) {
                weapon.spawnAmmoPoint.gameObject.SetActive(true);
            }

            animatorHands.SetBool(stateReload, false);
        }

        public void OnBeginShow() {
            isShowing = true;
        }

        public void OnEndShow() {
            isShowing = false;
        }

        public void OnBeginHide() {
            isHiding = true;
        }

        /// <summary>
        /// Completes a weapon switch: the old weapon and its hands are hidden, and animatorHands is
        /// taken from the next weapon's hands before currentIndexWeapon changes. The ammo label
        /// then shows the new weapon's count, or is hidden for infinite ammo.
        /// </summary>
        public void OnEndHide() {
            isHiding = false;

            weapons[FindIndexWeapon(currentIndexWeapon)].SetActive(false, textAmmoCount);
            weapons[FindIndexWeapon(currentIndexWeapon)].hands.SetActive(false);

            animatorHands = weapons[FindIndexWeapon(indexNextWeapon)].hands.GetComponent<Animator>();
            weapons[FindIndexWeapon(indexNextWeapon)].hands.SetActive(true);

            currentIndexWeapon = indexNextWeapon;

            Weapon currentWeapon = weapons[FindIndexWeapon(currentIndexWeapon)];
            currentWeapon.SetActive(true, textAmmoCount);
            textAmmoCount.transform.gameObject.SetActive(!currentWeapon.isInfinityAmmo);
            UpdateStrAmmo(currentWeapon);
        }

        /// <summary>
        /// Loads one round per call. stateOnceReload is cleared when the reserve is empty, when the
        /// magazine is full, or when a held fire button turns the reload into a shot.
        /// </summary>
        public void OnEndGetOneAmmo() {
            Weapon weapon = GetCurrentWeapon();
            if (weapon.allAmmo > 0) {
                int diff = weapon.maxAmmoInMagazine - weapon.ammo;
                if (diff > 0) {
                    weapon.allAmmo--;
                    weapon.ammo++;
                    textAmmoCount.transform.gameObject.SetActive(!weapon.isInfinityAmmo);
                    UpdateStrAmmo(weapon);
                    weapon.SaveAmmo();
                    if (isPressBtnShot) {
                        OnBtnDownShot();
                        animatorHands.SetBool(stateOnceReload, false);
                    }
                }
            } else {
                animatorHands.SetBool(stateOnceReload, false);
            }
            if (weapon.ammo >= weapon.maxAmmoInMagazine) {
                animatorHands.SetBool(stateOnceReload, false);
            }
        }

        /// <summary>
        /// Maps a weapon's indexWeapon to its array slot by linear search. It logs and returns -1
        /// when nothing matches, and callers index weapons with the result directly.
        /// </summary>
        public int FindIndexWeapon(int indexWeapon) {
            for (int i = 0, l = weapons.Length; i < l; i++) {
                if (weapons[i].indexWeapon == indexWeapon) {
                    return i;
                }
            }
            Debug.Log("err get currentIndexWeapon");
            return -1;
        }

        public Weapon GetCurrentWeapon() {
            return weapons[FindIndexWeapon(currentIndexWeapon)];
        }

        public Transform GetCurrentAmmoSpawnPoint() {
            return weapons[FindIndexWeapon(currentIndexWeapon)].spawnAmmoPoint;
        }

        /// <summary>
        /// True while a show or hide is in progress; ammo pickups and aiming are ignored during
        /// that time.
        /// </summary>
        private bool IsBlockWeapon() {
            return isShowing || isHiding;
        }

        public void AddAmmo(int indexWeapon, int addAmmo) {
            if (IsBlockWeapon()) {
                return;
            }
            Weapon currentWeapon = GetCurrentWeapon();

            Weapon weapon = weapons[FindIndexWeapon(indexWeapon)];
            // The reserve is capped at maxAmmo, so any picked-up rounds beyond it are lost.
            weapon.allAmmo += addAmmo;
            if (weapon.allAmmo > weapon.maxAmmo) {
                weapon.allAmmo = weapon.maxAmmo;
            }
            // OnBtnReloadClick reloads the weapon in hand, so it runs only for that weapon's ammo.
            if (weapon == currentWeapon && weapon.ammo < weapon.maxAmmoInMagazine && weapon.allAmmo > 0) {
                OnBtnReloadClick();
            }
            weapon.PlayGetWeapon();
            if (indexNextWeapon >= weapons.Length) {
                indexNextWeapon = 0;
                Debug.Log("Err. indexNextWeapon >= weapons.Length");
            }
            // Picking up ammo also switches to that weapon: indexNextWeapon is set and the hide
            // state starts, and OnEndHide completes the switch.
            indexNextWeapon = indexWeapon;
            animatorHands.SetBool(stateHide, true);
        }

        private void BeginAttack() {
            isStartShotingAnimation = true;
            Weapon weapon = GetCurrentWeapon();
            Ray ray;
            // Shots go through the centre of the screen when a camera is set, and otherwise along
            // the spawn point's forward direction.
            if (mainCamera != null) {

                Vector2 uiPoint = new Vector2(Screen.width / 2f, Screen.height / 2f);
                ray = mainCamera.ScreenPointToRay(uiPoint);

            } else {
                ray = new Ray(weapon.spawnAmmoPoint.position, weapon.spawnAmmoPoint.forward);
            }

            Vector3 mainRayDirection = ray.direction;

            if (weapon.shotGunEffect) {
                // Each pellet gets its own random jitter, so the shotGunParticle rays spread
                // independently. Running widens the range to ±accuracyRunnig on each axis.
                for (int i = 0; i < weapon.shotGunParticle; i++) {
                    Vector3 accuracyVector = mainRayDirection;
                    if (isRunig) {
                        accuracyVector.x += UnityEngine.Random.Range(-weapon.accuracyRunnig, weapon.accuracyRunnig);
                        accuracyVector.y += UnityEngine.Random.Range(-weapon.accuracyRunnig, weapon.accuracyRunnig);
                        accuracyVector.z += UnityEngine.Random.Range(-weapon.accuracyRunnig, weapon.accuracyRunnig);
                    } else {
                        accuracyVector.x += UnityEngine.Random.Range(-weapon.accuracy, weapon.accuracy);
                        accuracyVector.y += UnityEngine.Random.Range(-weapon.accuracy, weapon.accuracy);
                        accuracyVector.z += UnityEngine.Random.Range(-weapon.accuracy, weapon.accuracy);
                    }
                    // The random vector is built on top of mainRayDirection and then added to it
                    // again, so the base direction is counted twice before the jitter.
                    ray.direction = mainRayDirection + accuracyVector;
                    weapon.ammoShot.OnShot(ray, weapon.audioSource, weapon.spawnAmmoPoint, weapon.layerMask.value);
                }
            } else {
                // As in the shotgun loop, the sum contains the base direction twice. The
                // Ray.direction setter normalizes it, so ±accuracy per axis tilts the shot about
                // half as far as it would if added to a single unit direction.
                Vector3 accuracyVector = ray.direction;
                if (isRunig) {
                    accuracyVector.x += UnityEngine.Random.Range(-weapon.accuracyRunnig, weapon.accuracyRunnig);
                    accuracyVector.y += UnityEngine.Random.Range(-weapon.accuracyRunnig, weapon.accuracyRunnig);
                    accuracyVector.z += UnityEngine.Random.Range(-weapon.accuracyRunnig, weapon.accuracyRunnig);
                } else {
                    accuracyVector.x += UnityEngine.Random.Range(-weapon.accuracy, weapon.accuracy);
                    accuracyVector.y += UnityEngine.Random.Range(-weapon.accuracy, weapon.accuracy);
                    accuracyVector.z += UnityEngine.Random.Range(-weapon.accuracy, weapon.accuracy);
                }
                ray.direction = mainRayDirection + accuracyVector;
                weapon.ammoShot.OnShot(ray, weapon.audioSource, weapon.spawnAmmoPoint, weapon.layerMask.value);
            }                        
            // PlayShot runs once per attack, even when several pellets were fired.
            weapon.PlayShot();

        }


        private void EndAttack() {
            isStartShotingAnimation = false;
            Weapon weapon = GetCurrentWeapon();
            // Infinite-ammo weapons use up nothing and clear both attack bools after every shot.
            if (weapon.isInfinityAmmo) {
                animatorHands.SetBool(stateAttack1, false);
                animatorHands.SetBool(stateAttack2, false);
                return;
            }

            weapon.ammo--;
            // An empty magazine stops the attack and starts a reload. Otherwise the attack bools
            // stay set until OnBtnUpShot clears them.
            if (weapon.ammo <= 0) {
                weapon.ammo = 0;
                if (textAmmoCount) {
                    textAmmoCount.transform.gameObject.SetActive(!weapon.isInfinityAmmo);
                    UpdateStrAmmo(weapon);
                }
                animatorHands.SetBool(stateAttack1, false);
                animatorHands.SetBool(stateAttack2, false);
                OnBtnReloadClick();
            } else {
                if (textAmmoCount) {
                    textAmmoCount.transform.gameObject.SetActive(!weapon.isInfinityAmmo);
                    UpdateStrAmmo(weapon);
                }
            }

            weapon.SaveAmmo();

            isStartShotingAnimation = false;
        }

        public void SetNoWeapon() {
            foreach (Weapon weapon in weapons) {
                weapon.SetActive(false, textAmmoCount);
            }
        }

        public void OnBtnNextWeapon() {
            if (isDeath)
                return;

            // Clearing both flags lets a switch start even in the middle of another show or hide.
            isShowing = false;
            isHiding = false;
            // Weapon index values are treated as 0 to Length-1: the next index wraps at
            // weapons.Length and is then resolved through FindIndexWeapon.
            indexNextWeapon = currentIndexWeapon;
            indexNextWeapon++;
            if (indexNextWeapon >= weapons.Length) {
                indexNextWeapon = 0;
            }
            bool swap = false;
            // Unbought weapons are skipped by searching forward from the next index, then again
            // from 0. With 4 weapons, current 2 and weapon 3 unbought, the switch goes to weapon 0
            // if it is bought.
            if (!weapons[FindIndexWeapon(indexNextWeapon)].isBuy) {
                for (int i = indexNextWeapon; i < weapons.Length; i++) {
                    if (weapons[FindIndexWeapon(i)].isBuy) {
                        indexNextWeapon = i;
                        swap = true;
                        break;
                    }
                }
                if (!swap) {
                    for (int i = 0; i < weapons.Length; i++) {
                        if (weapons[FindIndexWeapon(i)].isBuy) {
                            indexNextWeapon = i;
                            swap = true;
                            break;
                        }
                    }
                }
            } else {
                swap = true;
            }

            if (swap) {
                animatorHands.SetBool(stateHide, true);
                isHiding = true;
            }
        }

        public void OnBtnAimClick() {
            if (isDeath)
                return;

            if (IsBlockWeapon()) {
                return;
            }

            // characterControlMoving must implement IController. Its AIM flag drives the HUD, the
            // hands and the camera aim states together.
            IController controller = characterControlMoving as IController;


            controller.AIM = !controller.AIM;
            guiHud.SetActive(!controller.AIM);
            animatorHands.SetBool(stateAIM, controller.AIM);
            // Weapons with an optical sight show it and hide the weapon panel, and the camera uses
            // the zoom state instead of the plain aim state.
            if (weapons[FindIndexWeapon(currentIndexWeapon)].aimOpticalPricel) {
                weapons[FindIndexWeapon(currentIndexWeapon)].aimOpticalPricel.SetActive(controller.AIM);
                weaponPanel.SetActive(!controller.AIM);

                if (animatorCamera) {
                    animatorCamera.SetBool(stateAIMzoom, controller.AIM);
                }
            } else {
                if (animatorCamera) {
                    animatorCamera.SetBool(stateAIM, controller.AIM);
                }
            }
        }

        public void OnBtnReloadClick() {
            if (isDeath)
                return;
            Weapon weapon = GetCurrentWeapon();


            // Nothing happens with an empty reserve or with infinite ammo. Shotgun weapons also
            // set stateOnceReload for the one-round-at-a-time reload.
            if (weapon.allAmmo > 0 && !weapon.isInfinityAmmo) {
                animatorHands.SetBool(stateReload, true);

                if (weapon.shotGunEffect) {
                    animatorHands.SetBool(stateOnceReload, true);
                }
            }
        }

        public void OnBtnDownShot() {
            if (isDeath)
                return;
            isPressBtnShot = true;
            Weapon weapon = GetCurrentWeapon();
            // An empty magazine turns the press into a reload request. isPressBtnShot stays set,
            // so shooting resumes when the reload ends.
            if (weapon.ammo <= 0 && !weapon.isInfinityAmmo) {
                OnBtnReloadClick();
                return;
            }
            if (weapon.twoTypeAtatck) {
                // Range(0, 10) yields 0–9, so attack1 gets 6–9 (4 in 10) and attack2 gets 0–5 (6
                // in 10).
                if (UnityEngine.Random.Range(0, 10) > 5) {
                    animatorHands.SetBool(stateAttack1, true);
                } else {
                    animatorHands.SetBool(stateAttack2, true);
                }
            } else {
                animatorHands.SetBool(stateAttack1, true);
            }

        }

        public void OnBtnUpShot() {
            // Both attack bools are cleared because either one may have been chosen on the press.
            isPressBtnShot = false;
            animatorHands.SetBool(stateAttack1, false);
            animatorHands.SetBool(stateAttack2, false);
        }
    }
}
