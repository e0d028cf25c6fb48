// Fists, guns and inventory, melee and curses, the summon store and pickups, and targets
// in Scene_GlacierPark.
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Each test loads the stage or the main menu, drives it through GameTest's input commands and
/// waits, then asserts on live component state, the engine log and pooled objects.
/// </summary>
public class CombatTests : GameTest
{
    /// <summary>
    /// Shorthand for the player's Weapon component. As a property it is read again on each access,
    /// so it follows whichever P is current after a load.
    /// </summary>
    static Weapon Wep => P.playerWep;
    /// <summary>
    /// Finds a scene object by name and returns its Target component. It is used here for the
    /// crate, the ice block, the spikes and the session target.
    /// </summary>
    static Target T(string name) => Find(name).GetComponent<Target>();
    /// <summary>
    /// Picks a weapon definition out of Common.Weapons by exact WeaponName. First throws if nothing
    /// matches, so a renamed weapon fails the test at this lookup.
    /// </summary>
    static WeaponType Bank(string name) => Common.Weapons.First(w => w.WeaponName == name);
    /// <summary>
    /// True when any active object in any pool list has a name starting with the prefab's name.
    /// StartsWith lets Unity's "(Clone)" suffix on instantiated copies still match.
    /// </summary>
    static bool Pooled(string prefab) => ObjectPool.current.objectLists.SelectMany(l => l).Any(o => o.activeSelf && o.name.StartsWith(prefab));

    /// <summary>Loads stage 1, sends the shop's commands, confirms it and skips the dialog that follows.</summary>
    static void Begin(params string[] shop)
    {
        Load("Scene_GlacierPark");
        // The short wait gives the stage time to start and the summon shop time to open before the
        // shop commands arrive.
        Wait(0.2f);
        Do(shop);
        // Each press is followed by a 0.2 second wait, so the shop and then the dialog handle
        // their input on later frames.
        Do("press Interact", "wait 0.2", "press Cancel", "wait 0.2");
    }

    /// <summary>Once the pickups have landed: left of the glyph, up to its row and along it, touching all four.</summary>
    static void CollectPickups() => Do("wait 3.6", "hold Horizontal -1", "wait 0.5", "release Horizontal", "hold Vertical", "wait 1.4",
        "release Vertical", "hold Horizontal", "wait 1.2", "release Horizontal", "wait 0.3");

    /// <summary>
    /// The 0.6 second wait lets the weapon switch finish before the caller asserts on the newly
    /// equipped weapon.
    /// </summary>
    static void Take(int slot) => Do("press Alpha" + slot, "wait 0.6");

    /// <summary>A fists attack: Fire1, then the hit event its animation sends; returns the damage dealt to target.</summary>
    static int Punch(Target target)
    {
        // Fire1 starts the next combo step and its animation trigger. The hit itself comes from
        // the animation event, which the call below makes directly.
        Do("press Fire1");
        // Health is read after Fire1 but before Attack, so the difference counts only this one
        // hit.
        int before = target.Health;
        P.playerFists.Attack();
        // Zero means the cast missed. For example, 30 health before and 18 after returns 12.
        return before - target.Health;
    }

    // ---------- fists ----------

    [Fact]
    public void FistsComboPunchPunchKickThenStartsOverHittingByTheAttacksStats()
    {
        Begin();
        var crate = T("IceCrate");
        // Stands the player 10 units behind the crate along -Z, within reach of the fists' cast.
        Put(crate.transform.position - new Vector3(0, 0, 10));
        var anim = P.playerVis.playerAnim;
        var fists = Wep.weapons[0].weaponInf;

        // Three attacks 0.1 seconds apart run the combo steps in order. The loop index picks each
        // step's damage range.
        for (int attack = 0; attack < 3; attack++)
        {
            // The upper bound is the maximum minus one, so the maximum is treated as exclusive.
            // For example, a 10 to 15 range accepts 10 through 14.
            Assert.InRange(Punch(crate), fists.RayCastMinDamage[attack], fists.RayCastMaxDamage[attack] - 1);
            Wait(0.1f);
        }
        Assert.Equal(new[] { "Punch01", "Punch02", "Kick" }, anim.Triggers.TakeLast(3));
        Assert.True(Reported("sound", "kickSFX"));
        Assert.True(Reported("sound", "punchSFX"));
        // The combo's hits push the crate away from the player, toward +Z.
        Assert.True(crate.targetRB.velocity.z > 0f);

        // After a 0.6 second pause the combo has reset, so the next Fire1 starts at Punch01 again
        // instead of a fourth step.
        Wait(0.6f);
        Do("press Fire1");
        Assert.Equal("Punch01", anim.Triggers.Last());
        NoErrors();
    }

