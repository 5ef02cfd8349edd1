// Stand-in for DOTween (DG.Tweening), the tween engine: the enums and the callback delegate that callers name.
namespace DG.Tweening
{
    // Values as DOTween numbers them (a serialized Ease field keeps its meaning); the stand-in implements these.
    public enum Ease
    {
        Unset = 0,
        Linear = 1,
        InSine = 2,
        OutSine = 3,
        InOutSine = 4,
        InQuad = 5,
        OutQuad = 6,
        InOutQuad = 7,
        /// <summary>
        /// DOTween's eases numbered 8 to 23 are absent here.
        /// </summary>
        OutElastic = 24,
        InBack = 26,
        OutBack = 27,
        OutBounce = 30,
    }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public delegate void TweenCallback();
}
