// Scene_ResultsScreen: the results animation (ResultScreenManager) with its two character animators.
using UnityEngine;

public static partial class Scenes
{
    static partial void ResultsScreen()
    {
        Common.Managers();
        Build.Add<ResultScreenManager>(Build.Obj("ResultScreenManager"), r =>
        {
            r.sukiAnim = Build.Anim("results_Suki", null);
            r.changAnim = Build.Anim("results_Chang", null);
        });
    }
}
