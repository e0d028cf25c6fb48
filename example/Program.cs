// The example host: loads the game's scenes and plays them from typed input, one command a line.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static int Main()
    {
        EngineHost.Reported += (kind, text) => { if (kind != "log") Console.WriteLine("[" + kind + "] " + text); };
        Scenes.Register();
        EngineHost.KeepPrefsInFile();
        SceneManager.LoadScene("Scene_MainMenu");
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit") break;
            try { Commands.Run(line, Console.Out); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
        PlayerPrefs.Save(); // as Unity saves them on quit
        return 0;
    }
}

/// <summary>The commands the host reads: wait, press, hold, release, click, hover, show, event.</summary>
public static class Commands
{
    public const float Frame = 1f / 60f;

    public static void Run(string line, TextWriter output)
    {
        var parts = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return;
        // A name may hold spaces ("Joy_LStick Horizontal"); a number at the end is the value.
        bool hasValue = parts.Length > 2 && float.TryParse(parts[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out _);
        string arg = parts.Length > 1 ? string.Join(" ", parts[1..(hasValue ? ^1 : ^0)]) : null;
        float value = hasValue ? float.Parse(parts[^1], CultureInfo.InvariantCulture) : 1f;
        switch (parts[0])
        {
            case "wait": Wait(float.Parse(arg, CultureInfo.InvariantCulture)); break;
            case "press": EngineHost.Press(arg); EngineHost.Step(Frame); break;
            case "hold": EngineHost.Hold(arg, value); break;
            case "release": EngineHost.Release(arg); break;
            case "click": Click(arg, hasValue ? value : (float?)null); break;
            case "hover": Hover(arg); break;
            case "show": Show(output); break;
            case "event": AnimationEvent(arg); break;
            default: output.WriteLine("unknown command: " + parts[0]); break;
        }
    }

    public static void Wait(float seconds)
    {
        for (int i = 0; i < Mathf.RoundToInt(seconds / Frame) && !EngineHost.QuitRequested; i++) EngineHost.Step(Frame);
    }

    /// <summary>Calls what the player's animation clips would at an event (Attack, PlayFootstep, ...):
    /// the method of that name on the model, where the Animator is, and on the player.</summary>
    public static void AnimationEvent(string method)
    {
        var p = Player.current;
        if (p.playerModel) p.playerModel.SendMessage(method, null, SendMessageOptions.DontRequireReceiver);
        p.gameObject.SendMessage(method, null, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>Clicks the named button, or sets the named slider, of the current scene.</summary>
    public static void Click(string name, float? value = null)
    {
        var go = EngineHost.SceneObjects.FirstOrDefault(g => g.name == name && g.activeInHierarchy && (g.GetComponent<Button>() || g.GetComponent<Slider>()));
        if (go == null) throw new ArgumentException("no active button or slider named " + name);
        var slider = go.GetComponent<Slider>();
        if (slider) slider.value = value ?? slider.maxValue;
        else go.GetComponent<Button>().onClick.Invoke();
    }

    /// <summary>The pointer enters the named button of the current scene: its EventTrigger's pointer-enter listeners run.</summary>
    public static void Hover(string name)
    {
        var go = EngineHost.SceneObjects.FirstOrDefault(g => g.name == name && g.activeInHierarchy && g.GetComponent<Button>());
        if (go == null) throw new ArgumentException("no active button named " + name);
        go.GetComponent<UnityEngine.EventSystems.EventTrigger>()?.pointerEnter.Invoke();
    }

    public static void Show(TextWriter output)
    {
        output.WriteLine("scene " + SceneManager.GetActiveScene().name + " time " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " timeScale " + Time.timeScale);
        foreach (var g in EngineHost.SceneObjects.Where(g => g.activeInHierarchy))
        {
            var text = g.GetComponent<Text>();
            if (text && text.enabled && text.text != "") output.WriteLine("  text " + g.name + ": " + text.text + (text.color.Equals(Color.white) ? "" : " " + text.color));
            var image = g.GetComponent<Image>();
            if (image && image.enabled && image.fillAmount < 1f) output.WriteLine("  fill " + g.name + ": " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
        }
        var p = Player.current;
        if (p)
            output.WriteLine("  player " + p.charInf?.CharacterName + " at " + p.transform.position + " health " + p.Health + " armor " + p.Armor
                + " karma " + p.currentKarma + " hoverboard " + p.EnableHBoard + " grounded " + p.IsGrounded
                + " weapon " + p.playerWep.weapons[p.playerWep.currentWeapon]?.weaponInf?.WeaponName + " level " + p.playerWep.currentWeaponLvl
                + " camera lean " + CameraFollowTELRILIN.current.camCounter.ToString("0.0", CultureInfo.InvariantCulture));
    }
}
