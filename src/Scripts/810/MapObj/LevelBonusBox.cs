using UnityEngine;

/// <summary>
/// Level限制体力时间后的宝箱，玩家通关后获取宝箱
/// </summary>
public class LevelLimitBox : MonoBehaviour {
    /// <summary> 宝箱动画 </summary>
    [SerializeField]
    private Animator BoxAni;
    /// <summary> 宝箱开发时发生的粒子特效 </summary>
    [SerializeField]
    private ParticleSystem vfx;

    // Use this for initialization
    void Start () {
        // This subscribes to a static event and pairs with the unsubscribe in OnDestroy, so a
        // destroyed box is not left on the event.
        LevelEnd.OnReachingEndMarker += OpenBox;
    }
    private void OnDestroy()
    {
        LevelEnd.OnReachingEndMarker -= OpenBox;
    }
    /// <summary>
    /// 播放宝箱动画和粒子效果
    /// </summary>
    public void OpenBox(Vector3 vc)
    {
        // The position argument is not used. The animation restarts "Shake" from time 0 on layer
        // 0, and each missing component is skipped on its own.
        if (BoxAni != null)
            BoxAni.Play("Shake", 0, 0f);
        if (vfx != null)
            vfx.Play();
    }
}
