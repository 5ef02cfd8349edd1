using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class NewPlayerMapTests
{
    [Fact]
    public void ANewPlayersFirstMapShowsTheFirstZonesNewsWithStep1sFingerOnItsGoButtonWhichClosesItAndStep2Follows()
    {
        // GameBoot.Start has to run first, since P_GameManager.instance and
        // TutorialManager.Instance are read straight after it.
        GameBoot.Start();
        GameData data = P_GameManager.instance.m_GameData;
        TutorialManager tutorial = TutorialManager.Instance;
        StartSceneMap.Build(); // the map is ready (OnMainMenuReady) and step 1 starts
        Assert.Equal(1, tutorial.CurrentStepId);
        // UnderThePointer.Tap below sends its tap through this Tapper, so it must sit on the UI
        // root before the first tap.
        UnderThePointer.Tapper pointer = UIRoot.Instance.gameObject.AddComponent<UnderThePointer.Tapper>();
        Transform guide = UIRoot.Instance.transform.Find("UICommon/UITutorialPanel");
        GameObject finger = guide.Find("Tap").gameObject;

        // step 1 opens the news of zone 1001 (read from now on) and points at its go button, back and share hidden
        GameBoot.FramesUntil(() => finger.activeSelf, 90);
        // The finger is active by now, so step 1 has already opened the news panel this finds.
        UIMapScreenSharePanel news = UIRoot.FindInChild<UIMapScreenSharePanel>();
        Assert.True(news.m_GroupActive);
        Assert.Equal(ScriptLocalization.Get("News_1001_Title"), news.transform.Find("Text_Title").GetComponent<Text>().text);
        Assert.Equal(ScriptLocalization.Get("News_1001_Desc"), news.transform.Find("Text_Message").GetComponent<Text>().text);
        Assert.True(data.GetZoneData("1001").m_ShowNews);
        GameObject go = tutorial.GetTutorialObject("newspaper").gameObject;
        Assert.Same(news.transform.Find("Toolbar/Buttons/Button_Go").gameObject, go);
        Assert.True(go.activeInHierarchy);
        Assert.False(tutorial.GetTutorialObject("newsback").gameObject.activeSelf);
        Assert.False(tutorial.GetTutorialObject("share").gameObject.activeSelf);
        // The finger counts as pointing at the go button when it is within 0.01 world units of it.
        Assert.True(Vector3.Distance(go.transform.position, finger.transform.position) < 0.01f);

        // the finger only: the tap goes through to the go button, whose own call (ButtonGo, wired in the view)
        // closes the news; step 1 is over and step 2 takes the new player to the first zone
        GameObject tapped = UnderThePointer.Tap(pointer, guide.Find("ClickMask").gameObject, guide.gameObject, guide.Find("Mask").gameObject, go);
        Assert.Same(go, tapped);
        Assert.Equal(2, tutorial.CurrentStepId);
        Assert.True(tutorial.GetTutorialObject("newsback").gameObject.activeSelf);
        Assert.True(tutorial.GetTutorialObject("share").gameObject.activeSelf);
        Assert.False(finger.activeSelf);
        Assert.False(news.gameObject.activeSelf);
        // The step components are checked only after one frame. The step id and the objects shown
        // or hidden change at once, but the step components are only checked after that frame.
        GameBoot.Frames(1);
        Assert.Null(tutorial.GetComponent<TutorialItem1>());
        Assert.NotNull(tutorial.GetComponent<TutorialItem2>());
        Assert.Equal("1001", MapZoneManager.instance.m_currentSelectedZone);
    }
}
