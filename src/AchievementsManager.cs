using System;
using UnityEngine;

/// <summary>
/// Gold, XP and each achievement's progress, kept in PlayerPrefs so that they last from one run to
/// the next. The level comes from the XP: one level for each 1000 XP, starting at level 0.
/// </summary>
public static class AchievementsManager {
  private const String keyGold = "Gold";
  private const String keyXP = "XP";
  private const String keyProgress = "Achievement_";
  private const Int32 xpOnLevel = 1000;

  public static Int32 CurrentGold {
    get { return PlayerPrefs.GetInt(keyGold, 0); }
  }

  public static Int32 CurrentLvl {
    get { return PlayerPrefs.GetInt(keyXP, 0) / xpOnLevel; }
  }

  public static void AddGold(Int32 gold) {
    Add(keyGold, gold);
  }

  public static void RemoveGold(Int32 gold) {
    Add(keyGold, -gold);
  }

  public static void AddXP(Int32 xp) {
    Add(keyXP, xp);
  }

  public static void AddProgress(String id, Int32 count) {
    Add(keyProgress + id, count);
  }

  private static void Add(String key, Int32 value) {
    PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + value);
    PlayerPrefs.Save();
  }
}
