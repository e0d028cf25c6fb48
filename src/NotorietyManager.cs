/*
 * Tracks the wanted level, from -1 for none up to 4, and shows it as filled star icons. The level
 * rises one step when accumulated influence reaches maxInfluence or when TalleyAlter sees enough
 * cops killed, and other code such as PhoneBooth can also raise currentNotoreity directly.
 * Influence slowly decays in LateUpdate. The static instance is set in Awake so other scripts can
 * reach it from their Start onward.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class NotorietyManager : MonoBehaviour
{
    public enum NotorietySet
    {
        none = -1,
        low = 0,
        fair = 1,
        midrange = 2,
        high = 3,
        highest = 4
    }

    public static NotorietyManager instance;
    public Image[] stars;
    public Sprite unfilledStar;
    public Sprite filledStar;

    public float currentInfluence;
    public float maxInfluence = 50;

    public int currentNotoreity = -1;

    public Animator starAnim;

    public AudioSource aSrc;
    public AudioClip[] starSFX = new AudioClip[5];

    Player playerInf;

    int lastNotoreity = -1;
    void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        playerInf = Player.current;
        currentNotoreity = -1;
    }

    // Update is called once per frame
    void Update()
    {
        // At level -1 the stars are left untouched.
        if (currentNotoreity > -1)
        {
            AlterNotoreity();
        }

        // Only one step per frame: with maxInfluence 50, reaching 50 raises the level by one, and
        // any surplus is dropped when influence resets to 0.
        if (currentInfluence >= maxInfluence)
        {
            currentNotoreity++;
            currentInfluence = 0;
        }
    }

    private void LateUpdate()
    {
        if (currentInfluence > 0)
        {
            // Influence decays by 0.1 per second, so a full 50 takes about 500 s to drain.
            currentInfluence -= .1f * Time.deltaTime;
        }
    }

    public void RecieveInfluence(float value)
    {
        currentInfluence += value;
    }

    /// <summary>
    /// Moves at most one level per call. With 20 cops killed, starting from -1, the level reaches 2
    /// after three calls and stops there until more than 35 are killed.
    /// </summary>
    public void TalleyAlter() //Altering
    {
        switch (currentNotoreity)
        {
            case -1: if (ScoreManager.current.copsKilled >= 1) { currentNotoreity = 0; } break;
            case 0: if (ScoreManager.current.copsKilled > 3) { currentNotoreity = 1; } break;
            case 1: if (ScoreManager.current.copsKilled > 10) { currentNotoreity = 2; } break;
            case 2: if (ScoreManager.current.copsKilled > 35) { currentNotoreity = 3; } break;
            case 3: if (ScoreManager.current.copsKilled > 50) { currentNotoreity = 4; } break;
            default: break;
        }
    }

    public void AlterNotoreity() //Declaring
    {
        foreach (Image star in stars)
        {
            star.sprite = unfilledStar;
        }

        // starSFX holds one clip per level from 0 to 4, and a clip plays only when the level has
        // changed.
        if (currentNotoreity != lastNotoreity && currentNotoreity < 5)
        {
            aSrc.PlayOneShot(starSFX[currentNotoreity]);
            lastNotoreity = currentNotoreity;
        }

        for (int i = 0; i < stars.Length; i++)
        {
            // Level n fills stars 0 through n, so level 0 shows one star and level 2 shows three.
            if (currentNotoreity >= i) { stars[i].sprite = filledStar; }
        }
    }
}