    // The punch's cast starts 3 ahead along the player's facing, so facing -Z it reaches a crate 12 ahead.
    [Fact]
    public void FistsHitATargetAheadWhicheverWayThePlayerFaces()
    {
        Begin();
        var crate = T("IceCrate");
        // With the crate at z 14 and the player at z 26, the crate is 12 units along -Z from the
        // player.
        crate.transform.position = new Vector3(15, 2, 14);
        Put(new Vector3(15, 2, 26));
        // A yaw of 180 degrees turns the player to face -Z, so the hit depends on the facing and
        // not on world +Z.
        P.transform.rotation = Quaternion.Euler(0, 180, 0);
        Assert.True(Punch(crate) > 0);
        NoErrors();
    }

    // ---------- guns and inventory ----------

    [Fact]
    public void KeysSwitchWeaponsAndTheBlasterFiresWithHeatAndExp()
    {
        Begin();
        // Touching the pickups is what fills the inventory slots after the fists.
        CollectPickups();
        Take(1);
        Assert.Equal(1, Wep.currentWeapon);
        // The HUD icon must be the very sprite object from the bank's Blaster entry, not just an
        // equal one.
        Assert.Same(Bank("Blaster").WeaponIcon, CharacterUI.current.WeaponIcon.sprite);
        Assert.False(P.playerFists.enabled);

        // From the origin the session target lies in the blaster's line of fire.
        Put(new Vector3(0, 2, 0));
        var target = T("SessionTarget");
        Do("press Fire1");
        // Damage is the target's starting health, taken from its info, minus its current health.
        // One blaster shot deals 8 to 12.
        Assert.InRange(target.targetInf.Health - target.Health, 8, 12);
        Assert.True(Reported("sound", "shot_blaster1"));
        // One shot leaves 4 heat, compared to one decimal place.
        Assert.Equal(4f, Wep.weapons[1].WeaponHeat, 1);
        Wait(0.3f);
        // After 0.3 seconds the blaster's overheat bar sits between 0.2 and 0.4, and the exp meter
        // has started filling.
        Assert.InRange(CharacterUI.current.overHeatBars[1].fillAmount, 0.2f, 0.4f);
        Assert.True(CharacterUI.current.expFillMeter.fillAmount > 0f);

        Take(3);
        Wait(0.1f);
        // Once another weapon is equipped, the blaster's overheat bar reads zero.
        Assert.Equal(0f, CharacterUI.current.overHeatBars[1].fillAmount);
        Take(2);
        Assert.Equal("Launcher", Wep.weapons[Wep.currentWeapon].weaponInf.WeaponName);
        NoErrors();
    }

