/*
 * Runs the weapon-selection HUD. Keys 1–4 queue a switch directly. Holding "WeaponSwitch" freezes
 * time, opens a five-slot ring and picks a slot from the stick or smoothed mouse direction.
 * Releasing it restores time, resets the Scr_QualityCrush colour level to 20 and switches weapon.
 * toSelect and isSwitching carry the pending choice between frames, and isSwitching is mirrored
 * into Weapon.switchBuffer. Awake publishes the instance as current.
 */
using UnityEngine;
using UnityEngine.UI;
public class WeaponInventory : MonoBehaviour
{
	public Image[] wepSlots = new Image[5];
	public Image[] wepRing = new Image[5];
	public GameObject[] lvlTags = new GameObject[4];
	public Image[] lvlNums = new Image[4];
	public Sprite[] lvlNumGFX = new Sprite[3];

	public static WeaponInventory current;

	private Player playerInf;

	private Weapon playerWep;

	private Scr_QualityCrush qCrush;

	[Header("Weapon Inventory")]
	public GameObject wepInvCanvas;

	public Animator wepInvAnim;

	public Animator wepSwitchAnim;

	public Image wepSwitchIco;

	public Color unSelectedSlot;

	public Color selectedSlot;

	public Color overheatedSlot;

	public Image selectGFX;

	private bool wepInvEnabled;

	public Image pointer;

	private float m_angle;

	private Vector2 m_angleSmoothing;

	private int toSelect;

	private bool isSwitching;

	/// <summary>
	/// Holds the last ring choice so sound and fill replay only when toSelect changes.
	/// </summary>
	private int m_prevSelect = 4;

	private void Awake()
	{
		current = this;
	}

	private void Start()
	{
		playerInf = Player.current;
		playerWep = playerInf.playerWep;
		qCrush = Camera.main.GetComponent<Scr_QualityCrush>();
		foreach (Image image in wepSlots)
		{
			image.color = unSelectedSlot;
		}
		wepInvCanvas.SetActive(false);
	}

	private void Update()
	{
		if (playerInf.isDead || GameManager.instance.isPaused)
		{
			wepInvCanvas.SetActive(false);
			return;
		}
		// The assignment writes isSwitching into switchBuffer and passes the same value to the
		// animator.
		wepSwitchAnim.SetBool("isEnabled", playerWep.switchBuffer = isSwitching);
		WepInventory();
	}

	public void AddWep(int slotNum, Sprite wepIcon)
	{
		wepSlots[slotNum].sprite = wepIcon;
	}

