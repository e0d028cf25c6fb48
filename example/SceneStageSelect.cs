// Scene_StageSelect: the district/stage/mission menu (StageSelectManager), its animators, mission screen,
// fade and loading logo, and the intro camera that Jump skips (CameraSkip).
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Entry i here pairs with entry i of districtTextColor set below, so both keep four entries in
    /// the same order.
    /// </summary>
    public static readonly string[] DistrictNames = { "Glacier Park", "Neon Row", "The Docks", "Central City" };

    static partial void StageSelect()
    {
        Common.Managers();
        var root = Build.Obj("Canvas").transform;
        var logo = Build.Image("LoadingLogo", root).gameObject;
        logo.SetActive(false);
        var missions = Build.Text("MissionSelectScreen", root, "Missions: Wrath / Lust / Greed").gameObject;
        var manager = Build.Add<StageSelectManager>(Build.Obj("StageSelectManager"), m =>
        {
            m.fadeAnim = Build.Anim("Fade", root);
            m.loadingLogo = logo;
            m.districtText = Build.Text("DistrictText", root);
            // The manager gets a copy, so changes it makes to its array leave DistrictNames as it
            // is.
            m.districtName = (string[])DistrictNames.Clone();
            m.districtTextColor = new[] { Color.cyan, Color.magenta, Color.yellow, Color.green };
            m.missionSelectScreen = missions;
            m.cameraSelect = Build.Anim("CameraRig", null);
            m.baseStageSelect = Build.Anim("BaseStageSelect", root);
        });
        // CameraSkip goes on the camera rig the manager animates and is handed the manager, so it
        // can only be added once the manager exists.
        Build.Add<CameraSkip>(manager.cameraSelect.gameObject, s => s.stageSelection = manager);
    }
}