    [Fact]
    public void OverheatedGunWaitsUntilCooledAndLevelsStopAtThree()
    {
        Begin();
        CollectPickups();
        Take(1);
        Put(new Vector3(0, 2, 0));
        var blaster = Wep.weapons[1];
        var target = T("SessionTarget");

        // Three shots 0.3 seconds apart build enough heat to overheat the blaster.
        Do("press Fire1", "wait 0.3", "press Fire1", "wait 0.3", "press Fire1");
        Assert.True(blaster.isOverheating);
        int health = target.Health;
        Do("wait 0.3", "press Fire1");
        // A shot while overheating deals no damage, so the target's health is unchanged.
        Assert.Equal(health, target.Health);
        // Five seconds of cooling clears the overheat, and the next shot hurts the target again.
        Wait(5f);
        Assert.False(blaster.isOverheating);
        Do("press Fire1");
        Assert.True(target.Health < health);

        // Each gain past the level's MaxValues raises one level; at 3 the exp stops at its cap.
        Wep.GainExp(1000f);
        // A single 1000 exp gain raises the weapon one level only, from 1 to 2.
        Assert.Equal(2, Wep.currentWeaponLvl);
        Assert.True(P.playerFX.levelUpEffect.isPlaying);
        Wep.GainExp(0f);
        Wep.GainExp(1000f);
        Assert.Equal(3, Wep.currentWeaponLvl);
        // At level 3 the shown exp equals that level's cap, MaxValues[2], rather than growing past
        // it.
        Assert.Equal(blaster.weaponInf.MaxValues[2], Wep.expDisplay);
        NoErrors();
    }

    [Fact]
    public void WeaponWheelFreezesTimeCrushesColoursAndSwitchesOnRelease()
    {
        Begin();
        CollectPickups();
        var crush = Camera.main.GetComponent<Scr_QualityCrush>();
        // Both wheel axes are held at 10 while WeaponSwitch is held. This opens the wheel with
        // time stopped.
        Do("hold WepInv_MouseX 10", "hold WepInv_MouseY 10", "hold WeaponSwitch", "wait 0.3");
        Assert.Equal(0f, Time.timeScale);
        // While the wheel is open the camera's colour resolution drops below its normal 20.
        Assert.True(crush.colorResolution < 20f);
        Assert.True(Find("WeaponWheel").activeSelf);
        Assert.True(Reported("sound", "wepMenu"));
        // Releasing WeaponSwitch closes the wheel and selects the slot the axes pointed at, slot 1
        // here. Time scale 1 and colour resolution 20 come back.
        Do("release WeaponSwitch", "release WepInv_MouseX", "release WepInv_MouseY", "wait 0.1");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(20f, crush.colorResolution);
        Assert.Equal(1, Wep.currentWeapon);
        NoErrors();
    }

    [Fact]
    public void HomingMissileTurnsToItsTargetAndItsBlastPushesTargets()
    {
        Begin();
        CollectPickups();
        Take(2);
        // The crate ahead and to the side, inside the launcher's lock-on width.
        var crate = T("IceCrate");
        // Puts the player 4 units left of the crate and 32 behind it. The crate is then off the
        // straight line ahead but inside lock-on.
        Put(crate.transform.position + new Vector3(-4, 0, -32));
        Do("press Fire1");
        // Pool list 2 holds the missiles, and the first active one is the missile just fired.
        var missile = ObjectPool.current.objectLists[2].First(m => m.activeSelf).GetComponent<HomingMissile>();
        Assert.Same(crate.transform, missile.target);
        Wait(0.3f);
        // After 0.3 seconds the missile's forward has turned toward +X, toward the crate.
        Assert.True(missile.transform.forward.x > 0.05f);
        Wait(1.7f);
        Assert.False(missile.gameObject.activeSelf);
        Assert.True(crate.Health < crate.targetInf.Health);
        // By 2 seconds the missile is back in the pool, the crate is hurt, and the blast has
        // pushed it past z 38.
        Assert.True(crate.transform.position.z > 38f);

        // A missile with nothing in line goes straight back to the pool.
        Put(new Vector3(30, 2, -20));
        // The one-second wait lets the launcher fire again. 0.1 seconds later no missile is
        // active, because this one found no target.
        Do("wait 1", "press Fire1", "wait 0.1");
        Assert.DoesNotContain(ObjectPool.current.objectLists[2], m => m.activeSelf);
        NoErrors();
    }

