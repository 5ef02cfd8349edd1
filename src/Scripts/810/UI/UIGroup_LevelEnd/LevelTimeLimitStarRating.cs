/*
 * Rating group for time-limited levels. showHB restyles the time-limit image through the UIStyler
 * on that image's GameObject, using the given sub-type.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 限时关卡的星级评价
/// </summary>
public class LevelTimeLimitStarRating : UIGroup {
    [SerializeField]
    private Image TimeLimitIma;
    /// <summary>
    /// 设置关卡信息
    /// </summary>
    /// <param name="levelData">关卡数据key=Level_x(x序号)    value=HELevelData:当前关卡信息</param>
    public void SetInitialLevel(LevelData levelData)
    {
        //判断当前关卡不为空
        if (levelData != null)
        {
            //判断当前关卡的的星级评价{PickupNum}不为空
            if (levelData.GetNumPickupsCollected() != null)
            {
                //获取当前关卡配置 HELevelConfig
                if (levelData.Config() != null)
                {
                    //字符串{text}=当前关卡类型(普通、限时、超级、终极)
                    var text = levelData.Config().leveltype;
                    float usetime = levelData.Config().timeLimit;//字符串{usetime}=限时时间
                    string showtext = usetime.ToString();
                }
            }
        }
    }
    /// <summary>
    /// 设置陀螺方向
    /// </summary>
    /// <param name="stype">陀螺方向值</param>
    public void showHB(StyleSubType stype,string Num)
    {
        // Needs a UIStyler on the same GameObject as TimeLimitIma. Without one, GetComponent
        // returns null and the call throws.
        TimeLimitIma.GetComponent<UIStyler>().SetStyleSubType(stype);
    }
}
