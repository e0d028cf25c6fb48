using System.Linq;
using UnityEngine;
using Xunit;

public class PropsTests : GameTest
{
    static System.Text.StringBuilder sb = new System.Text.StringBuilder();
    static void P(string s) => sb.AppendLine(s);
    static Player Pl => Player.current;
    static void Put(Vector3 p, Vector3 v = default) { Pl.transform.position = p; Pl.playerRB.velocity = v; }
    static void Begin()
    {
        Load("Scene_GlacierPark");
        Wait(0.2f);
        Do("press Interact", "wait 0.2");
        if (!Pl.playerMov.enabled) Do("press Cancel", "wait 0.2");
    }

    [Fact]
    public void PropsDbg()
    {
        Begin();
        Do("hold Mouse X", "wait 0.6", "release Mouse X", "hold Vertical");
        P("rotY " + CameraFollowTELRILIN.current.rotY);
        int n = 0;
        for (int i = 0; i < 120; i++)
        {
            Wait(0.1f);
            P($"{i} pos {Pl.transform.position} vel {Pl.playerRB.velocity} hp {Pl.Health} ar {Pl.Armor} gate {Find("EventGate")?.activeSelf} sw {Find("Switch").GetComponent<Animator>().GetBool("isPressed")} | " + string.Join(" ", EngineHost.Log.Skip(n)));
            n = EngineHost.Log.Count;
        }
        System.IO.File.WriteAllText("/tmp/props/out.txt", sb + string.Join("\n", EngineHost.Log));
    }
}
