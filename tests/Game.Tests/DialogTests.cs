/*
 * Shows tutorial dialogs through P_DialogManager's static UpdateDialogPanel, called by reflection,
 * and checks the panel under UICommon. A dialog shown with a time above zero displays its
 * localized Dialog_<id> text and a continue button. Continuing closes the panel and adds the id to
 * m_DialogData. With a time of zero that button is hidden, and the panel closes and records the id
 * by itself. The last test checks that a failed credit check opens the message box, and that its
 * button leads to the collection screen.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DialogTests
{
    // P_DialogManager is internal to the game; the tutorial steps call its static UpdateDialogPanel(id, time, y).
    static void ShowDialog(int id, float time, float y)
    {
        // Finds the type by its assembly-qualified name in the Game assembly and invokes the
        // static method with a null target, passing the arguments in the order id, time, y.
        Type.GetType("P_DialogManager, Game").GetMethod("UpdateDialogPanel").Invoke(null, new object[] { id, time, y });
    }

    static Transform DialogPanel()
    {
        return UIRoot.Instance.transform.Find("UICommon/UIDialogPanel");
    }

    [Fact]
    public void ADialogShowsOnTheDialogPanelAndContinueClosesAndRecordsIt()
    {
        GameBoot.Start();
        GameData data = P_GameManager.instance.m_GameData;
        Transform panel = DialogPanel();
        Text text = panel.Find("Dialog/Content/Text").GetComponent<Text>();
        Button next = panel.Find("Dialog/Button_Continue").GetComponent<Button>();

        // TutorialItem3, once the first level's start sequence has finished
        ShowDialog(2, 0.5f, -470f);
        // Forty frames pass before the panel text is read.
        GameBoot.Frames(40);
        Assert.Equal(ScriptLocalization.Get("Dialog_2"), text.text);
        Assert.True(next.gameObject.activeSelf);
        Assert.DoesNotContain(2, data.m_DialogData);

        next.onClick.Invoke();
        Assert.False(panel.gameObject.activeSelf);
        Assert.Contains(2, data.m_DialogData);

        // TutorialItem13, later in a level, once the player has climbed near its marked spot
        ShowDialog(502, 0.5f, -477.75f);
        GameBoot.Frames(40);
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal(ScriptLocalization.Get("Dialog_502"), text.text);
    }

    [Fact]
    public void AnAutomaticDialogClosesByItselfAndIsRecorded()
    {
        GameBoot.Start();
        GameData data = P_GameManager.instance.m_GameData;
        Transform panel = DialogPanel();

        ShowDialog(301, 0f, -200f);
        Assert.True(panel.gameObject.activeSelf);
        Assert.False(panel.Find("Dialog/Button_Continue").gameObject.activeSelf);

        GameBoot.FramesUntil(() => !panel.gameObject.activeSelf, 240);
        Assert.Contains(301, data.m_DialogData);
    }

    [Fact]
    public void NotEnoughCoinsOpensTheMessageBoxWhoseButtonLeadsToTheCoinShop()
    {
        GameBoot.Start();
        P_EconomyManager.instance.AwardCredits(10);

        // With 10 credits against a cost of 50 the check answers false, and it also opens the
        // message box read below.
        Assert.False(P_EconomyManager.instance.HasEnoughCredits(50));

        UIMessageBox box = UIRoot.FindInChild<UIMessageBox>();
        Assert.True(box.gameObject.activeSelf);
        Assert.Equal(ScriptLocalization.Get("Info_NotEnoughFunds"), box.transform.Find("Message/Text").GetComponent<Text>().text);
        Assert.Equal(ScriptLocalization.Get("Info_Button_PurchaseCoin"), box.transform.Find("Button1/Text").GetComponent<Text>().text);

        box.Button1Click();

        Assert.False(box.gameObject.activeSelf);
        Assert.True(UIRoot.FindInChild<UICollectionScreen>().gameObject.activeSelf);
    }
}
