/*
 * Fires one hitscan shot and stages its visible and delayed effects. OnShot raycasts along the
 * given ray and uses GetPlayerInfo to tell a Player, and a head collider, from a wall. It then
 * draws pooled objects for the muzzle flash, the flying bullet, and either blood or a wall flash
 * with a bullet hole. Damage is not applied at once: it is handed to the blood effect's
 * TimeManager, whose closeTimeIvent later calls OnDamageHit.
 */
namespace ObleRex.Shooter.SinglePlayer.Weapons.Effects {
  using Characters.FirstPerson;
  using Managers;
  using System;
  using UnityEngine;
  using Debug = UnityEngine.Debug;

  public class Shot : MonoBehaviour {
    [Serializable]
    public class SoundData {
      public AudioClip sound;
      public String tag;

      /// <summary>
      /// Plays only when the collider's tag equals this entry's tag; the return value tells the
      /// caller whether a sound started.
      /// </summary>
      public Boolean TryPlayFromCollider(Collider collider, AudioSource audioSource) {
        if (collider.tag == tag) {
          audioSource.clip = sound;
          audioSource.Play();
          return true;
        }
        return false;
      }
    }

    public Boolean arbaletRowEffect;
    public Boolean isDebug;
    public Boolean isDebugBreakShotAndDrawRay;
    public SoundData[] soundData;
    public AudioClip sound_miss;
    public Boolean isKnife;
    public Single knifeCloseTime = 0.5f;
    public Single maxDistanceShot = 500;
    public Single multipleSpeed = 1f;

    public PoolGameObjects bullet;
    public PoolGameObjects flashShot;
    public PoolGameObjects flashHit;
    public PoolGameObjects bloodHit;
    public PoolGameObjects defaultBulletHole;

    public Int32 damage = 20;
    public Int32 damageHead = 40;

    /// <summary>
    /// Every matching entry plays, so with several matches the last one's clip is the one heard;
    /// sound_miss plays only when none match.
    /// </summary>
    private void PlaySoundFromShot(Collider collider, AudioSource audioSource) {
      Boolean isPlayTagSound = false;
      foreach (var someData in soundData) {
        if (someData.TryPlayFromCollider(collider, audioSource)) {
          isPlayTagSound = true;
        }
      }
      if (!isPlayTagSound) {
        audioSource.clip = sound_miss;
        audioSource.Play();
      }
    }

