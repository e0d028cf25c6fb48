using UnityEngine;

/// <summary>
/// A weapon lying in the stage, spawned by SummonGlyph. Touching it puts its weapon, at level 1,
/// in the player's next free slot with its icon in the inventory, then the pickup is gone.
/// </summary>
public class WeaponPickup : MonoBehaviour
{
    [Header("Weapon Info")]
    public WeaponType weaponInf;

    [Header("Pickup")]
    public Rigidbody pickupRB;
    /// <summary>
    /// Euler rotation SummonGlyph gives the WorldModel it places under the pickup.
    /// </summary>
    public Vector3 RotAdjust;
    /// <summary>
    /// Set by SummonGlyph on the pickups it spawns.
    /// </summary>
    public bool isSummoned;

    bool isTaken;

    public void PickupInit(WeaponType weapon)
    {
        weaponInf = weapon;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player")) { Collect(); }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.CompareTag("Player")) { Collect(); }
    }

    /// <summary>
    /// The free slot is the first empty entry after the fists, or a new entry while the list is
    /// shorter than the inventory's slots; with every slot full the pickup stays.
    /// </summary>
    void Collect()
    {
        if (isTaken || weaponInf == null) { return; }
        Weapon playerWep = Player.current.playerWep;
        WeaponInventory wepInv = WeaponInventory.current;

        int slot = -1;
        for (int i = 1; i < playerWep.weapons.Count && slot < 0; i++)
        {
            if (playerWep.weapons[i] == null || playerWep.weapons[i].weaponInf == null) { slot = i; }
        }
        if (slot < 0 && playerWep.weapons.Count > 0 && playerWep.weapons.Count < wepInv.wepSlots.Length) { slot = playerWep.weapons.Count; }
        if (slot < 0) { return; }

        WeaponSpecs specs = new WeaponSpecs();
        specs.weaponInf = weaponInf;
        specs.WeaponLvl = 1;
        if (slot < playerWep.weapons.Count) { playerWep.weapons[slot] = specs; }
        else { playerWep.weapons.Add(specs); }

        wepInv.AddWep(slot, weaponInf.WeaponIcon);
        if (weaponInf.Equip) { playerWep.WeaponSounds.PlayOneShot(weaponInf.Equip); }

        isTaken = true;
        Destroy(gameObject);
    }
}
