// Stand-in for DOTween (DG.Tweening.Plugins), the tween engine's plugin namespace: Collapser and CollapsingPanel
// import it and use nothing from it. A namespace exists only if a type is in it, hence this placeholder.
namespace DG.Tweening.Plugins
{
    internal static class NamespacePlaceholder { }
}
