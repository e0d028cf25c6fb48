// Scene_GlacierPark's dialog part: Rilin's talk that follows the summon, and the guide's talk that a
// trigger field south of the spawn begins. Voices are blank syllable clips; faces are named sprites.
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public static partial class Scenes
{
    static partial void GlacierDialog()
    {
        var rilin = Build.Asset<VoiceType>("VoiceType_Rilin", v => v.Syllables = Enumerable.Range(1, 3).Select(i => Build.Clip("vox_rilin0" + i, 0.1f)).ToArray());
        var tel = Build.Asset<VoiceType>("VoiceType_Tel", v => v.Syllables = Enumerable.Range(1, 3).Select(i => Build.Clip("vox_tel0" + i, 0.1f)).ToArray());
        var rilinFace = Build.Sprite("face_rilin");
        var telFace = Build.Sprite("face_tel");

        // After the summon: the shop's Interact begins it (SummonStoreManager.dialogEvent, set by its Start).
        Build.Add<DialogEvent>(Build.Obj("SummonDialog"), d =>
        {
            d.setTrigger = DialogEvent.DialogTriggers.emitAfterSummon;
            d.dialog = new[]
            {
                DialogLine("Rilin", rilin, rilinFace, "Your weapons are on the glyph. Grab them!"),
                DialogLine("Tel", tel, telFace, "Got it. Then the ice block?"),
                DialogLine("Rilin", rilin, rilinFace, "Break it and the session starts."),
            };
            d.postEvent = new UnityEvent();
        });

        // The guide's field: entering it begins the guide's talk; its first line turns the camera to the guide.
        var guide = Build.Obj("Guide", null, new Vector3(0, 0, -30));
        var objective = Build.Text("ObjectiveText", Stage.Interface.transform, "Break the ice block to start the session!").gameObject;
        objective.SetActive(false);
        var talk = Build.Add<DialogEvent>(Build.Obj("GuideDialog"), d =>
        {
            d.setTrigger = DialogEvent.DialogTriggers.emitByTrigger;
            d.cameraAdjust = 180f;
            var look = DialogLine("Guide", rilin, rilinFace, "Hey! Over here!");
            // One public call, as an editor-wired listener makes; the follow object is the spawned player's, found when it runs.
            look.DialogEvent.AddListener(() => CameraFollowTELRILIN.current.CameraFollowObj.transform.SetParent(guide.transform));
            d.dialog = new[]
            {
                look,
                DialogLine("Guide", rilin, rilinFace, "The park has frozen over. Smash the ice to thaw it out."),
                DialogLine("Tel", tel, telFace, "On my way."),
            };
            d.postEvent = new UnityEvent();
            d.postEvent.AddListener(() => objective.SetActive(true));
        });
        var field = Build.Box("DialogTrigger", null, new Vector3(0, 2, -20), new Vector3(12, 4, 4), trigger: true).gameObject;
        var fieldAnim = Build.Add<Animator>(field);
        Build.Add<EventTrigger>(field, t =>
        {
            t.initialEvent = new UnityEvent();
            t.initialEvent.AddListener(talk.BeginDialog);
            t.timerEvent = new UnityEvent();
            t.triggerFieldAnim = fieldAnim;
        });
    }

    static Dialog DialogLine(string actor, VoiceType voice, Sprite face, string sentence) =>
        new Dialog { ActorName = actor, voiceInf = voice, facepic = face, sentence = sentence, DialogEvent = new UnityEvent() };
}
