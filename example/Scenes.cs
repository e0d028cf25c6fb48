// Registers the game's scenes by name and build index, and the Resources prefabs. Each scene's parts are
// built in the files named after them.
using UnityEngine;

public static partial class Scenes
{
    public static void Register()
    {
        Common.Resources();
        EngineHost.RegisterScene("Scene_MainMenu", 0, MainMenu);
        EngineHost.RegisterScene("Scene_GlacierPark", 1, GlacierPark);
        EngineHost.RegisterScene("Scene_NpcTest", 2, () => NpcTest());
        EngineHost.RegisterScene("Scene_StageSelect", 3, () => StageSelect());
        EngineHost.RegisterScene("Scene_SukiHub", 4, () => SukiHub());
        EngineHost.RegisterScene("Scene_ResultsScreen", 5, () => ResultsScreen());
    }

    /// <summary>Stage 1: the stage base, then movement props and rails, combat, dialog and flow parts.</summary>
    static void GlacierPark()
    {
        GlacierBase();
        GlacierProps();
        GlacierCombat();
        GlacierDialog();
        GlacierFlow();
    }

    static partial void GlacierBase();
    static partial void GlacierProps();
    static partial void GlacierCombat();
    static partial void GlacierDialog();
    static partial void GlacierFlow();
    static partial void NpcTest();
    static partial void StageSelect();
    static partial void SukiHub();
    static partial void ResultsScreen();
}
