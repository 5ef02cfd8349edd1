using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Boots the game in this process as the host does, each time as a fresh start of the program: statics back to
// their first values (Unity reloads the scripts' domain at each start), no object left, the persistent data in
// a folder of the test's own.
public static class GameBoot
{
    /// <summary>
    /// Only statics in these assemblies are reset; those in any other assembly keep their values
    /// across starts.
    /// </summary>
    static readonly string[] s_Assemblies = { "Game", "DOTween", "I2Localization", "FMOD", "Swrve", "Yodo1", "Reporter", "PostProcessing" };

    public static string NewDataFolder()
    {
        // A new GUID folder means no two starts share persistent data unless a folder is passed
        // back in.
        string dir = Path.Combine(Path.GetTempPath(), "hangline-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    // A fresh start of the program on the given data folder (a new one when null), stepped until the game data is
    // initialised.
    public static string Start(string dataFolder = null)
    {
        dataFolder = dataFolder ?? NewDataFolder();
        // The player loop and statics are reset, and the data path is set, before booting, because
        // the game reads that path as it starts.
        PlayerLoop.ResetAll();
        ReloadStatics();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataFolder);
        // The game gets up to 600 frames to initialise.
        if (!StartScene.BootGame(600)) throw new InvalidOperationException("the game did not initialise");
        return dataFolder;
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) PlayerLoop.Step();
    }

    public static void FramesUntil(Func<bool> done, int max = 600)
    {
        for (int i = 0; i < max && !done(); i++) PlayerLoop.Step();
        if (!done()) throw new TimeoutException("not done after " + max + " frames");
    }

    // What every static field held when the program had just started, restored at each start as Unity's reload of
    // the scripts' domain would (collections as copies, so that what a run adds to them goes away).
    static Dictionary<FieldInfo, object> s_Initial;

    static void ReloadStatics()
    {
        const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        // The snapshot is taken once, after every class constructor has run, so it holds the
        // values static initialisers set.
        if (s_Initial == null)
        {
            var types = s_Assemblies.Select(name => Assembly.Load(name))
                .SelectMany(a => a.GetTypes())
                .Where(t => !t.ContainsGenericParameters && !t.IsInterface)
                .ToList();
            foreach (Type t in types) RuntimeHelpers.RunClassConstructor(t.TypeHandle);
            s_Initial = new Dictionary<FieldInfo, object>();
            foreach (Type t in types)
                foreach (FieldInfo f in t.GetFields(flags))
                    if (!f.IsLiteral) s_Initial[f] = Copy(f.GetValue(null));
        }
        foreach (var pair in s_Initial)
        {
            FieldInfo f = pair.Key;
            // Init-only fields are not reassigned; a List, Dictionary or HashSet they hold is
            // emptied and refilled in place, so the same instance is kept.
            if (!f.IsInitOnly) { f.SetValue(null, Copy(pair.Value)); continue; }
            object current = f.GetValue(null);
            // Other init-only values, arrays included, keep whatever a run put in them.
            if (current == null || current == pair.Value || !IsCollection(current.GetType())) continue;
            current.GetType().GetMethod("Clear").Invoke(current, null);
            // A dictionary's Add takes two parameters, while a List's or HashSet's takes one.
            MethodInfo add = current.GetType().GetMethods().First(m => m.Name == "Add" && m.GetParameters().Length == (current is IDictionary ? 2 : 1));
            if (current is IDictionary) foreach (DictionaryEntry e in (IDictionary)pair.Value) add.Invoke(current, new[] { e.Key, e.Value });
            else foreach (object o in (IEnumerable)pair.Value) add.Invoke(current, new[] { o });
        }
    }

    static bool IsCollection(Type t)
    {
        if (!t.IsGenericType) return false;
        Type g = t.GetGenericTypeDefinition();
        return g == typeof(List<>) || g == typeof(Dictionary<,>) || g == typeof(HashSet<>);
    }

    static object Copy(object v)
    {
        if (v == null) return null;
        // Arrays are cloned shallowly, so their elements are shared with the snapshot.
        if (v is Array a) return a.Clone();
        // The three collection types are copied through their copy constructor; any other object
        // is returned as is, so changes made inside it persist across starts.
        return IsCollection(v.GetType()) ? Activator.CreateInstance(v.GetType(), v) : v;
    }
}
