/*
 * Runs the summon-selection screen. SummonShopInit loads the unlocked weapons and shows the shop,
 * and then Update calls SummonShop every frame until Interact confirms. For each slot,
 * setSelections holds an index into availableWeapons (-1 means empty) and selectedWeapons holds
 * the matching WeaponType. Vertical input moves between slots through SlotChoice, and horizontal
 * input steps the slot's weapon through WeaponChoice, which skips weapons held by other slots. The
 * select graphic's fill also works as an input cooldown, and weapon text is revealed a few
 * characters at a time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SummonStoreManager : MonoBehaviour
{
    public static SummonStoreManager current;

    [Header("Player Info")]
    Player playerInf;
    CameraFollowTELRILIN camInf;

    [Header("Selection Data")]
    public bool enableUnnecessaryShakeFeature = true;
    public int currentSlot;
    public int currentWeapon;
    /// <summary>
    /// SummonShopInit reads these indices as already set, so each must be -1 or valid for the
    /// unlocked list.
    /// </summary>
    public int[] setSelections = new int[4];
    public WeaponType[] selectedWeapons = new WeaponType[4];
    public Image[] weaponSlots = new Image[4];
    public Image selectGFX;
    public Sprite emptySlot;
    public Color selectedSlot;
    public Color unSelectedSlot;
    /// <summary>
    /// Jitter amplitude for each slot, in UI units; WeaponChoice sets the current slot's to 3 and
    /// Update shrinks it.
    /// </summary>
    float[] m_unnecessaryShakeFeature = new float[4];
    /// <summary>
    /// Resting positions recorded in Awake, so the jitter is applied around a fixed point instead
    /// of adding up.
    /// </summary>
    Vector2[] m_unnecessaryOriginFeature = new Vector2[] { Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero };

    [Header("Weapon Data")]
    public WeaponType[] availableWeapons;
    public List<Mesh> weaponMeshes;
    public MeshFilter weaponMeshFilter;
    public MeshRenderer weaponMeshRend;

    [Header("UI Info")]
    public Canvas summonShopCanvas;
    public Canvas wepDisplayCanvas;
    public Canvas gameInterfaceCanvas;
    public Text weaponName;
    public Text weaponDescription;
    /// <summary>
    /// Update runs SummonShop only while this is true.
    /// </summary>
    public bool isEnabled;
    [Header("Text Scrolling")]
    public float textSpeed = 0.2f;
    string m_nameTextGoal;
    string m_nameTextScroll;
    string m_descTextGoal;
    string m_descTextScroll;
    float m_nameTextPos;
    float m_descTextPos;

    [Header("Dialog Event")]
    public DialogEvent dialogEvent;

    private void Awake() 
    {
        current = this;
        // Both shop canvases stay hidden until SummonShopInit shows them.
        summonShopCanvas.gameObject.SetActive(false);
        wepDisplayCanvas.gameObject.SetActive(false);

        if(enableUnnecessaryShakeFeature)
        {
            for (var i = 0; i < weaponSlots.Length; i++)
            {
                m_unnecessaryOriginFeature[i] = weaponSlots[i].rectTransform.anchoredPosition;
            }
        }
    }

    private void Start()
    {
        playerInf = Player.current;
        camInf = CameraFollowTELRILIN.current;
    }

    private void OnEnable() // Sync World Camera to main camera.
    {
        wepDisplayCanvas.worldCamera = Camera.main;
    }

    private void Update()
    {
        if (enableUnnecessaryShakeFeature)
        {
            for (var i = 0; i < m_unnecessaryShakeFeature.Length; i++)
            {
                // The amplitude loses 20% each frame (3, then 2.4, then 1.92, toward zero), and
                // each frame the slot is placed at a new random offset within it.
                m_unnecessaryShakeFeature[i] -= m_unnecessaryShakeFeature[i] * 0.2f;
                weaponSlots[i].rectTransform.anchoredPosition = m_unnecessaryOriginFeature[i] + new Vector2(Random.Range(-m_unnecessaryShakeFeature[i], m_unnecessaryShakeFeature[i]), Random.Range(-m_unnecessaryShakeFeature[i], m_unnecessaryShakeFeature[i]));
            }
        }

        if (isEnabled)
        {
            SummonShop();
        }
    }

    public void SummonShopInit()
    {
        // The array is a snapshot of the unlocked list at the time of this call.
        availableWeapons = GameManager.instance.weaponPrefs.unlockedWeapons.ToArray();                  // Set Available Weapons for player.

        // set up meshes of available weapons.
        foreach (WeaponType wepType in availableWeapons)
        {
            // A weapon without an object gets no mesh, so weaponMeshes matches availableWeapons
            // index for index.
            if(wepType.WeaponObject)
            {
                weaponMeshes.Add(wepType.WeaponObject.GetComponent<MeshFilter>().sharedMesh);
            }
            else
            {
                weaponMeshes.Add(null);
            }
        }

        // Set current weapon in summon slots.
        for(int i = 0; i < weaponSlots.Length; i++)
        {
            // Slots holding -1 show the emptySlot sprite.
            weaponSlots[i].sprite = setSelections[i] > -1 ? availableWeapons[setSelections[i]].WeaponIcon : emptySlot;
        }

        isEnabled = true;
        gameInterfaceCanvas.gameObject.SetActive(false);
        wepDisplayCanvas.gameObject.SetActive(true);
        summonShopCanvas.gameObject.SetActive(true);
        // The camera orbits the player while the shop is open; the no-dialog close path turns this
        // off.
        CameraFollowTELRILIN.current.loopAroundPlayer = true;
        WeaponChoice(0);                                                                                            // Set weapon preview.
        // SlotChoice(0) moves no slot, but it reloads currentWeapon from the current slot,
        // refreshes the preview and sets the highlight.
        SlotChoice(0);
    }

    private void SummonShop()
    {
        // Player control is disabled again on every frame the shop runs.
        playerInf.DisableCtrl();

        // Confirming restores the game interface and spawns the chosen weapons. It then either
        // starts the dialog event or returns the camera, music and control directly.
        if(Input.GetButtonDown("Interact"))
        {
            //Enable Canvasses.
            gameInterfaceCanvas.gameObject.SetActive(true);
            wepDisplayCanvas.gameObject.SetActive(false);
            summonShopCanvas.gameObject.SetActive(false);

            // Spawn Summons.
            SummonGlyph.current.InitSummonSpots(selectedWeapons);

            // After Dialogue.
            if (dialogEvent)
            {
                dialogEvent.BeginDialog();
            }
            else
            {
                camInf.isDialog = false;
                camInf.loopAroundPlayer = false;
                
                if(MusicManager.current)
                {
                    MusicManager.current.IntroMusic();
                }

                playerInf.EnableCtrl();
            }

            // Clearing the flag stops SummonShop from running from the next frame on.
            isEnabled = false;
        }

        // The fill grows 5.1 per second, so from 0 it reaches 1 in about 0.2 s. Image clamps
        // fillAmount at 1, which lets the equality checks below pass.
        if(selectGFX.fillAmount < 1)
        {
            selectGFX.fillAmount = selectGFX.fillAmount + 5.1f * Time.deltaTime;
        }

        GameManager gameInf = GameManager.instance;
        float horiz = gameInf.horiz;
        float vert = gameInf.vert;

        // Both inputs wait for a full fill, and each resets it to 0 (SlotChoice does this itself),
        // so holding a direction repeats about five times a second.
        if(horiz != 0 && selectGFX.fillAmount == 1)         // Horizontal movement --> change weapon.
        {
            selectGFX.fillAmount = 0;
            WeaponChoice(horiz);
        }
        if(vert != 0 && selectGFX.fillAmount == 1 )         // Vertical movement --> change slot.
        {
            SlotChoice(vert);
        }

        // Text Scroll.
        if (m_nameTextPos < m_nameTextGoal.Length)
            m_nameTextPos += textSpeed;
        if (m_descTextPos < m_descTextGoal.Length)
            m_descTextPos += textSpeed;

        // The shown text is rebuilt each frame as a prefix of the goal: at position 2.4, "Sword"
        // shows as "Sw".
        m_nameTextScroll = string.Empty;
        for (int i = 0; i < Mathf.RoundToInt(m_nameTextPos); i++) 
        {
            m_nameTextScroll += m_nameTextGoal[i];
        }
        weaponName.text = m_nameTextScroll;

        m_descTextScroll = string.Empty;
        for (int i = 0; i < Mathf.RoundToInt(m_descTextPos); i++)
        {
            m_descTextScroll += m_descTextGoal[i];
        }
        weaponDescription.text = m_descTextScroll;
    }

    // Playe selection of Slot.
    private void SlotChoice(float select)
    {
        // A negative vertical value moves to the next slot index and a positive one to the
        // previous. There is no wraparound, so input at either end is ignored.
        if (select < 0 && currentSlot < weaponSlots.Length - 1)
        {
            currentSlot++;
            AudioManager.instance.Play("summonSelect");
        }
        if(select > 0 && currentSlot > 0)
        {
            currentSlot--;
            AudioManager.instance.Play("summonSelect");
        }

        selectGFX.fillAmount = 0;
        selectGFX.transform.position = weaponSlots[currentSlot].transform.position;

        // Loads the slot's stored weapon; WeaponChoice(0) then refreshes the preview for it
        // without stepping.
        currentWeapon = setSelections[currentSlot];
        WeaponChoice(0);

        foreach (var wepSlot in weaponSlots)               // Highlight selected slot.
        {
            // Slots are compared by reference, so only the current slot's Image gets the selected
            // color.
            if(weaponSlots[currentSlot] != wepSlot)
            {
                wepSlot.color = unSelectedSlot;
            }
            else
            {
                wepSlot.color = selectedSlot;
            }
        }
    }

    // Player selection of Weapon.
    private void WeaponChoice(float select)
    {
        if (enableUnnecessaryShakeFeature)
        {
            // Every call, including a refresh with 0, shakes the current slot.
            m_unnecessaryShakeFeature[currentSlot] = 3f; 
        }

        bool cwLoop = false;                // Clockwise choice loop.
        // With no available weapons, neither loop runs and the fallback below keeps the slot as it
        // was.
        int tries = availableWeapons.Length;    // Each weapon is tried at most once.
        
        if (select > 0)                     // Choose next weapon.
        {
            while (cwLoop == false && tries-- > 0)  // Loop through available weapons with no repeats.
            {
                AudioManager.instance.Play("summonSelect02");
                // Stepping wraps from the last index to 0, and a weapon is accepted only if no
                // other slot holds it. Example: with four weapons, this slot on 1 and another slot
                // on 2, stepping forward rejects 2 and lands on 3. From -1, the first step lands
                // on 0.
                currentWeapon++;
                if(currentWeapon >= availableWeapons.Length)
                {
                    currentWeapon = 0;
                }
                cwLoop = true;
                for (var i = 0; i < setSelections.Length; i++)
                {
                    if(i != currentSlot && setSelections[i] == currentWeapon)
                    {
                        cwLoop = false;
                    }
                }
            }            
        }
        if(select < 0)                       // Choose previous weapon.
        {
            while (cwLoop == false && tries-- > 0)  // Loop through available weapons with no repeats.
            {
                AudioManager.instance.Play("summonSelect02");
                currentWeapon--;
                if (currentWeapon <= -1)
                {
                    currentWeapon = availableWeapons.Length - 1;
                }
                cwLoop = true;
                // Scanning in reverse finds the same clashes as the forward scan.
                for (int i = setSelections.Length - 1; i > -1; i--)
                {
                    if (i != currentSlot && setSelections[i] == currentWeapon)
                    {
                        cwLoop = false;
                    }
                }
            }
        }

        if (select != 0 && cwLoop == false)             // Every weapon is held by another slot: keep this one's.
        {
            currentWeapon = setSelections[currentSlot];
        }

        // With select 0, this stores whatever currentWeapon already holds.
        setSelections[currentSlot] = currentWeapon;     // Associate choice with current slot.

        if (currentWeapon == -1)                        // If there's no weapon in the slot, erase weapon data.
        {
            selectedWeapons[currentSlot] = null;
        }

        if(currentWeapon > -1)
        {
            selectedWeapons[currentSlot] = availableWeapons[currentWeapon];                                 // Associate Weapon with given slot. 

            // weaponMeshes is indexed like availableWeapons, so a weapon with no object shows no
            // mesh.
            weaponMeshFilter.mesh = weaponMeshes[currentWeapon];                                            // Bring Weapon Mesh into weapon view.
            weaponMeshRend.material = availableWeapons[currentWeapon].weaponMaterial;                       // and adjust materials to current weapon.

            weaponSlots[currentSlot].sprite = availableWeapons[currentWeapon].WeaponIcon;           // Change slot's icon.

            // Text scroll.
            m_nameTextGoal = availableWeapons[currentWeapon].WeaponName;                                     
            m_descTextGoal = availableWeapons[currentWeapon].WeaponDescription;
            weaponName.text = string.Empty;                                                 
            weaponDescription.text = string.Empty;
            // Both positions restart at 0, so the new name and description scroll in from the
            // start.
            m_nameTextPos = 0;
            m_descTextPos = 0;
        }
        else
        {
            weaponSlots[currentSlot].sprite = emptySlot;        // Empty Slot.

            // Bring nothing to view.
            weaponMeshFilter.mesh = null;
            weaponMeshRend.material = null;

            // An empty slot gets placeholder text that scrolls in the same way as a weapon's.
            m_nameTextGoal = "Empty Slot";
            m_descTextGoal = "Select a weapon to summon.";
            m_nameTextPos = 0;
            m_descTextPos = 0;
        }
    }
}
