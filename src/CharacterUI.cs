/*
 * Heads-up display for the player. Each Update eases the health, armor and weapon-experience bars
 * toward their current ratios, shows the weapon level, and animates the karma face and swirls. In
 * Start, SetParams pulls the player, rigidbody, weapon, drift meter and stage info from
 * Player.current and StageManager.current, so both must already exist. Other code reports events
 * through the public methods: karma gains, heat, drift, shakes, boosts, target names and weapon
 * switches. On countdown stages, GameStartEffect is what starts the timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CharacterUI : MonoBehaviour
{
    public static CharacterUI current;

    [Header("Player Information")]
    public Player playerInf;
    public CharacterInfo charInf;

    Rigidbody playerRB;

    [Header("UI Elements")]
    public Vector2 m_UIOrigin;
    public float m_UIShake;
    GameObject Interface;

    [Header("Stage Elements")]
    public Image StageLogo;
    StageInfo stageInf;

    [Header("Fades")]
    public Animator GeneralFade;
    public Animator PortalSwirl;
    public GameObject GameOverFade;

    [Header("Timer")]
    public Timer timer;
    public Animator timerAnim;

    [Header("UI Effects")]
    public Image SpeedBoostWind;
    public Animator gameStartAnim;
    public AudioClip[] gameStartSFX;

    [Header("Character Attributes/Status")]
    public Image healthMeter;
    public Image armorMeter;

    [Header("Karma Stats")]
    public RectTransform[] karmaSwirls = new RectTransform[4];
    public Image SukiHead;
    public Sprite[] SukiPleasures;
    public AudioClip[] SukiSounds;
    private float maxKarma;

    [Header("Weapon Information")]
    public Sprite WeaponIcoSprite;
    public Image WeaponIcon;
    public Image expFillMeter;
    public Image LvDisplay;
    public Sprite[] LvlDispSprites;

    [Header("Overheat Bars")]
    public Image[] overHeatBars = new Image[2];
    Weapon playerWep;

    [Header("Hoverboard Status Display")]
    public Transform driftMeter;
    public Animator driftMeterAnim;

    [Header("Target Name Display")]
    public Animator TargetDisplay;
    public Text TargetName;

    [Header("Camera Information")]
    public Image FreecamDisp;

    [Header("Debug")]
    public Text VelocityDisp;
    public Scr_QualityCrush qCrush;

    private float m_UIHealthLerp = 1;
    private float m_UIExpLerp;
    private float m_UIShieldLerp;

    private float currentKarm = 0;

    //Boolean checks for karma
    bool yellowSound = false;
    bool orangeSound = false;
    bool redSound = false;

    //Effects
    float alphaEmission = 0.0f;

    /// <summary>
    /// Assigned in Awake so other scripts can reach the display from their own Start.
    /// </summary>
    void Awake() {
        current = this;
    }


    void Start() {
        SetParams();

        // On countdown stages, the timer stays disabled until GameStartEffect enables it.
        if (stageInf.isCountDown) {
            //Player is stationary, cannot move
            timer.enabled = false;
        }
        else {
            timerAnim.SetTrigger("enableTimer");
        }
    }

    public void GameStartEffect() {

        if (stageInf.isCountDown) {
            timer.enabled = true;
            timerAnim.SetTrigger("enableTimer");
        }
        

        gameStartAnim.SetTrigger("gameStart");

        //Set initial animations
        AudioManager.instance.GetComponent<AudioSource>().PlayOneShot(gameStartSFX
            [Random.Range(0, gameStartSFX.Length)]);
        GameManager.instance.gameSessionStarted = true;
    }


    void SetParams() {
        playerInf = Player.current;
        playerRB = playerInf.playerRB;
        playerWep = playerInf.playerWep;

        driftMeter = playerInf.driftMeter;
        driftMeterAnim = playerInf.driftMeterAnim;

        maxKarma = playerInf.maxKarma;
        stageInf = StageManager.current.StageInf;
        StageLogo.sprite = stageInf.StageLogo;

        qCrush = Camera.main.GetComponent<Scr_QualityCrush>();
    }

    void Update() {
        PlayerStatDisp();
        WeaponStatDisp();
        KarmaDisp();

        //Interface shake
        if (Interface != null) {
            // Offsets the element by a random amount within ±m_UIShake on each axis. Once Shake
            // sets the intensity to zero, the offset is zero and the element rests at m_UIOrigin.
            Interface.GetComponent<RectTransform>().anchoredPosition = m_UIOrigin + new Vector2(Random.Range(-m_UIShake, m_UIShake), Random.Range(-m_UIShake, m_UIShake));
        }
    }

    void PlayerStatDisp() {

        //Health lerp
        m_UIHealthLerp += (((float)playerInf.Health / playerInf.maxHealth) - m_UIHealthLerp) * 0.2f;
        healthMeter.fillAmount = m_UIHealthLerp;

        //Armor lerp
        m_UIShieldLerp += (((float)playerInf.Armor / playerInf.maxArmor) - m_UIShieldLerp) * 0.2f;
        armorMeter.fillAmount = m_UIShieldLerp;

        //Velocity Meter
        VelocityDisp.text = playerRB.velocity.magnitude.ToString();

    }

    void WeaponStatDisp() {

        //Weapon Icon
        WeaponIcon.sprite = WeaponIcoSprite;

        //Level display
        LvDisplay.sprite = LvlDispSprites[playerWep.currentWeaponLvl - 1];

        //Set the values
        m_UIExpLerp += ((playerWep.expDisplay / playerWep.weapons[playerWep.currentWeapon].weaponInf.MaxValues[playerWep.currentWeaponLvl - 1]) - m_UIExpLerp) * 0.2f;
        expFillMeter.fillAmount = m_UIExpLerp;

    }
    void KarmaDisp() {

        //A cooling down system...
        foreach (RectTransform rect in karmaSwirls) {

            RotateImage img = rect.GetComponent<RotateImage>();

            //If not suki...
            if (SukiHead.sprite != SukiPleasures[3]) {
                if (img.RotZ > 100) {
                    img.RotZ -= 500 * Time.deltaTime;
                }

                //Adjust sizes
                float x = Mathf.Clamp(rect.localScale.x, 0f, 2f);
                float y = Mathf.Clamp(rect.localScale.y, 0f, 2f);
                float z = Mathf.Clamp(rect.localScale.z, 0f, 2f);

                Vector3 lSc = new Vector3(x, y, z) - new Vector3(0.18f, 0.18f, 0.18f) * Time.deltaTime;

                rect.localScale = lSc;
            }
            else {
                // At full karma, each swirl keeps spinning at a fixed 3000.
                img.RotZ = 3000;
            }
        }

        //Karma Status Displays
        if (playerInf.currentKarma >= maxKarma) {
            SukiHead.sprite = SukiPleasures[3];

            if (!redSound) {
                ObjectPool.PlaySound(SukiSounds[2], 0.5f);
                currentKarm = 0;
                redSound = true;
            }
        }
        else if (playerInf.currentKarma >= maxKarma * 0.5f) {
            SukiHead.sprite = SukiPleasures[2];

            if (!orangeSound) {
                ObjectPool.PlaySound(SukiSounds[1], 0.5f);
                currentKarm = 0;
                orangeSound = true;
            }
        }
        else if (playerInf.currentKarma >= maxKarma * 0.2f) {
            SukiHead.sprite = SukiPleasures[1];

            //Show the second karma displaying thing
            karmaSwirls[1].gameObject.SetActive(true);

            if (!yellowSound) {
                ObjectPool.PlaySound(SukiSounds[0], 1f);
                currentKarm = 0;
                yellowSound = true;
            }
        }
        else {
            SukiHead.sprite = SukiPleasures[0];

        }
    }
    public void UpdateKarmaSwirls(float input) {

        // currentKarm builds up across calls and is added to every swirl's scale on each call, so
        // growth speeds up until a tier sound resets it to zero.
        currentKarm += input * 0.15f * Time.deltaTime;

        //A cooling down system...
        for (int i = 0; i < karmaSwirls.Length; i++) {

            RectTransform lRect = karmaSwirls[i];
            RotateImage img = karmaSwirls[i].GetComponent<RotateImage>();

            if (img.RotZ < 2000) {
                // Gaining karma spins the swirls up by 4000 per second, until they reach 2000.
                img.RotZ += 4000 * Time.deltaTime;
            }

            // Swirl i grows to at most swirlMaxs[i]; for example, the third swirl stops at 1.5.
            float[] swirlMaxs = new float[4] { 0.5f, 1f, 1.5f, 2f };

            //If not suki...
            if (SukiHead.sprite != SukiPleasures[3]) {
                //Adjust sizes
                float x = Mathf.Clamp(lRect.localScale.x + currentKarm, 0f, swirlMaxs[i]);
                float y = Mathf.Clamp(lRect.localScale.y + currentKarm, 0f, swirlMaxs[i]);
                float z = Mathf.Clamp(lRect.localScale.z + currentKarm, 0f, swirlMaxs[i]);

                Vector3 lSc = new Vector3(x, y, z);

                lRect.localScale = lSc;
            }
            else {
                // At full karma, every swirl snaps straight to its cap.
                lRect.localScale = new Vector3(swirlMaxs[i], swirlMaxs[i], swirlMaxs[i]);
            }
        }

    }

    public void WeaponIconChange(Sprite wepIcon) {
        WeaponIcon.GetComponent<Animator>().SetTrigger("WepSwitch");
        WeaponIcoSprite = wepIcon;
    }

    public void HeatBarUpdate(float chargeValue) {

        // Fill is charge over the current weapon's maxEnergy, for example 30 of 60 gives 0.5; a weapon
        // without heat shows an empty bar.
        float maxEnergy = playerWep.weapons[playerWep.currentWeapon].weaponInf.maxEnergy;
        // Only the second bar's fill changes; both bars share the alpha set below.
        overHeatBars[1].fillAmount = maxEnergy > 0 ? chargeValue / maxEnergy : 0;

        // Alpha rises by 0.1 per call while charge is positive and falls by 0.1 per call at zero,
        // so the bars fade in or out over about ten calls.
        if (chargeValue > 0) {
            if (alphaEmission < 1) {
                alphaEmission += 0.1f;
            }

            foreach (Image img in overHeatBars) {
                img.color = new Color(255, 255, 255, alphaEmission);
            }
        }

        if (chargeValue <= 0) {
            if (alphaEmission > 0) {
                alphaEmission -= 0.1f;
            }
            foreach (Image img in overHeatBars) {
                img.color = new Color(255, 255, 255, alphaEmission);
            }
        }

        // Stops alpha from going below zero after a decrement.
        if (alphaEmission < 0) {
            alphaEmission = 0;
        }
    }
    public void UIShake(float velocity, GameObject UIElement) {
        // The origin is read only when no shake is displacing this element.
        if (m_UIShake <= 0 || Interface != UIElement) {
            m_UIOrigin = UIElement.GetComponent<RectTransform>().anchoredPosition;
        }
        Interface = UIElement;

        // A shake already running keeps its first intensity, so a later, stronger call does not
        // raise it.
        if (m_UIShake <= 0) {
            m_UIShake = velocity;
        }
        // Calls made during a shake start extra timers, and the first one to finish ends the shake
        // for all of them.
        StartCoroutine("Shake", UIElement);
    }

    IEnumerator Shake(GameObject UIElement) {
        Interface = UIElement;

        yield return new WaitForSeconds(.3f);
        // After 0.3 s of scaled time the intensity drops to zero, and Update then holds the
        // element at its origin.
        m_UIShake = 0;

        yield return null;
    }

    public void DriftbarUpdate(float driftvalue) {

        //Drift Meters
        if (driftvalue > 0) {
            // The meter is shown only while the drift value is positive.
            driftMeterAnim.SetBool("isEnabled", true);
        }
        else {
            driftMeterAnim.SetBool("isEnabled", false);
        }

        // The value is clamped to 0 to 360 and then scaled, so 100 becomes 370. It is written to
        // the shared material, so every renderer using that material changes with it.
        driftvalue = Mathf.Clamp(driftvalue, 0, 360) * 3.7f;
        driftMeter.GetComponent<SpriteRenderer>().sharedMaterial.SetFloat("_Arc1", driftvalue);
    }

    public void BoostVisual() {
        SpeedBoostWind.GetComponent<Animator>().SetTrigger("Init");
    }

    public void TargetNameDisplay(string name) {

        //Stop the timer c if it's going on...
        StopCoroutine("TNDispTimer");
        // Stopping the previous timer first makes each new name stay visible for a full 1.8 s.
        TargetDisplay.SetBool("enabled", true);
        TargetName.text = name;

        StartCoroutine("TNDispTimer");
    }

    IEnumerator TNDispTimer() {
        yield return new WaitForSeconds(1.8f);
        TargetDisplay.SetBool("enabled", false);
    }

    //Stage Utilties//

    public void ResetStage() {
        // Forwarded to GameManager.instance.
        GameManager.instance.ResetStage();
    }

    public void ResetApplication() {
        GameManager.instance.ResetApplication();
    }
}
