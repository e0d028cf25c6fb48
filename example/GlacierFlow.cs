// Scene_GlacierPark's flow part: the results portal, a gate across the way west of the spawn; the player in it ends the stage.
using UnityEngine;

public static partial class Scenes
{
    static partial void GlacierFlow()
    {
        var portal = Build.Box("ResultsPortal", null, new Vector3(-35, 4, 0), new Vector3(6, 8, 80), trigger: true).gameObject;
        Build.Add<Portal>(portal, p => { p.StopTimeScale = true; p.PortalSFX = Build.Clip("portal_enter", 1f); });
    }
}
