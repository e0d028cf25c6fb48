using UnityEngine;

/// <summary>
/// Skips the intro camera animation and opens the character or stage selection.
/// </summary>
public class CameraSkip : MonoBehaviour
{
    public CharacterSelection charSelection;
    public StageSelectManager stageSelection;

    // Pressed or Unpressed.
    bool m_pressed;

    void Update()
    {
        // m_pressed stays true after the first press, so the skip only fires once for each instance.
        if(!m_pressed) if(Input.GetButtonDown("Jump"))
        {
            this.GetComponent<Animator>().SetTrigger("skip");

            if(charSelection)
            {
                charSelection.charSelectCanvas.SetActive(true);
                charSelection.charSelectActive = true;
                charSelection.m_hQueue = false;
            }
            // Either selection screen may be missing; each one is opened only if it is assigned.
            if(stageSelection) stageSelection.StartCoroutine("Buffer");
            m_pressed = true;
        }
    }
}
