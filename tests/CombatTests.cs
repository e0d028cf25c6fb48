using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests : GameTest
{
    [Fact]
    public void Probe()
    {
        Load("Scene_GlacierPark");
        var sw = new System.IO.StringWriter();
        Do("wait 0.2", "press Interact", "wait 0.2", "press Cancel", "wait 4");
        sw.WriteLine(string.Join(", ", Object.FindObjectsOfType<WeaponPickup>().Select(p => p.weaponInf.WeaponName + " " + p.transform.position)));
        Do("hold Horizontal -1", "wait 0.5", "release Horizontal", "hold Vertical", "wait 2", "release Vertical");
        var pl = Player.current;
        sw.WriteLine(pl.transform.position + " " + string.Join(",", pl.playerWep.weapons.Select(w => w?.weaponInf?.WeaponName)));
        Commands.Show(sw);
        sw.WriteLine(string.Join("\n", EngineHost.Log));
        System.IO.File.WriteAllText("/tmp/cb/probe.txt", sw.ToString());
    }
}
