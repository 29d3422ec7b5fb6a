/*
 * Runs one zombie wave. Start reads the saved wave, has CalculateZombies split the wave's total
 * into packs stored in listSpawnZombies, and shows a banner. When OnEndAnimation_TextWave is
 * called, the first pack spawns and each DataShotDamage entry raises its Shot's damage for the
 * wave and player level. Each kill goes through OnKillOneZombee, which awards progress, removes
 * the bot from its pack and spawns the next pack once the current one is cleared. Clearing the
 * last pack saves the next wave number and passes the gold earned since Start to the end menu.
 */
using ObleRex.Shooter.Managers;
using ObleRex.Shooter.SinglePlayer.Characters.Bot;
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;
using ObleRex.Shooter.SinglePlayer.Weapons.Effects;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class GameBehavior : MonoBehaviour {
  /// <summary>
  /// Why TryNextSpawnZombies did not move on: the current pack still has living bots, or the index
  /// has run past the last pack.
  /// </summary>
  private enum InfoCreateNextPack {
    None,
    NoAllKillingBotsInCurrentPack,
    AllPackSpawned,
  }

  public static GameBehavior thisGameBehavior = null;

  private void Awake() {
    thisGameBehavior = this;
  }

  private const String strWave = "Wave {0}\r\nKill {1} zombies";

  /// <summary>
  /// Spawns the pack at indexPackListSpawnZombies, which is still 0 here, so no zombie appears
  /// before this call. The damage update uses the originals that Start captured.
  /// </summary>
  public void OnEndAnimation_TextWave() {
    textWave.gameObject.SetActive(false);
    listSpawnZombies[indexPackListSpawnZombies].Spawn(player.transform, spawnPoints);
    Int32 currentWave = GetCurrentWave();
    Int32 playerLevel = AchievementsManager.CurrentLvl;
    foreach (var someData in dataShotDamage) {
      someData.SetNewDamage(currentWave, playerLevel);
    }
  }

  [Serializable]
  public class DataShotDamage {
    public Shot shot;
    public Int32 originalDamageHead;
    public Int32 originalDamageBody;
    public void Start() {
      originalDamageHead = shot.damageHead;
      originalDamageBody = shot.damage;
    }
    /// <summary>
    /// Scales the stored original back up by 100 and adds the level and twice the wave, so repeated
    /// calls never compound. For body 20, level 3 and wave 4: 20 + 3 + 8 = 31.
    /// </summary>
    public void SetNewDamage(Int32 currentWave, Int32 playerLevel) {
      float percent = originalDamageBody / 100F;
      shot.damage = (Int32)(percent * 100 + playerLevel + 2 * currentWave);

      percent = originalDamageHead / 100F;
      shot.damageHead = (Int32)(percent * 100 + playerLevel + 2 * currentWave);
    }
  }

  public SpawnPoint spawnPoints;
  public Player player;

  public DataShotDamage[] dataShotDamage;

  public PoolGameObjects poolZombies50_walk;
  public PoolGameObjects poolZombies15_slowly;
  public PoolGameObjects poolZombies2_walk;
  public PoolGameObjects poolZombies_slowly;

  /// <summary>
  /// Base health for the first zombie type; CreatePack gives the other types 2, 5 and 20 times this
  /// value before the level and wave bonus.
  /// </summary>
  public Int32 botHealth = 125;
  public Int32 currentWave = 1;
  public Int32 maxZombiesOnWave = 15;

  public Text textWave;
  private Int32 indexPackListSpawnZombies;

  /// <summary>
  /// Reads the currentWave field, so GetCurrentWave must run first to refresh it. For level 3 and
  /// wave 4: 5 + 1 + 2 = 8 zombies.
  /// </summary>
  public Int32 GetNeedZombiesOnWave() {
    return 5 + (Int32)(0.5f * AchievementsManager.CurrentLvl) + (Int32)(0.5f * currentWave);
  }

  /// <summary>
  /// Reads the saved wave, defaulting to 1 when none is stored, and writes it into currentWave as a
  /// side effect.
  /// </summary>
  public Int32 GetCurrentWave() {
    currentWave = PlayerPrefs.GetInt("Wave", 1);
    return currentWave;
  }

  public void OnKillOneZombee(Transform trDie, Boolean isHeadShot) {
    //progress achievements
    if (isHeadShot) {
      AchievementsManager.AddProgress("HeadShot1", 1);
      AchievementsManager.AddProgress("HeadShot5", 1);
      AchievementsManager.AddProgress("HeadShot10", 1);
      AchievementsManager.AddProgress("HeadShot50", 1);
      AchievementsManager.AddProgress("HeadShot100", 1);
    }
    AchievementsManager.AddProgress("DeadEnemy10", 1);
    AchievementsManager.AddProgress("DeadEnemy50", 1);
    AchievementsManager.AddProgress("DeadEnemy100", 1);
    AchievementsManager.AddProgress("DeadEnemy200", 1);
    AchievementsManager.AddProgress("DeadEnemy500", 1);
    AchievementsManager.AddProgress("DeadEnemy800", 1);
    AchievementsManager.AddProgress("DeadEnemy1000", 1);
    AchievementsManager.AddProgress("DeadEnemy5000", 1);
    AchievementsManager.AddProgress("DeadEnemy10000", 1);
    AchievementsManager.AddXP(50);
    AchievementsManager.AddGold(100);
    foreach (var someSpawn in listSpawnZombies) {
      someSpawn.SomeDie(trDie);
    }
    InfoCreateNextPack infoMsg;
    // False comes back both while the current pack still has living bots and when all packs are
    // used up; only the latter ends the wave.
    if (!TryNextSpawnZombies(out infoMsg)) {
      if (infoMsg == InfoCreateNextPack.AllPackSpawned) {
        Int32 currentWava = GetCurrentWave();
        // The incremented value is what GetCurrentWave returns the next time it reads the saved
        // wave.
        PlayerPrefs.SetInt("Wave", currentWava + 1);
        PlayerPrefs.Save();

        AchievementsManager.AddProgress("Win1", 1);
        AchievementsManager.AddProgress("Win5", 1);
        AchievementsManager.AddProgress("Win10", 1);
        AchievementsManager.AddProgress("Win50", 1);
        AchievementsManager.AddProgress("Win100", 1);
        AchievementsManager.AddProgress("Win1000", 1);
        AchievementsManager.AddGold(1000);
        // Difference from the gold read at Start, taken after the 1000 bonus is added.
        Int32 currentGold = AchievementsManager.CurrentGold - lastGold;

        //статистика на 1 волну
        GameMenu.Instance.OnEnd(true, currentGold, 0);
      }
    }
  }

  /// <summary>
  /// Splits zombiesInPack into 75, 15, 5 and 5 percent shares, each truncated. It stores one
  /// SpawnZombies holding only the non-empty shares and returns the sum of the shares. For 40: 30,
  /// 6, 2 and 2, so 40.
  /// </summary>
  private Int32 CreatePack(Int32 zombiesInPack, Int32 currentWave, Int32 playerLevel) {
    Int32 val = 0;

    var someSpawn = new SpawnZombies();

    Single oneBot = zombiesInPack / 100f;
    Int32 allBots = 0;
    Int32 health = 0;
    Single botsWave = botHealth / 100f;

    allBots = (Int32)(oneBot * 75);
    val += allBots;
    health = botHealth + playerLevel + 2 * currentWave;
    if (allBots > 0) {
      someSpawn.poolZombies50_walk = new Data(poolZombies50_walk, allBots, health);
    }

    allBots = (Int32)(oneBot * 15);
    val += allBots;
    health = (Int32)((botsWave * 200f) + playerLevel + 2f * currentWave);
    if (allBots > 0) {
      someSpawn.poolZombies15_slowly = new Data(poolZombies15_slowly, allBots, health);
    }

    allBots = (Int32)(oneBot * 5);
    val += allBots;
    health = (Int32)((botsWave * 500f) + playerLevel + 2f * currentWave);
    // From wave 7, a share that truncated to zero may still get one bot. Random.Range over
    // integers returns 0 to 99, and 0 to 50 gives 1, so 51 of 100 outcomes.
    if (currentWave > 6) {
      if (allBots <= 0) {
        allBots = Random.Range(0, 100) > 50 ? 0 : 1;
      }
    }
    if (allBots > 0) {
      someSpawn.poolZombies2_walk = new Data(poolZombies2_walk, allBots, health);
    }
    health = (Int32)((botsWave * 2000f) + playerLevel + 2f * currentWave);

    allBots = (Int32)(oneBot * 5);
    // val is summed before the random extra below, so that extra bot is not in the returned count.
    val += allBots;
    if (currentWave > 20) {
      if (allBots <= 0) {
        allBots = Random.Range(0, 100) > 50 ? 0 : 1;
      }
    }
    if (allBots > 0) {
      someSpawn.poolZombies_slowly = new Data(poolZombies_slowly, allBots, health);
    }

    listSpawnZombies.Add(someSpawn);
    return val;
  }

  /// <summary>
  /// Fills listSpawnZombies with the full packs first and the remainder last, in spawn order, and
  /// returns the total shown on the banner. GetCurrentWave runs first so GetNeedZombiesOnWave sees
  /// the saved wave.
  /// </summary>
  private Int32 CalculateZombies() {
    Int32 currentWava = GetCurrentWave();
    Int32 allZombies = GetNeedZombiesOnWave();
    // allZombies 20 with maxZombiesOnWave 15 gives packs 1 and lastPack 5. That builds one pack of
    // 15 and one of 5, counted as 13 + 3.
    Int32 packs = allZombies / maxZombiesOnWave;
    Int32 lastPack = allZombies % maxZombiesOnWave;

    Int32 zombiesInPack = 0;

    for (Int32 i = 0; i < packs; i++) {
      zombiesInPack += CreatePack(maxZombiesOnWave, currentWava, AchievementsManager.CurrentLvl);
    }
    if (lastPack > 0) {
      zombiesInPack += CreatePack(lastPack, currentWava, AchievementsManager.CurrentLvl);
    }
    return zombiesInPack;
  }

  /// <summary>
  /// One zombie type within a pack: the pool to draw from, how many to draw and their health, plus
  /// the transforms of those spawned and not yet reported dead.
  /// </summary>
  public class Data {
    public PoolGameObjects spawnBots;
    public Int32 count;
    public Int32 health;
    private List<Transform> bots = new List<Transform>();

    public Data(PoolGameObjects spawnBots, Int32 count, Int32 health) {
      this.spawnBots = spawnBots;
      this.count = count;
      this.health = health;
    }

    /// <summary>
    /// Takes count objects from the pool and places each at the point spawnPoints returns for the
    /// player. It activates each one, sets both max and current health on its Player component, and
    /// tracks its transform.
    /// </summary>
    public void Spawn(Transform trPlayer, SpawnPoint spawnPoints) {
      for (Int32 j = 0; j < count; j++) {
        GameObject bot = spawnBots.GetObject(spawnBots.transform);
        bot.transform.position = spawnPoints.GetNearestPosition(trPlayer).position;
        bot.SetActive(true);

        if (bots == null) { bots = new List<Transform>(); }

        var botScr = bot.GetComponent<Player>();
        botScr.maxHealth = health;
        botScr.health = health;
        bots.Add(bot.transform);
      }
    }

    public void SomeDie(Transform trDie) {
      if (bots.Contains(trDie)) {
        bots.Remove(trDie);
      }
    }

    /// <summary>
    /// Counts tracked entries that are not null; Unity's overloaded null check also treats
    /// destroyed objects as null, so they drop out even without SomeDie.
    /// </summary>
    public Int32 Whoalive() {
      if (bots.Count <= 0) {
        return 0;
      }
      Int32 count = 0;
      for (Int32 j = 0; j < bots.Count; j++) {
        if (bots[j] != null) {
          count++;
        }
      }
      return count;
    }
  }

  /// <summary>
  /// A reference type, so isSpawned set through listSpawnZombies[i] stays on the stored pack.
  /// </summary>
  public class SpawnZombies {
    public Boolean isSpawned;
    public Data poolZombies50_walk;
    public Data poolZombies15_slowly;
    public Data poolZombies2_walk;
    public Data poolZombies_slowly;

    public void Spawn(Transform trPlayer, SpawnPoint spawnPoint) {
      if (poolZombies50_walk != null) {
        poolZombies50_walk.Spawn(trPlayer, spawnPoint);
      }
      if (poolZombies15_slowly != null) {
        poolZombies15_slowly.Spawn(trPlayer, spawnPoint);
      }
      if (poolZombies2_walk != null) {
        poolZombies2_walk.Spawn(trPlayer, spawnPoint);
      }
      if (poolZombies_slowly != null) {
        poolZombies_slowly.Spawn(trPlayer, spawnPoint);
      }
      isSpawned = true;
    }

    public Int32 Whoalive() {
      Int32 count = 0;
      if (poolZombies50_walk != null) {
        count += poolZombies50_walk.Whoalive();
      }
      if (poolZombies15_slowly != null) {
        count += poolZombies15_slowly.Whoalive();
      }
      if (poolZombies2_walk != null) {
        count += poolZombies2_walk.Whoalive();
      }
      if (poolZombies_slowly != null) {
        count += poolZombies_slowly.Whoalive();
      }
      return count;
    }

    public void SomeDie(Transform trDie) {
      if (poolZombies50_walk != null) {
        poolZombies50_walk.SomeDie(trDie);
      }
      if (poolZombies15_slowly != null) {
        poolZombies15_slowly.SomeDie(trDie);
      }
      if (poolZombies2_walk != null) {
        poolZombies2_walk.SomeDie(trDie);
      }
      if (poolZombies_slowly != null) {
        poolZombies_slowly.SomeDie(trDie);
      }
    }
  }

  private List<SpawnZombies> listSpawnZombies = new List<SpawnZombies>();

  private Int32 lastGold;
  private void Start() {
    lastGold = AchievementsManager.CurrentGold;

    Int32 currentWava = GetCurrentWave();
    allZombies = CalculateZombies();
    textWave.text = string.Format(strWave, currentWava, allZombies);
    textWave.gameObject.SetActive(true);
    // Captures each Shot's original damage once, before OnEndAnimation_TextWave applies the wave
    // bonus.
    foreach (var someData in dataShotDamage) {
      someData.Start();
    }
  }
  Int32 allZombies;

  private void Update() {
  }

  /// <summary>
  /// While the current pack has living bots, it returns false with NoAllKillingBotsInCurrentPack.
  /// Otherwise it moves to the next pack and spawns it, returning true if that pack has living
  /// bots. Past the last pack it returns false with AllPackSpawned.
  /// </summary>
  private Boolean TryNextSpawnZombies(out InfoCreateNextPack infoMsg) {
    infoMsg = InfoCreateNextPack.NoAllKillingBotsInCurrentPack;
    if (listSpawnZombies[indexPackListSpawnZombies].Whoalive() <= 0) {
      indexPackListSpawnZombies++;
      if (indexPackListSpawnZombies >= listSpawnZombies.Count) {
        infoMsg = InfoCreateNextPack.AllPackSpawned;
        return false;
      }
      listSpawnZombies[indexPackListSpawnZombies].Spawn(player.transform, spawnPoints);
      // A pack whose shares all truncated to zero spawns no bot, so the next one follows at once.
      return listSpawnZombies[indexPackListSpawnZombies].Whoalive() > 0 || TryNextSpawnZombies(out infoMsg);
    }
    return false;
  }

  /// <summary>
  /// Sums living bots over the packs whose isSpawned equals the argument.
  /// </summary>
  public Int32 WhoaliveBots(Boolean isSpawned) {
    Int32 alive = 0;
    foreach (var spawnZombie in listSpawnZombies) {
      if (spawnZombie.isSpawned == isSpawned) {
        alive += spawnZombie.Whoalive();
      }
    }
    return alive;
  }
}