    [Fact]
    public void HeldAutomaticGunFiresAtItsRateAndSnowballsHitOrExpire()
    {
        // The shop's first slot turned to the Snowball Gun, which comes to slot 1.
        Begin("hold Horizontal -1", "wait 0.1", "release Horizontal", "wait 0.3");
        CollectPickups();
        Take(1);
        Put(new Vector3(0, 2, 0));
        var target = T("SessionTarget");
        // Pool list 1 holds the snowballs.
        var snowballs = ObjectPool.current.objectLists[1];
        Do("hold Fire1", "wait 0.5", "release Fire1");
        // Holding Fire1 for 0.5 seconds fires three times, counted by the gun's shot sound in the
        // log.
        Assert.Equal(3, EngineHost.Log.Count(l => l == "sound: shot_snowballgun1"));
        Wait(0.3f);
        // Three hits of 6 to 9 each give 18 to 27 damage in all.
        Assert.InRange(target.targetInf.Health - target.Health, 3 * 6, 3 * 9);
        // Snowballs that hit have already gone back to the pool.
        Assert.DoesNotContain(snowballs, s => s.activeSelf);

        Put(new Vector3(30, 2, -20));
        Do("press Fire1", "wait 1.5");
        // From a spot with nothing in line, a snowball is still flying at 1.5 seconds and gone by
        // 2.1, so a miss expires by time.
        Assert.Contains(snowballs, s => s.activeSelf);
        Wait(0.6f);
        Assert.DoesNotContain(snowballs, s => s.activeSelf);
        NoErrors();
    }

    // A number key for a slot past the end of a short weapons list selects nothing and breaks no frame.
    [Fact]
    public void NumberKeyForASlotBeyondAShortWeaponsListIsHarmless()
    {
        Begin();
        // Leaves only the fists in the list, so slot 3 lies past its end.
        Wep.weapons.RemoveRange(1, Wep.weapons.Count - 1);
        Do("press Alpha3", "wait 0.8");
        Assert.Equal(0, Wep.currentWeapon);
        NoErrors();
        // Collecting the pickups adds weapons to the shortened list again, and slot 1 can then be
        // selected.
        CollectPickups();
        Take(1);
        Assert.Equal(1, Wep.currentWeapon);
    }

    // ---------- melee and curses ----------

    [Fact]
    public void MeleeSwingsHitInReachAndTheWickCursesAndBurnsItsMarks()
    {
        Begin();
        CollectPickups();
        Take(3);
        Assert.True(P.playerMeleeWep.enabled);
        // Slot 3 enables the melee component and hands it the bank's Ice Blade definition itself.
        Assert.Same(Bank("Ice Blade"), P.playerMeleeWep.weaponInf);
        var crate = T("IceCrate");
        // Seven units short of the crate is within the blade's reach, and one swing deals 12 to
        // 16.
        Put(crate.transform.position - new Vector3(0, 0, 7));
        Do("press Fire1");
        Assert.InRange(crate.targetInf.Health - crate.Health, 12, 16);
        Assert.True(Reported("sound", "shot_iceblade1"));

        Take(4);
        var wick = P.GetComponentInChildren<WickWeapon>();
        int health = crate.Health;
        Do("press Fire1");
        // The first Wick hit records the crate as its one target and creates one curse.
        Assert.Equal(new[] { crate }, wick.targets);
        Assert.Single(wick.curses);
        Assert.True(Reported("sound", "curse1"));
        // The Wick sits in slot 4, so its exp is read from weapons[4] before the second swing.
        float karma = P.currentKarma, exp = Wep.weapons[4].WeaponExp;
        Do("wait 0.5", "press Fire1");
        // The second swing: its own hit, then 5 from the curse, with exp and karma per curse.
        Assert.InRange(health - crate.Health, 2 + 2 + 5, 3 + 3 + 5);
        Assert.True(Wep.weapons[4].WeaponExp > exp);
        Assert.True(P.currentKarma > karma);

        // After 4.5 seconds the marks have burned out, and both the targets and curses lists are
        // empty.
        Wait(4.5f);
        Assert.Empty(wick.targets);
        Assert.Empty(wick.curses);
        NoErrors();
    }

