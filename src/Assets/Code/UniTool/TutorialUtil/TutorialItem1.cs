/*
 * Runs the first tutorial step around the newspaper screen. Init starts a coroutine that blocks
 * clicks, opens the share panel for the first zone, and hides the share button. It waits for the
 * newspaper object to register, hides the news back button, shrinks the enter button, then shows
 * the menu with a finger on it. Opening settings closes the guide until the settings back button
 * is pressed, which shows the menu again. Clicking the enter button undoes the button changes,
 * reports step "1", finishes this tutorial and asks the manager to pick the next one.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TutorialItem1 : TutorialBase {
	
	private Button Enter_button;
	
	private Button Back_button;
	
	private GameObject Share_button;

	private Button Setting_button;

    private Button Setting_Back_button;

    private UIGroup setting;

    Vector2 orgin_pos;

    float orgin_width;
	
    public override void Init()
    {
        base.Init();

        StartCoroutine(ShowNewspaper());
    }

    IEnumerator ShowNewspaper()
    {
        OpenClickMask();
        yield return new WaitForSeconds(0.5f);

        UIRoot.ShowSubMenu<UIMapScreenSharePanel>(Global.ZoneConfig.GetFirstZone().id, false);

        Share_button = TutorialManager.Instance.GetTutorialObject("share").gameObject;
        Share_button.gameObject.SetActive(false);

        TutorialObject enter = TutorialManager.Instance.GetTutorialObject("newspaper");
        // Polled each frame, because the panel may register its objects after it opens.
        while (enter == null) {
            enter = TutorialManager.Instance.GetTutorialObject("newspaper");
            yield return null;
        }

        //取消新闻返回按钮
        TutorialObject back = TutorialManager.Instance.GetTutorialObject("newsback");
        Back_button = back.GetButton();
        Back_button.gameObject.SetActive(false);

        Enter_button = enter.GetButton();

        orgin_pos = Enter_button.transform.localPosition;
        RectTransform rect = Enter_button.GetComponent<RectTransform>();
        orgin_width = rect.rect.width;
        // Width 0 at the local origin; the original width and position are kept so
        // EnterButtonClick can restore them.
        rect.sizeDelta = new Vector2(0, rect.rect.height);
        rect.localPosition = new Vector2(0,0);

        Image image = enter.GetImage();

        Enter_button.onClick.AddListener(EnterButtonClick);

        yield return new WaitForSeconds(0.5f);
        EnterMenu();
        CloseClickMask();
    }

    void EnterMenu()
    {
        TutorialObject enter = TutorialManager.Instance.GetTutorialObject("newspaper");
        
        setting = UIRoot.FindInChild<LevelMenu>(null).GetSettingButton();
        Setting_button = setting.GetComponentInChildren<Button>();

        // Added each time the menu is shown and removed again by SettingClick, so one listener is
        // attached at a time.
        Setting_button.onClick.AddListener(SettingClick);

        setting.SetActiveState(true);

        // The enter button's grandparent group is activated together with the settings group.
        Enter_button.transform.parent.parent.GetComponent<UIGroup>().SetActiveState(true);

        Image enterImage = enter.GetImage();
        guide.SetTapOnly(enterImage);
    }

    void SettingClick()
    {
        StopCoroutine(ShowNewspaper());

        guide.Close();

        Setting_button.onClick.RemoveListener(SettingClick);

        Setting_Back_button = TutorialManager.Instance.GetTutorialObject("Setting_Back").GetButton();
        // When back is pressed, its listener is removed and EnterMenu re-adds the settings hook
        // and the finger.
        Setting_Back_button.onClick.AddListener(SetBackClick);
    }

    void SetBackClick()
    {
        Setting_Back_button.onClick.RemoveListener(SetBackClick);

        EnterMenu();
    }
	
	void EnterButtonClick()
	{
        Enter_button.onClick.RemoveListener(EnterButtonClick);

		guide.Close();
        P_DialogManager.Instance.CloseDialog();	

        RectTransform rect = Enter_button.GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(orgin_width, rect.rect.height);
        rect.localPosition = orgin_pos;

		Back_button.gameObject.SetActive(true);

        // Stops the newspaper coroutine if it is still in its last wait, so it cannot show the
        // menu again after the step ends.
        StopAllCoroutines();

        Share_button.gameObject.SetActive(true);
		
		AnalyticsTutorialData("1");

        // The next tutorial is requested after Finished, while this component still exists until
        // the end of the frame.
        Finished();

        TutorialManager.Instance.SelectTutorials();
	}
}
