using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StageSelectManager : MonoBehaviour
{
    [Header("Fade")]
    public Animator fadeAnim;
    public GameObject loadingLogo;

    [Header("District Selection Data")]
    public int districtSelect;
    public Text districtText;
    public string[] districtName = new string[4];
    public Color[] districtTextColor = new Color[4];

    [Header("Stage Selection Data")]
    public int stageSelect;

    public enum Missions
    {
        Wrath,
        Lust,
        Greed
    }
    [Header("Mission Selection Data")]
    public GameObject missionSelectScreen;
    [Range(0,2)]
    public int selectedMission;
    public int currentCondition;
    bool buffer = true;

    public enum SelectionCondition
    {
        district,
        stage,
        mission
    }

    [Header("Animators")]
    public Animator cameraSelect;
    public Animator baseStageSelect;

    private void Start()
    {
        Time.timeScale = 1.0f;                              // Let Time be normal.
        missionSelectScreen.SetActive(false);               // Let mission select display be disabled by default.
        selectedMission = (int)Missions.Lust;               // Let middle stage be pre-selected.
        fadeAnim.SetTrigger("OpenFade");                    // Fade transition upon entering Scene.
        // Input is ignored for 0.4 s while the opening fade plays.
        StartCoroutine("Buffer");                           // A small time interval to allow for a smoother menu transition.
    }

    void Update()
    {
        // The local functions below capture this value for the current frame.
        float horiz = GameManager.instance.horiz;           // Use to navigate menu.

        void Debug()
        {
            // Debug controls
            if (Input.GetKeyDown(KeyCode.B))
            {
                SceneManager.LoadScene("Scene_NpcTest");
            }
            if (Input.GetKeyDown(KeyCode.C))
            {
                SceneManager.LoadScene("Scene_GlacierPark");
            }
        }

        // Districts wrap over 0..3, so districtName and districtTextColor need at least 4 entries.
        void DistrictSelection() // Controls selection of districts.
        {
            if (horiz > 0)
            {
                AudioManager.instance.Play("menuSelect");

                if (districtSelect < 3)
                {
                    districtSelect++;
                }
                else
                {
                    districtSelect = 0;
                }

                cameraSelect.SetInteger("districtSelect", districtSelect);  // Move camera to next selected district.
                cameraSelect.SetTrigger("makeSelect");
                StartCoroutine("Buffer");
            }

            if (horiz < 0f)
            {
                AudioManager.instance.Play("menuSelect");

                if (districtSelect > 0)
                {
                    districtSelect--;
                }
                else
                {
                    districtSelect = 3;
                }

                cameraSelect.SetInteger("districtSelect", districtSelect);  // Move camera to next selected district.
                cameraSelect.SetTrigger("makeSelect");
                StartCoroutine("Buffer");
            }

            // Only districts 0 and 3 can be entered; the other two can be browsed but not
            // selected.
            if (Input.GetButtonDown("Jump") && districtSelect == 0 || Input.GetButtonDown("Jump") && districtSelect == 3)
            {
                // Each change of condition restarts Buffer, so the next state ignores the same
                // press.
                currentCondition = (int)SelectionCondition.stage;           // Condition Check to enable Stage selection on current district.
                cameraSelect.SetTrigger("enterDistrict");                   // Move camera to district.
                baseStageSelect.SetBool("stageSelection", true);            // Transition to stage selection state.
                baseStageSelect.SetTrigger("select");                       // Select current stage.
                baseStageSelect.SetInteger("currentDistrict", districtSelect);
                baseStageSelect.SetInteger("currentStage", 0);
                AudioManager.instance.Play("menuConfirm");
                StartCoroutine("Buffer");
            }
        }

        // Stages wrap over 0..1; entering a district always starts at stage 0.
        void StageSelection()               // Controls selection of stages.
        {
            if (Input.GetButtonDown("Jump"))                                                // Jump/Select Input.
            {
                AudioManager.instance.Play("menuConfirm");

                cameraSelect.SetTrigger("missionSelect");                                   // Transition to mission select.
                currentCondition = (int)SelectionCondition.mission;
                missionSelectScreen.SetActive(true);
                StartCoroutine("Buffer");
            }

            if (Input.GetButtonDown("Interact") || Input.GetButtonDown("Cancel"))           // Inspect/Back Input.
            {
                currentCondition = (int)SelectionCondition.district;                        // Go back to District selection.
                cameraSelect.SetTrigger("leaveDistrict");                                   // Transition back to District.
                baseStageSelect.SetBool("stageSelection", false);                           // Transition back to initial select state.
                AudioManager.instance.Play("inspect");
                stageSelect = 0;
            }

            // Change Stage selection
            if (horiz > 0)
            {
                if (stageSelect < 1)
                {
                    stageSelect++;
                }
                else
                {
                    stageSelect = 0;
                }
                AudioManager.instance.Play("menuSelect");
                baseStageSelect.SetInteger("currentStage", stageSelect);
                baseStageSelect.SetTrigger("select");
                StartCoroutine("Buffer");
            }

            if (horiz < 0f)
            {
                if (stageSelect > 0)
                {
                    stageSelect--;
                }
                else
                {
                    stageSelect = 1;
                }
                AudioManager.instance.Play("menuSelect");
                baseStageSelect.SetInteger("currentStage", stageSelect);
                baseStageSelect.SetTrigger("select");
                StartCoroutine("Buffer");
            }
        }

        void MissionSelection()             // Controls selection for a stage's missions
        {
            if (Input.GetButtonDown("Jump"))
            {
                AudioManager.instance.Play("menuConfirm");
                StartCoroutine("Buffer");

                // This value is overwritten with stageSelect + 1 when StartGame runs.
                GameManager.instance.setStage = 1;              // Initialize Stage Selection By setting save info to Stage 1.

                // initialize stage selection here
                InitStageSelect();
            }

            if (Input.GetButtonDown("Interact") || Input.GetButtonDown("Cancel"))           // Inspect/Back Input.
            {
                currentCondition = (int)SelectionCondition.stage;                           // Go back to Stage selection.
                baseStageSelect.SetBool("stageSelection", true);                            // Change UI Desplay to regular stage selection.
                cameraSelect.SetTrigger("enterDistrict");                                   // Transition back to District.
                AudioManager.instance.Play("inspect");
                selectedMission = (int)Missions.Lust;                                       // Set mission selection to 1.
                StartCoroutine("Buffer");
            }
        }

        districtText.text = districtName[districtSelect];
        districtText.color = districtTextColor[districtSelect];

        // Only conditions 0, 1 and 2 are handled; any other value ignores all input.
        switch (currentCondition)                                                        // Conditions for Player to interact with menu.
        {
            case (int)SelectionCondition.district:
                districtText.enabled = true;
                if (!buffer)
                {
                    DistrictSelection();
                }
                break;

            case (int)SelectionCondition.stage:
                districtText.enabled = false;
                missionSelectScreen.SetActive(false);
                if (!buffer)
                {
                    StageSelection();
                }
                break;

            case (int)SelectionCondition.mission:
                if (!buffer)
                {
                    MissionSelection();
                }
                break;
        }

        Debug();
    }

    IEnumerator Buffer()            // Buffer to control input.
    {
        buffer = true;
        // This waits in scaled time, so when timeScale is 0 the buffer stays on.
        yield return new WaitForSeconds(0.4f);
        buffer = false;
    }

    public void InitStageSelect()
    {
        Time.timeScale = 0;
        fadeAnim.SetTrigger("CloseFade");
        // stageSelect is zero-based, while stage numbers in GameManager start at 1.
        StartCoroutine("StartGame", stageSelect + 1);
    }

    IEnumerator StartGame(int stageNum)
    {
        // The wait is in real time because timeScale was just set to 0.
        yield return new WaitForSecondsRealtime(0.9f);
        loadingLogo.SetActive(true);
        GameManager.instance.setStage = stageNum;           // Define Stage that should be loaded after Stage Select in GameManager.
        SceneManager.LoadScene("Scene_SukiHub");
        yield return null;
    }
}
