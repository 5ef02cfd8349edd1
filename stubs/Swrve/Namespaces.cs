// Stand-in for the Swrve Unity SDK's namespaces that the Swrve sample scripts import and use nothing from:
// SwrveUnity.Messaging (in-app messages; DemoEditorConversation) and CardGame (the sample game; MainScript,
// MainScript5x). A namespace exists only if a type is in it, hence these placeholders.
namespace SwrveUnity.Messaging
{
    internal static class NamespacePlaceholder { }
}

namespace CardGame
{
    internal static class NamespacePlaceholder { }
}
