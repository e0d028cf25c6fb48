// Scene_GlacierPark's base: the stage base with Glacier Park's StageInfo, the session target, a ladder and walls.
using UnityEngine;
using UnityEngine.Events;

public static partial class Scenes
{
    static partial void GlacierBase()
    {
        Stage.Base(Build.Asset<StageInfo>("StageInfo_GlacierPark", s =>
        {
            s.StageName = "Glacier Park";
            s.StageLogo = Build.Sprite("logo_glacierpark");
            s.KarmaNeeded = 100f;
            s.isCountDown = false;
            s.FallReset = -30;
        }));

        // A destructible straight ahead of the spawn: the first hit on it starts the session.
        var target = Build.Box("SessionTarget", null, new Vector3(0, 2, 12), new Vector3(4, 4, 4), tag: "target").gameObject;
        Build.Add<Target>(target, t =>
        {
            t.targetInf = Build.Asset<TargetInfo>("SessionTarget", i =>
            {
                i.TargetName = "Ice Block";
                i.targetType = Target.TargetType.Destructible;
                i.Health = 50;
                i.Karma = 5f;
                i.HurtSound = new[] { Build.Clip("ice_hit") };
                i.DeathSound = Build.Clip("ice_break");
            });
            t.eventOnDeath = new UnityEvent();
        });

        // A ladder on the face of a wall to the right of the spawn; climbing faces the wall (+x).
        Build.Box("LadderWall", null, new Vector3(24, 10, 0), new Vector3(4, 20, 12));
        Build.Add<ClimbObject>(Build.Box("Ladder", null, new Vector3(20.5f, 8, 0), new Vector3(3, 16, 8), trigger: true).gameObject,
            c => c.playerRotation = new Vector3(0, 90, 0));

        // Walls at the west and south edges of the play area.
        Build.Box("WallWest", null, new Vector3(-60, 10, 0), new Vector3(4, 20, 200));
        Build.Box("WallSouth", null, new Vector3(0, 10, -60), new Vector3(200, 20, 4));
    }
}
