/*
 * Init scans the loaded scene once. It stores each element type's game objects in a dictionary and
 * keeps the pickups in a list. GetElements and Pickups return null until Init has run. Calling
 * Init again replaces everything, so it must be called again after the scene's objects change.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds the level's elements (hazards, animals) by LevelElementType and its pickups, once the level scene is loaded.
/// </summary>
public class LevelElementScaner
{
    /// <summary>
    /// Null until Init. After Init it holds a list for every type scanned, and that list may be
    /// empty.
    /// </summary>
    private Dictionary<LevelElementType, List<GameObject>> m_elements = null;
    private List<Pickup> m_pickups = null;

    public List<Pickup> Pickups
    {
        get { return m_pickups; }
    }

    public void Init()
    {
        m_elements = new Dictionary<LevelElementType, List<GameObject>>();

        // Object.FindObjectsOfType returns only active objects, so elements switched off at scan
        // time are missed.
        AddElements(LevelElementType.CollapsingSnow, Object.FindObjectsOfType<CollapsingPanel>());
        AddElements(LevelElementType.Waterfall, Object.FindObjectsOfType<Waterfall>());
        AddElements(LevelElementType.Goat, Object.FindObjectsOfType<Goat>());
        AddElements(LevelElementType.Mountaincat, Object.FindObjectsOfType<MountainCat>());
        AddElements(LevelElementType.Stalactite, Object.FindObjectsOfType<IceCollapser>());
        AddElements(LevelElementType.LavaPatch, Object.FindObjectsOfType<LavaPatch>());
        AddElements(LevelElementType.Dynamite, Object.FindObjectsOfType<Explosive>());

        // Rocks are the collapsers that aren't icicles.
        List<GameObject> rocks = new List<GameObject>();
        // The icicles are already listed under Stalactite, so the is-check keeps them out of the
        // Rock list.
        foreach (Collapser collapser in Object.FindObjectsOfType<Collapser>())
        {
            if (!(collapser is IceCollapser))
            {
                rocks.Add(collapser.gameObject);
            }
        }
        m_elements[LevelElementType.Rock] = rocks;

        m_pickups = new List<Pickup>(Object.FindObjectsOfType<Pickup>());
    }

    public List<GameObject> GetElements(LevelElementType type)
    {
        if (m_elements == null)
        {
            // Returns null before Init. After Init, an empty list means the scan found nothing of
            // that type.
            return null;
        }

        List<GameObject> elements = null;
        // Leaves null for a type that Init never scans.
        m_elements.TryGetValue(type, out elements);
        return elements;
    }

    private void AddElements<T>(LevelElementType type, T[] components) where T : Component
    {
        List<GameObject> elements = new List<GameObject>();
        foreach (T component in components)
        {
            elements.Add(component.gameObject);
        }
        // Assigns rather than adds, so a type scanned twice keeps only the latest list.
        m_elements[type] = elements;
    }
}
