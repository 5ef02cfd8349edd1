/*
 * Subscription offer page. Init asks the purchase manager for product and subscription info. It
 * then writes the price into the localized description, sizes the description box and switches the
 * buy button between buy and time-left states. It also picks a font by language and draws
 * underscore underlines under the terms and privacy texts. A successful purchase through Buy
 * raises the stored purchase count, marks the player subscribed, opens SubscriptionAward for one
 * day and sends an analytics bucket. The page keeps a language-change handler from Awake to
 * OnDestroy to refresh the price text.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class UISubscription : UIGroupSubMenu
{

    [SerializeField]
    private Text m_SubscritionDes;

    [SerializeField]
    private Text m_ButtonText;
    [SerializeField]
    private Button m_Button;
    [SerializeField]
    private Text m_Date;

    [SerializeField]
    private Text m_URL_Term;
    [SerializeField]
    private Text m_URL_Term_Line;
    [SerializeField]
    private Text m_URL_Privacy;
    [SerializeField]
    private Text m_URL_Privacy_Line;

    [SerializeField]
    private Font FZ;
    [SerializeField]
    private Font Bung;

    private string Des1 = "Subscribe_DescNode_1";
    private string Des2 = "Subscribe_DescNode_2";

    private string LeftTime = "Privacy_LeftTime";
    private string Subsribe = "Subsribe_Now";
    private string Date = "Subscribe_FreeDays_Title";

    /// <summary>
    /// PlayerPrefs key for the number of successful purchases on this device.
    /// </summary>
    const string K_SUBSCRIPTION_TIMES = "Subscription_times";

    protected override void Awake()
    {
        base.Awake();
        GlobalEvents.OnLanguageChange += OnLanguageChange;

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvents.OnLanguageChange -= OnLanguageChange;
    }

    /// <summary>
    /// Init runs on every switch-on, as well as from InitSubMenu.
    /// </summary>
    public override void SetActiveState(bool switchOn)
    {
        base.SetActiveState(switchOn);

        if (switchOn)
        {
            Init();
        }
    }

    protected override void InitSubMenu(object param)
    {
        base.InitSubMenu(param);
        Init();
       
        //埋点
        P_AnalyticsManager.ButtonClick("behavior.subscribeCard.Show");
        
    }

    public void Init()
    {
        Debug.Log("Get RequestProductsInfo");
        P_PurchaseManager.instance.RequestProductsInfo();
        P_PurchaseManager.instance.QuerySubscriptions();

        SetPrice();

        //动态适应文字
        
        RectTransform rect = m_SubscritionDes.transform.parent.GetComponent<RectTransform>();
        
        // Sizes the description's parent to the text's preferred height plus 200. A 340-unit text
        // gives a 540-unit box.
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, m_SubscritionDes.preferredHeight + 200);

        UnityEngine.Debug.Log(Global.IsSubscribed);

        if (Global.IsSubscribed)
        {
            // While subscribed, the button shows the remaining time in place of "{n}" and cannot
            // be clicked.
            m_ButtonText.text = Global.Translate(LeftTime).Replace("{n}", Global.SubscriptionLeftTime.ToString());
            m_Button.interactable = false;
        }else
        {
            m_Button.interactable = true;
            m_ButtonText.text = Global.Translate(Subsribe);
        }

        if (Global.CurrentLanguage == "Chinese (Simplified)")
        {
            m_ButtonText.font = FZ;

        }else
        {
            m_ButtonText.font = Bung;
        }


        // Underline lengths use the UTF-8 byte count. A character that takes several bytes, such
        // as a CJK character at 3 bytes, lengthens the line more than an ASCII letter does.
        SetLine(m_URL_Term_Line, System.Text.Encoding.UTF8.GetBytes(m_URL_Term.text).Length);
        SetLine(m_URL_Privacy_Line, System.Text.Encoding.UTF8.GetBytes(m_URL_Privacy.text).Length);
    }

    private void SetPrice()
    {
        string  price = P_PurchaseManager.instance.GetLocalisedPriceString(Global.SubscriptionID);

        m_SubscritionDes.text = Global.Translate(Des1).Replace("{0}", price) + "\n\n" + Global.Translate(Des2)+"\n";
        // Forces left-to-right before translating the free-days title.
        LocalizationManager.IsRight2Left = false;
        m_Date.text = LocalizationManager.GetTermTranslation(Date).Replace("{0}", price);
    }

    private void OnLanguageChange(string languageCode="")
    {
        // Refreshes the price only when the purchase manager is initialised.
        if(P_PurchaseManager.instance.m_Initialised)
        {
            SetPrice();
        }
    }

    public void Buy()
    {
        // The result arrives later through PurchaseCallBack.
        P_PurchaseManager.instance.BuyProductID(Global.SubscriptionID, PurchaseCallBack);

        // Runs straight after starting the purchase, before the callback has reported a result.
        Init();
        //行为追踪
        P_AnalyticsManager.ButtonClick("behavior.subscribeCard.Click");
    }
    /// <summary>
    /// 获取订阅次数埋点统计
    /// </summary>
    private void PurChasePoint(int times)
    {
        // Buckets the purchase count: 1 to 10 is "1-10", and 11 or more is "Over10".
        string type = "1-10";
        if (times > 10)
        {
            type = "Over10";
        }
        P_AnalyticsManager.SubScriptionBuy(type);
    }

    void PurchaseCallBack( bool callback)
    {
        if (callback)
        {
            // GetInt returns 0 when the key is missing, so the first success stores 1.
            int subscription = GetSubscription();
            subscription += 1;
            SetSubscription(subscription);
            
            Debug.Log("Subscriptions Call Back");
            Global.IsSubscribed = true;
            Init();
            if (Global.IsSubscribed)
            {
                // Both branches open the award popup with 1 day. They differ only in which award
                // setter records it.
                if (Global.IsProbation)
                {
                    UIRoot.ShowSubMenu<SubscriptionAward>(1);
                    Global.SetSubscriptionAwardProbation(1);
                }
                else
                {
                    UIRoot.ShowSubMenu<SubscriptionAward>(1);
                    Global.SetSubscriptionAward(1);
                }

            }
            PurChasePoint(subscription);
        }
        else
        {
            Debug.Log("Fail");
        }
    }

    private int GetSubscription()
    {
        // Returns 0 when no purchase has been stored yet.
        return PlayerPrefs.GetInt(K_SUBSCRIPTION_TIMES);
    }

    private void SetSubscription(int times)
    {
        PlayerPrefs.SetInt(K_SUBSCRIPTION_TIMES, times);
    }

    public override void ButtonClose()
    {
        base.ButtonClose();
        // Raises the success event only when the page closes while the player is subscribed.
        if (Global.IsSubscribed)
        {
            GlobalEvents.OnBuySubsriptionSuccessBack();
        }
        gameObject.SetActive(false);
    }

    public void Button_Privacy_Policy()
    {
        // Chinese (Simplified) gets its own address. Every other language uses the English one.
        if (Global.CurrentLanguage == "Chinese (Simplified)")
        {
            Application.OpenURL(Privacy_CN);
        }else
        {
            Application.OpenURL(Privacy_EN);
        }
    }
    private string Privacy_EN = "https://www.gamepublisher.example/en/terms/";
    private string Privacy_CN = "https://www.gamepublisher.example/cn/user_agreement/";

    private string Terms_EN = "https://www.gamepublisher.example/en/privacy/";
    private string Terms_CN = "https://www.gamepublisher.example/cn/privacy_policy/";

    public void Button_Term()
    {
        if (Global.CurrentLanguage == "Chinese (Simplified)")
        {
            Application.OpenURL(Terms_CN);
        }
        else
        {
            Application.OpenURL(Terms_EN);
        }
    }

    private void SetLine(Text line,int length)
    {
        line.text = "";
        // Appends one underscore per step while i < length × 0.6, so 10 bytes give 6 underscores
        // and 12 bytes give 8.
        for (int i = 0; i < length*0.6; i++)
        {
            line.text += "_";
        }
    }
}
