/*
 * Fills one reward slot with an icon and a count, and opens the gadget detail panel from the
 * slot's info button for the gadget it was given.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIGetgadgetItem : UIGroup {


    [SerializeField]
    private Image icon;

    [SerializeField]
    private Text text;

    private GadgetConfigItem configID;

    /// <summary>
    /// The count text is "X" plus the number, so 3 shows as "X3"; only the first non-null config is
    /// kept, and a coin sprite passed with no config hides the info button.
    /// </summary>
    public void SetIcon(Sprite sprite, int num , GadgetConfigItem nameKey = null)
    {
        icon.sprite = sprite;
        text.text = "X" + num;
        if(nameKey != null)
        {
            if (configID == null)
            {
                configID = nameKey;
                
            }
        }
        if(nameKey == null)
        {
            if(sprite.name.Equals("UI_Icon_Coin") == true)
            {
                transform.Find("Button_Info").gameObject.SetActive(false);
            }
        }
    }

    protected override void Start()
    {
        base.Start();
        if(transform.Find("Button_Info"))
        {
            // A click does nothing until SetIcon has stored a config.
            transform.Find("Button_Info").gameObject.GetComponent<Button>().onClick.AddListener(()=>{   
                
                DailyLandingGadgetDetail temp = DailyLandingGadgetDetail.FindObjectOfType<DailyLandingGadgetDetail>();
                if (configID != null)
                {
                    temp.Init(configID);
                    temp.showPanel();
                }
            });
        }
        else
        {
            Debug.LogError("NO   GanTanhao");
        }
    }
}