    [Fact]
    public void WickCursesNoMoreThanMaxCursesAtOnce()
    {
        Begin();
        CollectPickups();
        Take(4);
        // The crate, then within curseTime the ice block: the block's hit burns the crate's curse, but level 1 curses no more.
        var crate = T("IceCrate");
        var block = T("SessionTarget");
        Put(crate.transform.position - new Vector3(0, 0, 7));
        // The first swing curses the crate, and the 0.5 second wait keeps the next swing within
        // curseTime.
        Do("press Fire1", "wait 0.5");
        Put(block.transform.position - new Vector3(0, 0, 7));
        int health = crate.Health;
        Do("press Fire1", "wait 0.1");
        var wick = P.GetComponentInChildren<WickWeapon>();
        // Hitting the block burns the crate's curse for exactly 5 damage.
        Assert.Equal(health - 5, crate.Health);
        Assert.True(block.Health < block.targetInf.Health);
        // The crate stays the single target with a single curse, because level 1 adds no second
        // curse for the block.
        Assert.Equal(new[] { crate }, wick.targets);
        Assert.Single(wick.curses);
        NoErrors();
    }

    // ---------- summon store and pickups ----------

    [Fact]
    public void SummonShopOffersUnlockedWeaponsAndPickupsFillTheInventory()
    {
        // Loads without Begin so the shop is still open when the asserts run. The 0.8 second wait
        // lets it finish opening.
        Load("Scene_GlacierPark");
        Wait(0.8f);
        var shop = SummonStoreManager.current;
        Assert.True(shop.summonShopCanvas.gameObject.activeSelf);
        Assert.False(shop.gameInterfaceCanvas.gameObject.activeSelf);
        // The shop offers the unlocked weapons in this order, and its first slot starts on the
        // Blaster.
        Assert.Equal(new[] { "Blaster", "Snowball Gun", "Launcher", "Ice Blade", "Wick" }, shop.availableWeapons.Select(w => w.WeaponName));
        Assert.Equal("Blaster", shop.weaponName.text);

        // Left from the Blaster skips the three held by other slots; down moves to the next slot.
        Do("hold Horizontal -1", "wait 0.1", "release Horizontal", "wait 0.3");
        Assert.Equal("Snowball Gun", shop.selectedWeapons[0].WeaponName);
        Assert.StartsWith("Snow", shop.weaponName.text);
        Do("hold Vertical -1", "wait 0.1", "release Vertical", "wait 0.3");
        // Down moves the shop's cursor to slot 1.
        Assert.Equal(1, shop.currentSlot);

        // Confirming hides the shop and sends the dialog box its open trigger.
        Do("press Interact", "wait 0.2");
        Assert.False(shop.summonShopCanvas.gameObject.activeSelf);
        Assert.Contains("open", Find("DialogBox").GetComponent<Animator>().Triggers);
        Do("press Cancel", "wait 0.2");
        CollectPickups();
        // After collecting, the inventory is the fists followed by the four chosen weapons, with
        // slot 1 now the Snowball Gun.
        Assert.Equal(new[] { "Fists", "Snowball Gun", "Launcher", "Ice Blade", "Wick" }, Wep.weapons.Select(w => w.weaponInf.WeaponName));
        // Each inventory slot shows the icon of the weapon at the same position.
        Assert.Equal(Wep.weapons.Select(w => w.weaponInf.WeaponIcon), WeaponInventory.current.wepSlots.Select(s => s.sprite));
        // Every pickup is destroyed once it has been touched.
        Assert.Empty(Object.FindObjectsOfType<WeaponPickup>());
        Assert.True(Reported("sound", "equip_wick"));
        NoErrors();
    }

