/*
 * Countdown display for time-limited levels. GameStart reads the level's time limit, resets the
 * displays and turns on the per-frame update. The update only runs while the game mode is Limit.
 * Each frame it shows the remaining time as whole seconds plus one decimal, stores the whole
 * seconds played through SetUserTime, and switches to a red whole-second counter when less than
 * 5.9 seconds remain. When play time passes the limit, it kills the player once and shows 0.0.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level限制体力时间组件
/// </summary>
public class UIGroup_LimitTimer : MonoBehaviour {

    /// <summary> Level限制时间 </summary>
    [SerializeField]
    private Text m_LimitLevelText;
    /// <summary> Level限制时间 小数点后一位 </summary>
    [SerializeField]
    private Text m_TextLevelTimeAfterDecimal;
    /// <summary> Level结束剩余5秒的警告显示时间 </summary>
    [SerializeField]
    private Text m_LimitLevelRed;
    /// <summary> 修改前数值(警告数值) </summary>
    private int m_WarningTimerLastFrame;
    /// <summary>
    /// Set by GameStart and cleared on timeout, so the kill happens only once.
    /// </summary>
    private bool IsStarting;
    /// <summary> 限制时间 </summary>
    private int LimitLevelTime;
    // Use this for initialization
    void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
        //游戏开始的时候
        if (IsStarting && LevelManager.instance.m_GameMode == GameMode.Limit)
        {
            // Example: a limit of 10 and 0.8 s played give temp 9.2.
            float TimeLeft = (float)LimitLevelTime;//关卡限制时间
            float usetime = LevelManager.instance.GetTimeBeenPlayingLevel();//游戏运行时间
            float temp = TimeLeft - usetime;//可运行时间 = 关卡限制时间  -  游戏运行时间
            // Still within the limit: the normal display is updated. Otherwise the timeout branch
            // runs.
            if (usetime <= TimeLeft)
            {
                // At exactly zero play time, the full limit is shown, such as "10" and ".0".
                if (usetime == 0)
                {
                    //当游戏运行时间为0时,显示限制时间一位小数点 10.0
                    m_LimitLevelText.text = TimeLeft.ToString("F0");
                    m_TextLevelTimeAfterDecimal.text = ".0";
                }
                else
                {
                    //当游戏运行时间大于0时，显示向下取整数  9.2
                    m_LimitLevelText.text = Mathf.Floor(temp).ToString("F0");
                    // With temp 9.2, the whole part shows "9", and "0.2" loses its leading zero to
                    // become ".2".
                    m_TextLevelTimeAfterDecimal.text = (temp % 1).ToString("F1").Substring(1);
                }
            }
            else
            {
                //否则直接掉落
                IsStarting = false;
                FindObjectOfType<PlayerController>().Kill(CauseOfDeath.TimeOut);
                m_LimitLevelText.text = "0";
                m_TextLevelTimeAfterDecimal.text = ".0";
            }

            //将运行时向下取整转回字符串   如90.2 = 90
            string usetimestr = Mathf.Floor(usetime).ToString("F0");
            //将此数值存储在SDK数据中  为后面SDK分析统计准备
            UpdataText(usetimestr);
            //小于运行可操作时间 5.9
            if (temp < 5.9)
            {
                //当可操作小于等于5秒时运行此逻辑  4.7
                int currentTimer = (int)Mathf.Ceil(temp);
                // The text is only reassigned when the shown number changes.
                if (m_LimitLevelRed.text != currentTimer.ToString())
                {
                    m_LimitLevelRed.text = currentTimer.ToString();
                }
                // The first warning frame swaps the normal digits for the red counter. Later
                // frames skip this.
                if (m_LimitLevelRed.gameObject.activeSelf == false)
                {
                    //当前警告不是显示的时候，显示警告色
                    m_LimitLevelRed.gameObject.SetActive(true);
                    //并关闭正常显示限制时间
                    m_LimitLevelText.gameObject.SetActive(false);
                    m_TextLevelTimeAfterDecimal.gameObject.SetActive(false);
                }
                m_WarningTimerLastFrame = currentTimer;
            }
            else
            {
                //关闭警告显示
                if (m_LimitLevelRed.gameObject.activeSelf == true)
                {
                    m_LimitLevelRed.gameObject.SetActive(false);
                }
            }
        }        
    }
    /// <summary>
    /// 当场景中此物体销毁的时候终止执行委托
    /// </summary>
    private void OnDestroy()
    {
        CancelInvoke("InvTime");
    }
    /// <summary>
    /// 关卡开始游戏
    /// </summary>
    public void GameStart()
    {
        //从关卡(HELevelData->HELevelConfig->levelJsonObject->timeLimit)中获得Level限制游玩时间
        LimitLevelTime = LevelManager.CurrentLevelData.Config().timeLimit;

        // Resets the displays from any earlier run: the red warning is hidden and the normal
        // digits are shown.
        m_LimitLevelRed.gameObject.SetActive(false);
        m_LimitLevelText.gameObject.SetActive(true);
        m_TextLevelTimeAfterDecimal.gameObject.SetActive(true);

        IsStarting = true;
    }
    /// <summary>
    /// 记录游玩时间，当时间小于1的时候销毁玩家
    /// </summary>
    void InvTime()
    {
        //游戏开始后的时间
        string time = (LimitLevelTime - (int)LevelManager.instance.GetTimeBeenPlayingLevel()).ToString();
        //记录时间
        UpdataText(time);
        //时间小于1则结束
        if (int.Parse(time) < 1)
        {
            CancelInvoke("InvTime");
            GameObject.FindObjectOfType<PlayerController>().Kill(CauseOfDeath.TimeOut);
        }
    }
    /// <summary>
    /// 记录游玩时间 并计算SDK游玩时间
    /// </summary>
    /// <param name="data">现在时间 - 游戏开始时间</param>
    public void UpdataText(string data)
    {
        // Stores the value on LevelManager for later reads of the user time.
        LevelManager.instance.SetUserTime(data);
    }

}
