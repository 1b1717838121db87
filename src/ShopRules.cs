/*
 * Holds shop constants: an upgrade count and the upgradeable skills.
 */
using System;

public static class ShopRules {
  public static int numSkillUpgrades = 12;

  public enum SkillUpgrades{
    Damage,
    Life,
    Range
  }
}
