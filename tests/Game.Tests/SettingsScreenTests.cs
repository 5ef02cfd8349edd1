using System.Reflection;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsScreenTests
{
    /// <summary>
    /// Returns FMOD's getVolume result through its out parameter. The call's own result code is not
    /// checked.
    /// </summary>
    static float Volume(FMOD.Studio.EventInstance instance)
    {
        float volume;
        instance.getVolume(out volume);
        return volume;
    }

    // The music P_AmbienceManager plays now (the map's, or the level's once the climb starts).
    static FMOD.Studio.EventInstance Music()
    {
        // Reads a private field by name, so renaming m_SoundEventMusic breaks this only at run
        // time.
        return (FMOD.Studio.EventInstance)typeof(P_AmbienceManager)
            .GetField("m_SoundEventMusic", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(P_AmbienceManager.instance);
    }

    static bool Shown(Transform screen, string image)
    {
        // The on and off images switch by enabling their Image component, not their GameObject.
        return screen.Find(image).GetComponent<Image>().enabled;
    }

    [Fact]
    public void TheMapsSettingsSwitchSoundMusicAndPowerSavingAndTheLanguageScreenChangesTheLanguage()
    {
        GameBoot.Start();
        StartSceneMap map = StartSceneMap.Build(); // a new player's map: tutorial step 1 shows the news, then Settings
        GameObject finger = UIRoot.Instance.transform.Find("UICommon/UITutorialPanel/Tap").gameObject;
        // Allows up to 120 frames for step 1 to show its finger.
        GameBoot.FramesUntil(() => finger.activeSelf, 120);
        FMOD.Studio.EventInstance music = Music();
        Assert.True(SoundManager.Instance.IsPlaying(music)); // the map's music
        Assert.Equal(1f, Volume(music));

        // the tap on the map's settings button: its own call (wired in the view), then what step 1 hooked on it
        UnderThePointer.Tap(map.Menu.GetSettingButton().transform.Find("Button"));
        UISettingsMenuScreen screen = UIRoot.FindInChild<UISettingsMenuScreen>();
        Transform view = screen.transform;
        GameBoot.Frames(1);
        Assert.True(screen.gameObject.activeInHierarchy);
        // Step 1 now points at the settings screen's back button.
        Assert.Same(view.Find("Button_Back").gameObject, TutorialManager.Instance.GetTutorialObject("Setting_Back").gameObject);
        Assert.False(finger.activeSelf);
        Assert.Equal("Settings", view.Find("Text_Title").GetComponent<Text>().text);
        Assert.True(Shown(view, "Sound/Image_SoundOn") && !Shown(view, "Sound/Image_SoundOff"));
        Assert.True(Shown(view, "Sound/Image_MusicOn") && !Shown(view, "Sound/Image_MusicOff"));
        Assert.False(Shown(view, "Button_BatterySaving/Icon"));

        // the sound and music switches
        SoundOptions sound = screen.GetComponentInChildren<SoundOptions>();
        // Each toggle goes from full volume to 0.
        sound.ToggleSound();
        sound.ToggleMusic();
        Assert.Equal(0f, P_GameManager.instance.m_VolumeSound);
        Assert.Equal(0f, P_GameManager.instance.m_VolumeMusic);
        Assert.True(!Shown(view, "Sound/Image_SoundOn") && Shown(view, "Sound/Image_SoundOff"));
        Assert.True(!Shown(view, "Sound/Image_MusicOn") && Shown(view, "Sound/Image_MusicOff"));
        // The music already playing follows the setting at once.
        Assert.Equal(0f, Volume(music));
        // A sound effect started after the switch plays at volume 0.
        Assert.Equal(0f, Volume(SoundManager.Instance.PlayEvent(SFXLib.FX.GrabbedPickup, view)));

        // the battery saving switch
        screen.ToggleBatterySavingMode();
        Assert.Equal(1, P_GameManager.instance.m_PowerSavingMode);
        Assert.True(OptimizeManager.PowerSavingMode);
        Assert.True(Shown(view, "Button_BatterySaving/Icon"));

        // credits and about us open over the settings with their title, and their back button returns to them
        foreach (string button in new[] { "Button_Credits", "Button_AboutUs" })
        {
            UnderThePointer.Tap(view.Find(button));
            // This relies on a page opening as the last child of the settings screen's parent.
            Transform page = view.parent.GetChild(view.parent.childCount - 1); // opened on top
            Assert.True(page.gameObject.activeSelf && screen.gameObject.activeSelf);
            Assert.Equal(button == "Button_Credits" ? "Credits" : "About us", page.Find("Text_Title").GetComponent<Text>().text);
            UnderThePointer.Tap(page.Find("Button_Back"));
            Assert.False(page.gameObject.activeSelf);
            Assert.True(screen.gameObject.activeSelf);
        }

        // the language button opens the language screen over the settings; a language there changes the game's
        // language and closes the menus
        string changedTo = null;
        GlobalEvents.OnLanguageChange += code => changedTo = code;
        UnderThePointer.Tap(view.Find("Button_Language"));
        UILanguageScreen languages = UIRoot.FindInChild<UILanguageScreen>();
        Assert.True(languages.gameObject.activeSelf && screen.gameObject.activeSelf);
        UnderThePointer.Tap(languages.transform.Find("Button_zh-CN"));
        Assert.Equal("zh-CN", LocalizationManager.CurrentLanguageCode);
        Assert.Equal("zh-CN", P_GameManager.instance.m_LanguageCode);
        Assert.Equal("zh-CN", changedTo);
        // The settings screen's title is translated even though the screen is closed.
        Assert.Equal("设置", view.Find("Text_Title").GetComponent<Text>().text);
        Assert.False(languages.gameObject.activeSelf);
        Assert.False(screen.gameObject.activeSelf);
    }

    [Fact]
    public void InALevelThePauseSettingsSwitchTheMusicOffSoTheClimbsMusicStartsSilentAndBackOn()
    {
        GameBoot.Start();
        LevelScene level = LevelScene.Load("100101");
        level.RunStartSequence();
        // the settings button on the level's HUD
        UIPauseSetting pause = UIRoot.FindNode("HUD").GetComponentInChildren<UIPauseSetting>();
        Transform view = pause.transform;
        GameBoot.Frames(1);
        Assert.True(view.Find("Button_Setting").gameObject.activeSelf);
        Assert.False(view.Find("Button_Music").gameObject.activeSelf || view.Find("Button_Voice").gameObject.activeSelf);

        // the settings button slides out the music and sound switches
        pause.ButtonSetting();
        // Allows 15 frames for the slide-out to end.
        GameBoot.Frames(15);
        Assert.False(view.Find("Button_Setting").gameObject.activeSelf);
        Assert.True(view.Find("Button_Music").gameObject.activeSelf && view.Find("Button_Voice").gameObject.activeSelf);
        Assert.Equal(0f, view.Find("Button_Music").localPosition.x);
        // After the slide the music switch sits at x 0 and the sound switch at x -108.
        Assert.Equal(-108f, view.Find("Button_Voice").localPosition.x);
        Assert.True(Shown(view, "Button_Music/Image_On") && !Shown(view, "Button_Music/Image_Off"));

        pause.ToggleMusic();
        Assert.Equal(0f, P_GameManager.instance.m_VolumeMusic);
        Assert.True(!Shown(view, "Button_Music/Image_On") && Shown(view, "Button_Music/Image_Off"));
        pause.ButtonReturn();
        Assert.False(view.Find("Button_Music").gameObject.activeSelf);

        // the first grapple starts the climb and its music, silent
        level.ShootGrappleAt(level.Player.transform.position + new Vector3(0, 20, 0));
        // The climb's music starts within 2 frames of the first grapple.
        GameBoot.Frames(2);
        FMOD.Studio.EventInstance music = Music();
        Assert.True(SoundManager.Instance.IsPlaying(music));
        // Music started while the setting is 0 starts silent.
        Assert.Equal(0f, Volume(music));

        pause.ButtonSetting();
        pause.ToggleMusic();
        Assert.Equal(1f, P_GameManager.instance.m_VolumeMusic);
        // Switching the music back on raises the instance already playing to full volume.
        Assert.Equal(1f, Volume(music));
    }
}
