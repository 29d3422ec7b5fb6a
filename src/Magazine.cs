/*
 * Runs the weapon shop screen. On start it seeds gold, then for each DataWeaponBay finds the
 * matching weapon on player, restores its bought state and ammo, and unlocks the bay by cheat flag
 * or player level. Opening the shop makes it active, pauses the player and hides the goActive
 * objects; closing reverses all three. A panel click hands off to that bay's OnBuy, which spends
 * gold through AchievementsManager on either the weapon or, once it is owned, a magazine of ammo,
 * after which the gold label is refreshed.
 */
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;
using UnityEngine;
using UnityEngine.UI;

public class Magazine : MonoBehaviour
{
    public bool isMoneyCheat;
    public bool isWeaponsCheat;
    public Color buyColor;
    public Text txt_allGold;
    public Player player;
    public GameObject[] goActive;
    public AudioClip error;
    public DataWeaponBay[] dataWeaponBay;
    private void Start()
    {
        if (isMoneyCheat)
        {
            AchievementsManager.AddGold(1000000);
        }
        // A zero balance, including a fresh save, is topped up with 5500 starting gold, and the
        // label is written directly to match.
        if (AchievementsManager.CurrentGold == 0)
        {
            AchievementsManager.AddGold(5500);
            txt_allGold.text = "5500";
        }
        else
        {
            txt_allGold.text = AchievementsManager.CurrentGold.ToString();
        }
        for (var i = 0; i < dataWeaponBay.Length; i++)
        {
            var nowBay = dataWeaponBay[i];
            // indexWeapon is resolved through FindIndexWeapon rather than used directly as the
            // position in player.weapons.
            var weapon = player.weapons[player.FindIndexWeapon(nowBay.indexWeapon)];
            weapon.LoadBuyWeapon();
            if (weapon.isBuy)
            {
                nowBay.ico.color = buyColor;
                weapon.PlayReload();
                nowBay.buyWeapon.text = nowBay.costAmmo.ToString();
                if (nowBay.text_ammo)
                {
                    nowBay.text_ammo.gameObject.SetActive(true);

                }
                weapon.LoadAmmo();
                if (nowBay.text_ammo)
                {
                    // Shows loaded plus reserve rounds, for example 30 in the magazine and 90
                    // spare shows 120.
                    nowBay.text_ammo.text = (weapon.ammo + weapon.allAmmo).ToString();
                }
            }
            if (isWeaponsCheat)
            {
                if (nowBay.isLock)
                {
                    nowBay.isLock = false;
                    nowBay.icoLock.gameObject.SetActive(false);
                    nowBay.ico.gameObject.SetActive(true);
                }
            }
            else if(nowBay.isLock && AchievementsManager.CurrentLvl >= nowBay.lockLevel)
            {
                nowBay.isLock = false;
                nowBay.icoLock.gameObject.SetActive(false);
                nowBay.ico.gameObject.SetActive(true);
            }
        }
        StateMagazine(true);
    }
    public void OnClickPanel(int indexPanel)
    {
        // indexPanel indexes dataWeaponBay directly; the label is refreshed afterward because
        // OnBuy may have spent gold.
        dataWeaponBay[indexPanel].OnBuy(buyColor, player,error);
        txt_allGold.text = AchievementsManager.CurrentGold.ToString();
    }
    public void OnClickBtnClose()
    {
        StateMagazine(false);
    }
    /// <summary>
    /// true shows the shop, pauses the player and hides every goActive object; false does the
    /// opposite.
    /// </summary>
    private void StateMagazine(bool state)
    {
        gameObject.SetActive(state);
        player.PlayerPause(state);
        foreach (var go in goActive)
        {
            go.SetActive(!state);
        }
    }
    private class DataWeapon
    {
        int idWeapon;
        int ammo;
    }
    /// <summary>
    /// Serializable so each bay's prices, icons and lock level can be set in the Inspector.
    /// </summary>
    [System.Serializable]
    public class DataWeaponBay
    {
        public string nameWeapon;
        public Image ico;
        public Image icoLock;
        public int costWeapon = 800;
        public int costAmmo = 800;
        public AudioClip buyAmo;
        public bool isLock;
        public int indexWeapon;
        public Text text_ammo;
        public Text buyWeapon;
        public int lockLevel;
        public void OnBuy(Color buyColor, Player player, AudioClip error)
        {
            // Stays true unless one purchase branch completes, in which case the error clip is
            // played instead of a purchase sound.
            bool playerError = true;
            var weapon = player.weapons[player.FindIndexWeapon(indexWeapon)];
            weapon.LoadBuyWeapon();
            if (weapon.isBuy)
            {
                // Allowed when gold exactly covers the price, for example 800 gold with costAmmo
                // 800 leaves 0; a bay without text_ammo never sells ammo.
                if (AchievementsManager.CurrentGold - costAmmo >= 0 && text_ammo)
                {
                    AchievementsManager.RemoveGold(costAmmo);
                    // A magazine's worth goes to reserve first, then the magazine is topped up
                    // from it: max 30, ammo 10, allAmmo 5 becomes allAmmo 35, then needAmmo 20
                    // leaves allAmmo 15 and ammo 30.
                    weapon.allAmmo += weapon.maxAmmoInMagazine;
                    // The same round count feeds all three ammo achievement counters.
                    AchievementsManager.AddProgress("Ammo100", weapon.maxAmmoInMagazine);
                    AchievementsManager.AddProgress("Ammo1000", weapon.maxAmmoInMagazine);
                    AchievementsManager.AddProgress("Ammo10000", weapon.maxAmmoInMagazine);
                    var needAmmo = weapon.maxAmmoInMagazine - weapon.ammo;
                    if (needAmmo > 0)
                    {
                        weapon.allAmmo -= needAmmo;
                        weapon.ammo += needAmmo;
                    }
                    text_ammo.gameObject.SetActive(true);
                    text_ammo.text = (weapon.ammo + weapon.allAmmo).ToString();
                    weapon.SaveAmmo();
                    weapon.audioSource.clip = buyAmo;
                    weapon.audioSource.Play();
                    playerError = false;
                }
            }
            else if (AchievementsManager.CurrentGold - costWeapon >= 0)
            {
                AchievementsManager.RemoveGold(costWeapon);
                weapon.isBuy = true;
                weapon.SaveBuyWeapon();
                // The progress key is built from the bay's index, for example Gun3 for indexWeapon
                // 3.
                AchievementsManager.AddProgress("Gun" + indexWeapon.ToString(), 1);
                ico.color = buyColor;
                weapon.PlayReload();
                buyWeapon.text = costAmmo.ToString();
                weapon.audioSource.clip = buyAmo;
                weapon.audioSource.Play();
                playerError = false;
                if (text_ammo)
                {
                    text_ammo.gameObject.SetActive(true);
                }
            }
            if (playerError)
            {
                weapon.audioSource.clip = error;
                weapon.audioSource.Play();
            }
        }
    }
}
