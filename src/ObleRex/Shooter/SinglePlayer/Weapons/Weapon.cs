/*
 * Holds one weapon's settings and saved state. Ammo and the purchase flag are kept in PlayerPrefs
 * under keys ending in indexWeapon, the Play methods swap a clip into the audio source, and
 * SetActive shows or hides the weapon's GUI and meshes.
 */
namespace ObleRex.Shooter.SinglePlayer.Weapons {
  using Effects;
  using System;
  using UnityEngine;
  using UnityEngine.UI;

  public class Weapon : MonoBehaviour {
    public Int32 indexWeapon;
    public Int32 ammo = 12;
    public Int32 maxAmmoInMagazine = 12;
    public Int32 allAmmo = 100;
    public Int32 maxAmmo = 100;

    public LayerMask layerMask;
    public Boolean isBuy;

    public GameObject hands;
    public GameObject gui_gun;
    public GameObject[] meshRenderer_gun;

    public Shot ammoShot;

    public Transform spawnAmmoPoint;

    public Boolean isInfinityAmmo;

    public Single accuracy = 1;

    public Single accuracyRunnig = 1;

    public Boolean twoTypeAtatck = false;
    public Int32 whileShote = 1;
    public Boolean shotGunEffect = false;
    public Int32 shotGunParticle = 10;
    /// <summary>
    /// Hidden from the inspector, so it has to be assigned from code; every Play method does
    /// nothing while it is unset.
    /// </summary>
    [HideInInspector]
    public AudioSource audioSource;

    public AudioClip sound_shot;
    public AudioClip sound_reload;
    public AudioClip sound_getWeapon;
    public AudioClip sound_getHide;


    public void PlayShot() {
      if (audioSource) {
        audioSource.clip = sound_shot;
        audioSource.Play();
      }
    }

    public void PlayReload() {
      if (audioSource) {
        audioSource.clip = sound_reload;
        audioSource.Play();
      }
    }

    public void PlayGetWeapon() {
      if (audioSource) {
        audioSource.clip = sound_getWeapon;
        audioSource.Play();
      }
    }

    public void PlayHideWeapon() {
      if (audioSource) {
        audioSource.clip = sound_getHide;
        audioSource.Play();
      }
    }

    /// <summary>
    /// allAmmo is stored under the ammoInMagazine key and ammo under the ammo key, and LoadAmmo
    /// reads them back the same way.
    /// </summary>
    public void SaveAmmo() {
      PlayerPrefs.SetInt("ammo" + indexWeapon, ammo);
      PlayerPrefs.SetInt("ammoInMagazine" + indexWeapon, allAmmo);
      PlayerPrefs.Save();
    }

    public void LoadAmmo() {
      // With nothing saved, both counts load as 0 rather than the inspector defaults.
      ammo = PlayerPrefs.GetInt("ammo" + indexWeapon, 0);
      allAmmo = PlayerPrefs.GetInt("ammoInMagazine" + indexWeapon, 0);
    }

    public void LoadBuyWeapon() {
      // Stored as 1 for bought and 0 otherwise, so a missing key means not bought.
      isBuy = PlayerPrefs.GetInt("isBuy" + indexWeapon, 0) == 1;
    }

    public void SaveBuyWeapon() {
      if (isBuy) {
        PlayerPrefs.SetInt("isBuy" + indexWeapon, 1);
      }
      else {
        PlayerPrefs.SetInt("isBuy" + indexWeapon, 0);
      }
      PlayerPrefs.Save();
    }

    /// <summary>
    /// Null entries in meshRenderer_gun are skipped; the ammo text is refreshed only when showing.
    /// </summary>
    public void SetActive(Boolean state, Text textAmmoCount) {
      if (gui_gun) {
        gui_gun.SetActive(state);
      }
      foreach (var someGameObject in meshRenderer_gun) {
        if (someGameObject) {
          someGameObject.SetActive(state);
        }
      }
      if (state && textAmmoCount) {
        textAmmoCount.text = ammo.ToString();
      }
    }

    public GameObject aimOpticalPricel;


    public Single hudAccuracy;
    public Single hudRunningAccuracy;
  }
}
