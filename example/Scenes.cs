// Registers the game's scenes by name and build index, and the Resources prefabs.
using UnityEngine;

public static partial class Scenes
{
    public static void Register()
    {
        Common.Resources();
        EngineHost.RegisterScene("Scene_MainMenu", 0, MainMenu);
    }
}