	private void WepInventory()
	{
		int currentWeapon = playerWep.currentWeapon;
		if (GameManager.instance.UsingJoyPad)
		{
			m_angle = Mathf.Rad2Deg * Mathf.Atan2(Input.GetAxisRaw("Joy_LStick Vertical"), Input.GetAxisRaw("Joy_LStick Horizontal")) + 18f;
		}
		else
		{
			// Exponential smoothing that moves 20% toward the raw mouse delta each frame.
			m_angleSmoothing += (new Vector2(Input.GetAxis("WepInv_MouseX"), Input.GetAxis("WepInv_MouseY")) - m_angleSmoothing) * 0.2f;
		}
		// The angle follows the mouse only when the smoothed vector exceeds 2, so small movements
		// keep the last direction.
		if (m_angleSmoothing.magnitude > 2f)
		{
			m_angle = Mathf.Rad2Deg * Mathf.Atan2(m_angleSmoothing.y, m_angleSmoothing.x) + 18f;
		}
		if (toSelect == currentWeapon)
		{
			isSwitching = false;
		}
		if (selectGFX.fillAmount < 1f)
		{
			// Uses unscaled time so the fill still animates while timeScale is 0. It fills from
			// empty in about 0.22 s.
			selectGFX.fillAmount += 4.5f * Time.unscaledDeltaTime;
		}
		selectGFX.transform.position = wepSlots[toSelect].transform.position;
		for (int i = 0; i < wepSlots.Length; i++)
		{
			// Overheating overrides the selected colour. Slots past the weapon count can still
			// show as selected or unselected.
			if (i < playerWep.weapons.Count && playerWep.weapons[i].isOverheating)
			{
				wepSlots[i].color = overheatedSlot;
				lvlTags[i].SetActive(false);
			}
			else if (i == toSelect)
			{
				wepSlots[i].color = selectedSlot;
			}
			else
			{
				wepSlots[i].color = unSelectedSlot;
				lvlTags[i].SetActive(false);
			}
			if (i == toSelect && i < playerWep.weapons.Count)
			{
				lvlTags[i].SetActive(true);
				// Assumes WeaponLvl runs from 1 to lvlNumGFX.Length.
				lvlNums[i].sprite = lvlNumGFX[playerWep.weapons[i].WeaponLvl - 1];
			}
		}
		// Number keys only set the pending choice. The switch itself waits for the check at the
		// end of this method.
		if (Input.GetKeyDown(KeyCode.Alpha1) && currentWeapon != 1)
		{
			toSelect = 1;
			isSwitching = true;
			AudioManager.instance.Play("wepSelect");
			playerWep.StartCoroutine("SwitchBuffer");
			wepSwitchIco.sprite = wepSlots[toSelect].sprite;
		}
		if (Input.GetKeyDown(KeyCode.Alpha2) && currentWeapon != 2)
		{
			toSelect = 2;
			isSwitching = true;
			AudioManager.instance.Play("wepSelect");
			playerWep.StartCoroutine("SwitchBuffer");
			wepSwitchIco.sprite = wepSlots[toSelect].sprite;
		}
		if (Input.GetKeyDown(KeyCode.Alpha3) && currentWeapon != 3)
		{
			toSelect = 3;
			isSwitching = true;
			AudioManager.instance.Play("wepSelect");
			playerWep.StartCoroutine("SwitchBuffer");
			wepSwitchIco.sprite = wepSlots[toSelect].sprite;
		}
		if (Input.GetKeyDown(KeyCode.Alpha4) && currentWeapon != 4)
		{
			toSelect = 4;
			isSwitching = true;
			AudioManager.instance.Play("wepSelect");
			playerWep.StartCoroutine("SwitchBuffer");
			wepSwitchIco.sprite = wepSlots[toSelect].sprite;
		}
		if (Input.GetButton("WeaponSwitch"))
		{
			Time.timeScale = 0f;
			if (!wepInvEnabled)
			{
				wepInvAnim.SetTrigger("enableInv");
				AudioManager.instance.Play("wepMenu");
				toSelect = currentWeapon;
				wepInvEnabled = true;
			}
			wepInvCanvas.SetActive(true);
			// While the ring is open, colour levels drop by 1 per frame down to 5.
			if (qCrush.colorResolution > 5f)
			{
				qCrush.colorResolution -= 1f;
			}
			// Atan2 plus 18 spans -162 to 198 degrees, so negatives wrap into the 0–360 range.
			if (m_angle < 0f)
			{
				m_angle = 360f + m_angle;
			}
			for (int j = 0; j < wepRing.Length; j++)
			{
				// Each ring slot eases 20% per frame toward scale 2.2 if selected, or 1.8
				// otherwise.
				wepRing[j].transform.localScale += (((j == toSelect) ? (Vector3.one * 2.2f) : (Vector3.one * 1.8f)) - wepRing[j].transform.localScale) * 0.2f;
			}
			// Five 72-degree sectors: round(angle/72) gives 0–5, and 5 (angle 324 or more) wraps
			// to 0. For example, 150 gives 2.08, which picks slot 2, but only if a non-null weapon
			// is at that index.
			if (playerWep.weapons.Count > ((Mathf.RoundToInt(m_angle / 72f) < 5) ? Mathf.RoundToInt(m_angle / 72f) : 0) && playerWep.weapons[(Mathf.RoundToInt(m_angle / 72f) < 5) ? Mathf.RoundToInt(m_angle / 72f) : 0] != null)
			{
				toSelect = ((Mathf.RoundToInt(m_angle / 72f) < 5) ? Mathf.RoundToInt(m_angle / 72f) : 0);
			}
			// The 18-degree offset added earlier is removed here, so the pointer follows the stick
			// or mouse direction.
			pointer.transform.rotation = Quaternion.Slerp(pointer.transform.rotation, Quaternion.Euler(0f, 0f, m_angle - 18f), 0.2f);
			if (m_prevSelect != toSelect)
			{
				isSwitching = true;
				SelectWeapon();
			}
			m_prevSelect = toSelect;
			wepSwitchIco.sprite = wepSlots[toSelect].sprite;
		}
		else if (wepInvEnabled)
		{
			selectGFX.fillAmount = 0f;
			wepInvAnim.SetTrigger("disableInv");
			wepInvCanvas.SetActive(false);
			Time.timeScale = 1f;
			AudioManager.instance.Stop("wepMenu");
			qCrush.colorResolution = 20f;
			// On release the switch happens at once only if no weapon is active and the choice
			// differs from the current one.
			if (!playerWep.isWeaponActive && toSelect != currentWeapon)
			{
				playerWep.WeaponSwitch(toSelect);
			}
			wepInvEnabled = false;
		}
		// A pending switch runs once no weapon is active and the ring is closed, and then it is
		// cleared.
		if (!(playerWep.isWeaponActive || !isSwitching || wepInvEnabled))
		{
			playerWep.StartCoroutine("SwitchBuffer");
			playerWep.WeaponSwitch(toSelect);
			isSwitching = false;
		}
		void SelectWeapon()
		{
			selectGFX.fillAmount = 0f;
			AudioManager.instance.Play("wepSelect");
		}
	}
}
