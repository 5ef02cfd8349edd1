/*
 * Per-level definition plus two helper types. LevelElementsCounter tallies how many of each hazard
 * element a level contains, and EndLessLevelInitialUnlockingElements lists elements unlocked from
 * the start. ExistedElements turns the counts into a list of the element types present.
 * UnavailableGadgets derives from the same counts which gadget types a level excludes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LevelConfigItem
{
    public string id;
    public string name;
    public string code;
    public int index;
    public string zoneId;
    public LevelType leveltype;
    public string requireLevelId;
    public int requireCoinCount;
    public string descKey;
    public string[] pickupIds;
    public LevelElementsCounter elements;
    public int sortIndex;
    public bool isEvent;
    public string scenePath;
    public string[] tipids;
    public int timeLimit;


    public List<LevelElementType> hasUnlockedElements;

    /// <summary>
    /// Builds a new list on every read in a fixed order, adding each type whose count is positive.
    /// For example, two rocks and one goat give [Rock, Goat]. This needs elements to be set.
    /// </summary>
    public List<LevelElementType> ExistedElements
    {
        get
        {
            List<LevelElementType> list = new List<LevelElementType>();
            if (elements.countOfCollaspingSnow > 0)
                list.Add(LevelElementType.CollapsingSnow);

            if (elements.countOfWaterfall > 0)
                list.Add(LevelElementType.Waterfall);

            if (elements.countOfRock > 0)
                list.Add(LevelElementType.Rock);

            if (elements.countOfGoat > 0)
                list.Add(LevelElementType.Goat);

            if (elements.countOfMountaincat > 0)
                list.Add(LevelElementType.Mountaincat);

            if (elements.countOfStalactite > 0)
                list.Add(LevelElementType.Stalactite);

            if (elements.countOfLavapatch > 0)
                list.Add(LevelElementType.LavaPatch);

            if (elements.countOfDynamite > 0)
                list.Add(LevelElementType.Dynamite);

            return list;
        }
    }

    /// <summary>
    /// Only endless levels consult hasUnlockedElements; every other level type answers false.
    /// </summary>
    public bool IsElementInitialUnlocked(LevelElementType element)
    {
        if (leveltype == LevelType.Endless)
        {
            if (hasUnlockedElements != null)
            {
                return hasUnlockedElements.Contains(element);
            }
        }
        return false;
    }

    /// <summary>
    /// Only overwrites an existing slot and never grows pickupIds. It returns false for a null or
    /// empty id, a null array, or a pos at or past the array length.
    /// </summary>
    public bool SetupPickupId(string id, int pos)
    {
        if (string.IsNullOrEmpty(id))
            return false;

        if (pickupIds != null && pos < pickupIds.Length)
        {
            pickupIds[pos] = id;
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// For example, a level with no waterfall, one goat and no rock or stalactite excludes
    /// ExtraGripHook and InflatingZorbBall. It keeps HazardRepulsorUnit, because any goat, mountain
    /// cat or dynamite keeps it. A null counter excludes nothing.
    /// </summary>
    public List<GadgetType> UnavailableGadgets()
    {
        List<GadgetType> list = new List<GadgetType>();
        if (elements != null)
        {
            if (elements.countOfWaterfall == 0)
                list.Add(GadgetType.ExtraGripHook);

            if (elements.countOfGoat == 0 && elements.countOfMountaincat == 0 && elements.countOfDynamite == 0)
                list.Add(GadgetType.HazardRepulsorUnit);

            if (elements.countOfRock == 0 && elements.countOfStalactite == 0)
                list.Add(GadgetType.InflatingZorbBall);
        }

        return list;
    }
}

[Serializable]
public class LevelElementsCounter
{
    public int countOfCollaspingSnow;
    public int countOfWaterfall;
    public int countOfRock;
    public int countOfGoat;
    public int countOfMountaincat;
    public int countOfStalactite;
    public int countOfLavapatch;
    public int countOfDynamite;

    /// <summary>
    /// Starts every count at zero, so AddCounter can total several levels' counters into one field
    /// by field.
    /// </summary>
    public LevelElementsCounter()
    {
        countOfCollaspingSnow = 0;
        countOfWaterfall = 0;
        countOfRock = 0;
        countOfGoat = 0;
        countOfMountaincat = 0;
        countOfStalactite = 0;
        countOfLavapatch = 0;
        countOfDynamite = 0;
    }

    public void AddCounter(LevelElementsCounter e)
    {
        this.countOfCollaspingSnow += e.countOfCollaspingSnow;
        this.countOfWaterfall += e.countOfWaterfall;
        this.countOfRock += e.countOfRock;
        this.countOfGoat += e.countOfGoat;
        this.countOfMountaincat += e.countOfMountaincat;
        this.countOfStalactite += e.countOfStalactite;
        this.countOfLavapatch += e.countOfLavapatch;
        this.countOfDynamite += e.countOfDynamite;
    }
}

[Serializable]
public class EndLessLevelInitialUnlockingElements
{
    public string id;
    public List<LevelElementType> hasUnlocked;

    public bool IsElementUnlocked(LevelElementType type)
    {
        // A null list counts as nothing unlocked.
        if (hasUnlocked != null)
            return hasUnlocked.Contains(type);
        return false;
    }
}
