using UnityEngine;

public class EndOfTrack : MonoBehaviour
{
    public GameObject WinGFX;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // The player needs a PlayerHoverBoard. The stage's timer finishes, and the stage resets
            // 3 s later.
            other.GetComponent<PlayerHoverBoard>().enabled = false;
            Timer.current.Finnish();
            FindObjectOfType<GameManager>();
            Invoke("DelayToWin", 3);

            WinGFX.SetActive(true);
        }
    }
    void DelayToWin()
    {
        GameManager m_GameManager = FindObjectOfType<GameManager>();
        m_GameManager.ResetStage();
    }
}
