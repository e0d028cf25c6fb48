using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void MainMenuStartLoadsStageSelectAfterTheFade()
    {
        Load("Scene_MainMenu");
        Assert.True(Find("MainMenuCanvas").activeSelf);
        Assert.False(Find("SettingsCanvas").activeSelf);
        Assert.False(Find("LoadingLogo").activeSelf);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Do("click Start");
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("CloseFade", Object.FindObjectOfType<MainMenuManager>().fadeAnim.Triggers);
        Wait(0.8f);
        Assert.False(Find("LoadingLogo").activeSelf);
        Wait(0.2f);
        Assert.True(Reported("scene", "Scene_StageSelect"));
    }
}