    // Three weapons unlocked, the Snowball Gun without a model, the last slot empty: the shop opens, each slot previews
    // its own weapon's mesh, and Horizontal on the empty slot, with every weapon held elsewhere, leaves it empty.
    [Fact]
    public void SummonShopWithFewerWeaponsThanSlotsKeepsTheEmptySlotAndMatchesMeshes()
    {
        var snowball = Bank("Snowball Gun");
        // Keeps the Snowball Gun's model so the finally block can put it back on the shared bank
        // entry, even when an assertion fails.
        var model = snowball.WeaponObject;
        try
        {
            snowball.WeaponObject = null;
            // The bank and the shop are changed before the Wait, so the shop starts with these
            // values in place.
            SceneManager.LoadScene("Scene_GlacierPark");
            // Removing Ice Blade and Wick leaves three unlocked weapons for four slots.
            GameManager.instance.weaponPrefs.WeaponsBank.RemoveAll(w => w.WeaponName == "Ice Blade" || w.WeaponName == "Wick");
            var shop = SummonStoreManager.current;
            // A selection of -1 and a null weapon mark the fourth slot as empty.
            shop.setSelections = new[] { 0, 1, 2, -1 };
            shop.selectedWeapons = new[] { Bank("Blaster"), snowball, Bank("Launcher"), null };
            Wait(0.5f);
            Assert.True(shop.isEnabled);
            Assert.Same(shop.emptySlot, shop.weaponSlots[3].sprite);

            // One step down the slot list.
            string[] down = { "hold Vertical -1", "wait 0.1", "release Vertical", "wait 0.3" };
            Do(down);
            // The Snowball Gun in slot 1 has no model, so the preview mesh is null rather than
            // left on the previous slot's mesh.
            Assert.Null(shop.weaponMeshFilter.mesh);
            Do(down);
            // Slot 2's preview is the Launcher model's shared mesh.
            Assert.Same(Bank("Launcher").WeaponObject.GetComponent<MeshFilter>().sharedMesh, shop.weaponMeshFilter.mesh);
            Do(down);
            Assert.Equal(3, shop.currentSlot);
            // Runs the input on another task bounded at 5 seconds, so a Horizontal press that
            // never returns fails the test instead of hanging it.
            Assert.True(Task.Run(() => Do("hold Horizontal", "wait 0.1", "release Horizontal", "wait 0.3")).Wait(5000));
            // With every weapon held by another slot, the empty slot keeps -1 and the empty
            // sprite.
            Assert.Equal(-1, shop.setSelections[3]);
            Assert.Same(shop.emptySlot, shop.weaponSlots[3].sprite);
            NoErrors();
        }
        finally { snowball.WeaponObject = model; }
    }

    // ---------- targets ----------

    [Fact]
    public void HitTargetRewardsThePlayerAndItsDeathRunsOnceThenItIsRemoved()
    {
        Begin();
        var crate = T("IceCrate");
        Put(crate.transform.position - new Vector3(0, 0, 10));
        var notoriety = NotorietyManager.instance;
        // One punch gives the player the crate's karma and 0.3 influence, and gives the fists the
        // crate's hurt exp.
        Punch(crate);
        Assert.Equal(crate.targetInf.Karma, P.currentKarma, 3);
        Assert.Equal(0.3f, notoriety.currentInfluence, 2);
        Assert.Equal(crate.targetInf.onHurtExperience, Wep.weapons[0].WeaponExp);
        Assert.Equal("Ice Crate", CharacterUI.current.TargetName.text);
        Assert.Contains(EngineHost.Log, l => l.StartsWith("sound: crate_hit"));

        float karma = P.currentKarma;
        crate.RecieveDamage(100, true);
        Wait(0.1f);
        var score = ScoreManager.current;
        // One kill counts once and shows a one-hit combo worth 5.
        Assert.Equal(1, score.destructiblesKilled);
        Assert.Equal("1 Hit! (+5)", score.comboNameText.text);
        // The crate's death hides the ice gate and shows the gate text.
        Assert.False(Find("IceGate").activeSelf);
        Assert.True(Find("GateText").activeSelf);
        Assert.True(Reported("sound", "crate_break"));
        // Karma rises by 7 in all, as 1 + 1 + 5, compared to three decimals.
        Assert.Equal(karma + 1f + 1f + 5f, P.currentKarma, 3);
        // Influence comes to 3.6, as 0.3 + 0.3 + 3, compared to one decimal.
        Assert.Equal(0.3f + 0.3f + 3f, notoriety.currentInfluence, 1);
        Assert.True(Pooled("fx_deathExplosion"));
        Assert.True(Pooled("particle_destructibleClouds"));
        // The " (Instance)" suffix is stripped so that a per-renderer copy of the rubble material
        // still matches by name.
        Assert.Equal("ice_rubble", crate.GetComponent<Renderer>().sharedMaterial.name.Replace(" (Instance)", ""));

        Wait(1f);
        Assert.Equal(1, score.destructiblesKilled);
        // One second after death the crate still exists and the kill still counts once.
        Assert.True(crate != null);
        Wait(0.6f);
        // By 1.6 seconds the crate has been destroyed, and Unity's overloaded == compares it equal
        // to null.
        Assert.True(crate == null);
        NoErrors();
    }

