/*
 * Drives the title menu. Start shows only the main canvas, hides the loading logo and frees the
 * cursor. The public handlers, wired to UI buttons, open web pages in the browser, save and apply
 * the screen mode, load the stage-select scene or quit. Both timed exits set the time scale to
 * zero first, then wait in real time before acting, so the fade animation has time to play.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuManager : MonoBehaviour
{
    [Header("UI Panels")]
    public GameObject MainMenuCanvas;
    public GameObject SettingsCanvas;
    public GameObject SupportCanvas;
    public GameObject StageSelectCanvas;
    bool SelectExitApp;

    [Header("Fade")]
    public GameObject loadingLogo;
    public Animator fadeAnim;

    void Start()
    {
        MainMenuCanvas.SetActive(true);
        SettingsCanvas.SetActive(false);
        StageSelectCanvas.SetActive(false);
        SupportCanvas.SetActive(false);

        loadingLogo.SetActive(false);

        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    public void InitStageSelect()
    {
        // With timeScale at zero, a scaled WaitForSeconds would never finish, so StartGame waits
        // with WaitForSecondsRealtime instead.
        Time.timeScale = 0;
        fadeAnim.SetTrigger("CloseFade");
        StartCoroutine("StartGame");
    }

    IEnumerator StartGame()
    {
        yield return new WaitForSecondsRealtime(0.9f);
        loadingLogo.SetActive(true);
        SceneManager.LoadScene("Scene_StageSelect");
        yield return null;
    }

    public void OpenPatreon()
    {
        Application.OpenURL("https://www.patreon.com/examplestudio");
    }

    public void OpenTwitter()
    {
        Application.OpenURL("https://twitter.com/examplestudio");
    }    
    
    public void OpenDiscord()
    {
        Application.OpenURL("https://discord.gg/exampleinvite");
    }

    public void SelectFullScreen()
    {
        // Saved as 1 for full screen and 0 for windowed; PlayerSettings reads this key on startup.
        PlayerPrefs.SetInt("ScreenMode", 1);
        Screen.fullScreen = true;
    }
    public void SelectWindowed()
    {
        PlayerPrefs.SetInt("ScreenMode", 0);
        // Windowed mode uses the same 950 by 480 size that PlayerSettings applies on startup.
        Screen.SetResolution(950, 480, false);
    }

    public void ExitApp()
    {
        // The flag is never cleared, so repeated clicks start only one exit coroutine.
        if (!SelectExitApp)
        {
            SelectExitApp = true;
            Time.timeScale = 0;
            StartCoroutine("StartExitApp");
        }
    }

    IEnumerator StartExitApp()
    {
        AudioManager.instance.Play("menu_byebye");
        fadeAnim.SetTrigger("CloseFade");
        yield return new WaitForSecondsRealtime(0.9f);

        Application.Quit();
        yield return null;
    }
}
