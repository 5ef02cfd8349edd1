// Stand-in for namespaces of libraries that the game's files import but use nothing from. A C# namespace exists
// only if a type is in it, hence one internal placeholder class in each; none is meant to be used.

// LitJson, the JSON library: imported by P_GadgetManager, UIDailyGachaScreen, Yodo1ADManager.
namespace LitJson
{
    internal static class NamespacePlaceholder { }
}

// Relief, a utility library: imported by MountainCat.
namespace Relief
{
    internal static class NamespacePlaceholder { }
}

// Relief's dictionary extensions, imported as a namespace by MountainCat.
namespace Relief.Collections.DictionaryExtensions
{
    internal static class NamespacePlaceholder { }
}

// SlungLibrary's publish/subscribe messaging: imported by MountainCat.
namespace SlungLibrary.PubSub
{
    internal static class NamespacePlaceholder { }
}

// CorgiEffect, an effects package: imported by UICollectionScreen.
namespace CorgiEffect
{
    internal static class NamespacePlaceholder { }
}

// DataConfig, a config namespace of another version of the game: imported by UICollectionScreen; nothing in src
// declares it.
namespace DataConfig
{
    internal static class NamespacePlaceholder { }
}

// Tutorial, a tutorial namespace of another version of the game: imported by UICollectionScreen; nothing in src
// declares it (the game's tutorial classes are global).
namespace Tutorial
{
    internal static class NamespacePlaceholder { }
}

// OMGUtilityScripts, a utility package: imported by UIGameOver.
namespace OMGUtilityScripts
{
    internal static class NamespacePlaceholder { }
}
