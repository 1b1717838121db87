/*
 * Loads the shop's tab-separated text tables from Resources and caches them as lookups keyed by
 * enum. Each public property checks its own field and, if it is null, runs ParseValues, which
 * fills all six caches at once and subscribes to GameDictionary.LanguageChanged. A language change
 * re-parses only the tables built from ShopItem, whose name and description depend on the current
 * language; treasury and in-game items carry no localized text. All parsing goes through
 * GetTableFromCSV, which turns each file into a list of rows mapping column names to values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class ShopItemDatabase
{

    /// <summary>
    /// Per guard and skill type, an array indexed by level (Itemrank minus one), so it holds at
    /// most 12 levels.
    /// </summary>
    static Dictionary<GuardType, Dictionary<SkillType, SkillValues[]>> skills;

    /// <summary>
    /// Per guard, an array of 10 slots indexed by weapon level; levels with no row stay null.
    /// </summary>
    static Dictionary<GuardType, WeaponValues[]> weapons;
    static Dictionary<GuardType, Dictionary<UnitItemType, UnitItem>> unitUpgrades;
    static Dictionary<WorldUpgradeType, List<WorldUpgradeValues>> worldUpgrades;
    static Dictionary<TreasuryType, List<TreasuryItem>> treasuryItems;
    static Dictionary<InGameType, List<InGameItem>> inGameItems;

    /// <summary>
    /// Path prefix for Resources.Load, which takes asset paths without a file extension.
    /// </summary>
    static readonly string assetpath = "TextAssets/";
    static readonly string weaponsFile = "weaponsAndSkills";
    static readonly string worldUpgradesFile = "worldUpgrades";
    static readonly string upgradesFile = "unitItems";
    static readonly string marketItemsFile = "marketItems";
    static readonly string inGameItemsFile = "InGame";

    public static Dictionary<GuardType, Dictionary<SkillType, SkillValues[]>> Skills
    {
        get
        {
            if (skills == null)
                ParseValues();
            return ShopItemDatabase.skills;
        }
    }
    public static Dictionary<GuardType, WeaponValues[]> Weapons
    {
        get
        {
            if (weapons == null)
                ParseValues();
            return ShopItemDatabase.weapons;
        }
    }
    public static Dictionary<GuardType, Dictionary<UnitItemType, UnitItem>> UnitUpgrades
    {
        get
        {

            if (unitUpgrades == null)
                ParseValues();
            return ShopItemDatabase.unitUpgrades;
        }
    }
    public static Dictionary<WorldUpgradeType, List<WorldUpgradeValues>> WorldUpgrades
    {
        get
        {
            if (worldUpgrades == null)
                ParseValues();
            return ShopItemDatabase.worldUpgrades;
        }

    }
    public static Dictionary<TreasuryType, List<TreasuryItem>> TreasuryItems
    {
        get
        {
            if (treasuryItems == null)
                ParseValues();
            return ShopItemDatabase.treasuryItems;
        }
    }

    public static Dictionary<InGameType, List<InGameItem>> InGameItems
    {
        get
        {
            if (inGameItems == null)
                ParseValues();
            return ShopItemDatabase.inGameItems;
        }
    }

    /// <summary>
    /// Linear search over all treasury types; returns the first item with an equal productId, or
    /// null if none matches.
    /// </summary>
    public static TreasuryItem FindTreasuryItem(string productId)
    {
        foreach (TreasuryType type in TreasuryItems.Keys)
        {
            foreach (TreasuryItem item in TreasuryItems[type])
            {
                if (item.productId == productId)
                    return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Counts the treasury types present in the file, not the items.
    /// </summary>
    public static int NumTreasuryItems { get { return TreasuryItems.Count; } }
    /// <summary>
    /// Throws KeyNotFoundException if the market file has no rows of that type.
    /// </summary>
    public static int NumXPItems { get { return TreasuryItems[TreasuryType.XPBonus].Count;}}
    public static int NumVPItems { get { return TreasuryItems[TreasuryType.VPBonus].Count; } }

    static void ParseValues()
    {
        // ParseValues runs only while a cache is null, so after one complete parse this
        // subscription is not repeated.
        GameDictionary.LanguageChanged += new EventHandler(HandleLanguageChanged);
        ParseItems();
        ParseWeaponsAndSkills();
        ParseWorldUpgrades();
        ParseTreasuryItems();
        ParseInGameItems();
    }

    static void ParseInGameItems()
    {
        inGameItems = new Dictionary<InGameType, List<InGameItem>>();
        List<Dictionary<string, string>> table = GetTableFromCSV(inGameItemsFile);

        foreach (Dictionary<string, string> row in table)
        {
            InGameItem item = new InGameItem(row);
            // Rows are grouped by Type in file order, and GetHonorPointUvs and GetVPPointUvs rely
            // on that order.
            if (!inGameItems.ContainsKey(item.type))
                inGameItems.Add(item.type, new List<InGameItem>());

            inGameItems[item.type].Add(item);
        }
    }

    static void HandleLanguageChanged(object sender, EventArgs args)
    {
        // Assigns new dictionaries, so references taken before the change keep the old-language
        // items.
        ParseItems();
        ParseWeaponsAndSkills();
        ParseWorldUpgrades();
    }

    static void ParseItems()
    {
        unitUpgrades = new Dictionary<GuardType, Dictionary<UnitItemType, UnitItem>>();

        List<Dictionary<string, string>> table = GetTableFromCSV(upgradesFile);

        foreach (Dictionary<string, string> row in table)
        {
            UnitItem item = new UnitItem(row);

            if (!unitUpgrades.ContainsKey(item.guardType))
                unitUpgrades.Add(item.guardType, new Dictionary<UnitItemType, UnitItem>());

            // A later row with the same guard and item type is ignored; the first one wins.
            if (!unitUpgrades[item.guardType].ContainsKey(item.itemType))
            {
                unitUpgrades[item.guardType].Add(item.itemType, item);
            }
        }

    }

    static void ParseWeaponsAndSkills()
    {
        skills = new Dictionary<GuardType, Dictionary<SkillType, SkillValues[]>>();
        weapons = new Dictionary<GuardType, WeaponValues[]>();
        //need to save the file in UTF-8, otherwise one language wont be parsed correctly

        List<Dictionary<string, string>> table = ShopItemDatabase.GetTableFromCSV(weaponsFile);
        int rowCount = table.Count;

        for (int i = 0; i < rowCount; i++)
        {
            ShopItemType itemType = (ShopItemType)Enum.Parse(typeof(ShopItemType), table[i][ShopItemColName.ShopItemType.ToString()]);
            // Rows of any other ShopItemType are skipped.
            switch (itemType)
            {

                case ShopItemType.Skill://Skill

                    SkillValues skill = new SkillValues(table[i]);

                    //add guardtype if not already present
                    if (!skills.ContainsKey(skill.guardType))
                    {
                        skills.Add(skill.guardType, new Dictionary<SkillType, SkillValues[]>());
                    }

                    if (!skills[skill.guardType].ContainsKey(skill.skillType))
                    {
                        // Example: Itemrank 3 gives level 2, stored at index 2; a rank above 12 or
                        // a missing Itemrank (level -1) throws IndexOutOfRangeException.
                        skills[skill.guardType].Add(skill.skillType, new SkillValues[12]);
                    }

                    skills[skill.guardType][skill.skillType][skill.level] = skill;
                    break;


                case ShopItemType.Weapon://Weapon

                    var weapon = new WeaponValues(table[i]);
                    if (!weapons.ContainsKey(weapon.guardType))
                    {
                        weapons.Add(weapon.guardType, new WeaponValues[10]);
                    }

                    // A repeated guard and level overwrites the earlier weapon.
                    weapons[weapon.guardType][weapon.level] = weapon;
                    break;
            }

        }

    }

    static void ParseTreasuryItems()
    {
        List<Dictionary<string, string>> table = GetTableFromCSV(marketItemsFile);
        treasuryItems = new Dictionary<TreasuryType, List<TreasuryItem>>();
        foreach (Dictionary<string, string> row in table)
        {


            TreasuryItem item = new TreasuryItem(row);
            if (!treasuryItems.ContainsKey(item.treasuryType))
                treasuryItems.Add(item.treasuryType, new List<TreasuryItem>());

            treasuryItems[item.treasuryType].Add(item);

        }

    }

    static void ParseWorldUpgrades()
    {

        List<Dictionary<string, string>> table = GetTableFromCSV(worldUpgradesFile);

        worldUpgrades = new Dictionary<WorldUpgradeType, List<WorldUpgradeValues>>();

        foreach (Dictionary<string, string> row in table)
        {
            WorldUpgradeValues upgradeValues = new WorldUpgradeValues(row);
            if (!worldUpgrades.ContainsKey(upgradeValues.worldUpgradeType))
            {
                worldUpgrades.Add(upgradeValues.worldUpgradeType, new List<WorldUpgradeValues>());
            }
            // UserProfile uses a stored upgrade level directly as an index into these lists, so
            // file order defines the levels.
            worldUpgrades[upgradeValues.worldUpgradeType].Add(upgradeValues);
        }
    }

    static StringReader GetStringReader(string fileName)
    {
        // Resources.Load returns null for a missing asset, and reading .text then throws.
        TextAsset fileHandle = Resources.Load(ShopItemDatabase.assetpath + fileName, typeof(TextAsset)) as TextAsset;
        return new StringReader(fileHandle.text);
    }

    /// <summary>
    /// CSV File must be .txt since otherwise there are loading problems with iOS
    /// R´CSV files have to be saved as file type .txt, with utf-8 encoding and with \t
    /// </summary>
    /// <param name="csvFileName"></param>
    public static List<Dictionary<string, string>> GetTableFromCSV(string csvFileName)
    {
        List<Dictionary<string, string>> resultTable = new List<Dictionary<string, string>>();
        
        StringReader strReader = GetStringReader(csvFileName);

        // The file needs at least the header line; an empty file leaves line null and Split
        // throws.
        String line = strReader.ReadLine();//first line is key line

        //since we cannot set column names when saving a .csv file with Excel we work with the first line as the collumn
        string[] columnNames = line.Split('\t');

        string[] values;

        //Since the array with the columnNames will be overwritten while we are reading the file
       string[] keys = (string[])columnNames.Clone();
        

        while ((line = strReader.ReadLine()) != null)
        {
            // Blank lines are skipped; every other line becomes one dictionary.
            if (line == string.Empty)
                continue;

            values = line.Split('\t');

            Dictionary<string, string> keyValuepair = new Dictionary<string, string>();


            for (int i = 0; i < values.Length; i++)
            {
                // Values pair with headers by position. A row with more fields than headers
                // throws, one with fewer leaves the trailing keys absent, and a repeated header
                // name makes Add throw.
                keyValuepair.Add(keys[i], values[i]);
            }

            resultTable.Add(keyValuepair);
        }

        strReader.Close();
        return resultTable;
    }

    public static Rect GetHonorPointUvs(int level)
    {
        // The level is the list position in file order, not the item's level field; for example,
        // level 0 returns the first XPDrop row.
        return InGameItems[InGameType.XPDrop][level].uvs;
    }

    public static Rect GetVPPointUvs(int level)
    {
        return InGameItems[InGameType.VPDrop][level].uvs;
    }
}