    public void OnShot(Ray ray, AudioSource audioSource, Transform trSpawnPoint, Int32 layerMask) {
      Player player=null;

      Boolean isMiss = false;
      // Default end point when nothing is hit: the full range along the ray.
      Vector3 endPoint = ray.GetPoint(maxDistanceShot);

      Boolean isPlayer;//ignoring

      RaycastHit hit;
      Boolean isHeadShot = false;
      Quaternion quaternion = Quaternion.identity;

      if (isDebugBreakShotAndDrawRay) {
        Debug.DrawRay(ray.origin, ray.direction * maxDistanceShot);
        Debug.Break();
      }
      if (Physics.Raycast(ray, out hit, maxDistanceShot, layerMask)) {
        if (isDebug) {
          Debug.Log(hit.collider.gameObject.name);
        }

        // Pulled 0.1 units off the surface along its normal, with the effect rotation facing into
        // the surface.
        endPoint = hit.point + hit.normal * 0.1f;
        quaternion = Quaternion.LookRotation(-hit.normal);

        player = GetPlayerInfo(hit.collider, out isPlayer, out isHeadShot);
        if (player) {
          if (isDebug) {
            Debug.Log("hit player");
          }
        }
        else {
          // Something other than a Player was hit, which gets the wall flash and bullet hole
          // below.
          isMiss = true;
          if (isDebug) {
            Debug.Log("hit wall");
          }
        }
      }
      else {
        // With nothing hit, no impact effect spawns below, only the flash and the bullet.
        isMiss = false;
        if (isDebug) {
          Debug.Log("no hit");
        }
      }
      if (!isKnife && flashShot) {
        flashShot.GetObject(trSpawnPoint.position, quaternion, true);
      }
      AmmoFly ammoFly=null;
      if (bullet) {
        var bulletAm = bullet.GetObject(trSpawnPoint.position, quaternion);
        // The AmmoFly sits on the pooled object's first child and flies from the spawn point to
        // endPoint.
        ammoFly = bulletAm.transform.GetChild(0).GetComponent<AmmoFly>();
        ammoFly.endPoint = endPoint;
        ammoFly.transform.position = trSpawnPoint.position;
        ammoFly.transform.eulerAngles = trSpawnPoint.eulerAngles;
        ammoFly.eulerAngles = quaternion.eulerAngles;
        bulletAm.SetActive(true);
      }


      TimeManager timeManager=null;
      GameObject bloodOrEffectHit = null;
      GameObject bulletHole = null;
      if (player) {
        bloodOrEffectHit = bloodHit.GetObject(endPoint, quaternion);
        bloodOrEffectHit.transform.GetChild(0).rotation = quaternion;

        timeManager = bloodOrEffectHit.GetComponent<TimeManager>();
        if (isKnife) {
          timeManager.closeTime = knifeCloseTime;
        }
        else {
          // The effect lives as long as the bullet takes to get there: 50 units at speed 100 with
          // multipleSpeed 1 gives 0.5 s. Non-knife shots need bullet set, since ammoFly is read
          // here.
          timeManager.closeTime = (Vector3.Distance(trSpawnPoint.position, endPoint)) / (ammoFly.speed * multipleSpeed);
        }
        // A target that is already dead still gets blood but no damage handler.
        if (player.isDeath == false) {
          if (isHeadShot) {
            timeManager.damage = damageHead;
            timeManager.isHeadShot = true;
          }
          else {
            timeManager.damage = damage;
            timeManager.isHeadShot = false;
          }
          timeManager.hitToPalyer = player;
          // Damage is applied only when the TimeManager raises this event, not during OnShot.
          timeManager.closeTimeIvent += OnDamageHit;
        }
        bloodOrEffectHit.SetActive(true);
      }
      else {
        if (isMiss) {
          bloodOrEffectHit = flashHit.GetObject(endPoint, quaternion);
          bloodOrEffectHit.transform.GetChild(0).rotation = quaternion;

          if (defaultBulletHole) {
            bulletHole = defaultBulletHole.GetObject(endPoint, quaternion);
          }
          if (isKnife) {
            bloodOrEffectHit.GetComponent<TimeManager>().closeTime = knifeCloseTime;
          }
          else {
            bloodOrEffectHit.GetComponent<TimeManager>().closeTime = (Vector3.Distance(trSpawnPoint.position, endPoint)) / (ammoFly.speed * multipleSpeed);
          }
          if (bulletHole) {
            bulletHole.GetComponent<TimeManager>().closeTime = bloodOrEffectHit.GetComponent<TimeManager>().closeTime;

            // When arbaletRowEffect is set, the hole takes the spawn point's rotation and the
            // spawn point object is hidden.
            if (arbaletRowEffect) {
              bulletHole.transform.eulerAngles = trSpawnPoint.eulerAngles;
              trSpawnPoint.gameObject.SetActive(false);
            }
            bulletHole.SetActive(true);
          }
          bloodOrEffectHit.SetActive(true);
        }
      }
    }

    private void OnDamageHit(Player somePlayer, Int32 damage, Boolean isHeadShot) {
      somePlayer.Damage(damage, isHeadShot);
      if (isDebug) {
        Debug.Log("Damage -" + damage);
      }
    }

    /// <summary>
    /// Finds the Player on the collider or a parent; a collider tagged Head marks a head shot.
    /// isPlayer is true only for a Player tagged Player.
    /// </summary>
    private Player GetPlayerInfo(Collider argCollider, out Boolean isPlayer, out Boolean isHeadShot) {
      isPlayer = false;
      isHeadShot = false;
      Player player = argCollider.GetComponentInParent<Player>();
      if (player == null) {
        return null;
      }
      if (player.CompareTag("Player")) {
        isPlayer = true;
      }
      else if (player.CompareTag("Bot")) {
        isPlayer = false;
      }
      if (argCollider.CompareTag("Head")) {
        isHeadShot = true;
      }
      return player;
    }
  }
}