    [Fact]
    public void CrateCracksThenCrumblesAtItsThresholdsOnce()
    {
        Begin();
        var crate = T("IceCrate");
        var rend = crate.GetComponent<Renderer>();
        // Counts the damage sounds logged so far.
        int sounds() => EngineHost.Log.Count(l => l == "sound: destructible_dmg");
        crate.RecieveDamage(19, false);
        Wait(0.1f);
        // 19 damage keeps the plain ice material. The 20th point switches it to ice_cracked.
        Assert.Equal("ice", rend.sharedMaterial.name);
        crate.RecieveDamage(1, false);
        Wait(0.1f);
        Assert.Equal("ice_cracked", rend.sharedMaterial.name);
        crate.RecieveDamage(5, false);
        Wait(0.1f);
        // 5 more damage past the crack adds no second sound, so each stage plays its sound once.
        Assert.Equal(1, sounds());
        crate.RecieveDamage(15, false);
        Wait(0.1f);
        // 15 more, 40 in total, crumbles the crate to rubble with the second damage sound.
        Assert.Equal("ice_rubble", rend.sharedMaterial.name);
        Assert.Equal(2, sounds());
        NoErrors();
    }

    [Fact]
    public void HazardHurtsOnlyWithinReachAndPlayerDeathClearsCreepAndHint()
    {
        Begin();
        // Health and armour are summed, so harm counts whichever of the two absorbs it.
        int health = P.Health + P.Armor;
        Put(new Vector3(-20, 2, -21));
        Wait(0.2f);
        // At z -21 the hazard does no harm within 0.2 seconds.
        Assert.Equal(health, P.Health + P.Armor);
        Put(new Vector3(-20, 2, -25));
        Wait(0.2f);
        // At z -25 it takes 10 within 0.2 seconds.
        Assert.Equal(health - 10, P.Health + P.Armor);
        Put(new Vector3(-20, 2, -38));
        // The spikes are themselves a Target the fists can hurt.
        Assert.True(Punch(T("IceSpikes")) > 0);

        // Setting health to zero kills the player. The creep is then destroyed and the combat hint
        // hidden.
        P.Health = 0;
        Wait(0.2f);
        Assert.True(P.isDead);
        Assert.Null(Find("Creep"));
        Assert.False(Find("CombatHint").activeSelf);
        NoErrors();
    }

    // An airborne target turned on its side still falls straight down.
    [Fact]
    public void TippedAirborneTargetFallsStraightDown()
    {
        Begin();
        var crate = T("IceCrate");
        crate.transform.position = new Vector3(15, 20, 36);
        crate.transform.rotation = Quaternion.Euler(0, 0, 90);
        Wait(0.3f);
        // Dropped from 20 units high and turned 90 degrees about Z, the crate falls more than 2
        // units in 0.3 seconds.
        Assert.True(crate.transform.position.y < 18f);
        // X and Z stay within 0.5 of where it started, so the fall is straight down.
        Assert.InRange(crate.transform.position.x, 14.5f, 15.5f);
        Assert.InRange(crate.transform.position.z, 35.5f, 36.5f);
        NoErrors();
    }
}
