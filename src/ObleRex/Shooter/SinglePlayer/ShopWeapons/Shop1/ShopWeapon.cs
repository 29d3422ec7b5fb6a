/*
 * Runs the weapon shop screen: opening it pauses the player and hides the goActive objects, and
 * each weapon button spends the shared static gold balance through its DataWeaponBay entry. The
 * first purchase of a weapon unlocks it and swaps its buy button for an ammo button; later
 * purchases buy ammo. Gold is set to 4000 plus addGold each time the shop starts.
 */
using UnityEngine;
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;
using ObleRex.Shooter.SinglePlayer.Weapons;
using UnityEngine.UI;
namespace ObleRex.Shooter.SinglePlayer.ShopWeapons.Shop1 {
	public class ShopWeapon : MonoBehaviour {
		[System.Serializable]
		public class DataWeaponBay{
			public string nameWeapon;
			public Image ico;
			public AudioClip buyAmo;
			public int indexWeapon;
			public Text text_ammo;
			public Player myPlayer;
			public GameObject buyWeapon;
			public GameObject buyAmmo;

			public int costWeapon = 800;
			public int costAmmo = 800;

			/// <summary>
			/// Purchases that cost more than allGold are ignored without feedback; with 4000 gold
			/// and costWeapon 800, buying a weapon leaves 3200.
			/// </summary>
			public void OnBuy(ref int allGold,Color buyColor ){
				
				Weapon myWeapon = myPlayer.weapons[myPlayer.FindIndexWeapon(indexWeapon)];
				if(myWeapon.isBuy){
					if(allGold-costAmmo>=0)
					{
						
						allGold = allGold-costAmmo;
						// One purchase adds a full magazine to the reserve and refills the current
						// magazine.
						myWeapon.allAmmo+= myWeapon.maxAmmoInMagazine;
						myWeapon.ammo = myWeapon.maxAmmoInMagazine;
						
						text_ammo.text = myWeapon.allAmmo.ToString();
						myWeapon.audioSource.clip= buyAmo;
						myWeapon.audioSource.Play();
					}
					return;
				}
				if(allGold-costWeapon>=0){
					allGold = allGold-costWeapon;
					myWeapon.isBuy = true;
					ico.color= buyColor;
					myWeapon.PlayReload();
					buyWeapon.SetActive(false);
					buyAmmo.SetActive(true);
				}
			}
		}
		public static int addGold;
		public static int allGold = 0;
		public Color buyColor;
		public Text txt_allGold;
		public Player player;
		public GameObject[] goActive;
		public DataWeaponBay[] dataWeaponBay;
		void Start () {
			allGold = 4000 + addGold;
			txt_allGold.text = allGold.ToString();
			StateMagazine(true);
		}

		public void OnClickBtnPistol(){
			dataWeaponBay[0].OnBuy (ref allGold,buyColor);
			txt_allGold.text = allGold.ToString();
            
		}

		public void OnClickBtnUzi(){
			dataWeaponBay[1].OnBuy (ref allGold,buyColor);
			txt_allGold.text = allGold.ToString();
		}
		public void OnClickBtnAk(){
			dataWeaponBay[2].OnBuy (ref allGold,buyColor);
			txt_allGold.text = allGold.ToString();
		}	
		public void OnClickBtnShotGun(){
			dataWeaponBay[3].OnBuy (ref allGold,buyColor);
			txt_allGold.text = allGold.ToString();
		}
		public void OnClickBtnClose(){
			StateMagazine(false);
		}

		/// <summary>
		/// true shows the shop and pauses the player; false reverses both.
		/// </summary>
		void StateMagazine(bool state){
			gameObject.SetActive (state);	
			player.PlayerPause (state);
			for(int i = 0;i<goActive.Length;i ++){
				goActive[i].SetActive(!state);
			}
		}
	}
}
