using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Sound and settings: the boot scene's music and button sounds, and the settings kept across starts.</summary>
public class SoundSettingTests : GameTest
{
    [Fact]
    public void TheMenuMusicPlaysAtHomeAndTheMutedBgmStaysSilentAfterARestart()
    {
        BootToHome();
        var music = SoundManager.instance.partMixerMenu.GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Assert.Equal(1f, music.volume);

        var setting = OpenSetting();
        setting.toggleBGM.Press();
        setting.OnClickAccept();
        Assert.Equal(0f, music.volume);

        BootToHome();
        music = SoundManager.instance.partMixerMenu.GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Assert.Equal(0f, music.volume);
    }

    [Fact]
    public void AHomeButtonPlaysTheButtonSound()
    {
        BootToHome();
        var sfx = SoundManager.instance.sfxAudioSource;
        Assert.True(EngineLoop.RunUntil(() => !sfx.isPlaying, 2f));

        ViewManager.instance.CurrentView.transform.Find("BtnHomeWeapon").GetComponent<Button>().Press();

        Assert.True(sfx.isPlaying);
    }

    [Fact]
    public void TheChosenLanguageIsShownAgainAtTheNextStart()
    {
        BootToHome();
        var setting = OpenSetting();
        setting.OnClickRightLanguage();
        setting.OnClickAccept();

        BootToHome();

        setting = OpenSetting();
        Assert.Same(setting.lsSprite[1], setting.imageFlag.sprite);
    }

    static SettingDialog OpenSetting()
    {
        SystemUIControl.instance.topBarControl.ShowSetting();
        EngineLoop.Run(0.5f);
        Assert.True(DialogManager.instance.GetCurrentDialog(DialogIndex.SettingDialog, out var dialog));
        return (SettingDialog)dialog;
    }
}
