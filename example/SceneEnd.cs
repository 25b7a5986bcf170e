// The end scene: the closing dialogue, then the credits with rising light bugs, and the way back to the menu.
using System.Linq;
using UnityEngine;
using static Kit;

static class SceneEnd
{
    public static void Build()
    {
        Basics();
        // Add fills the manager's unset AudioSource field with a child source, which is fetched
        // here to get a looping clip.
        var music = Get<AudioSource>(Add<EndMenuMusicManager>(Go("EndMusic")), "_audioSource");
        (music.clip, music.loop) = (Clip("EndMusic"), true);
        var canvas = Go("Canvas");
        canvas.AddComponent<Canvas>();
        Dialogue(canvas);

        var lightbug = Fleeting(Prefab("Lightbug"), 5f);
        // Setting _rectTransform before Fill keeps Fill from making a child object for it.
        With<EndMenuLightbug>(lightbug, "_rectTransform", Rect(lightbug));

        var end = Add<EndMenuManager>(canvas, "EndMenu");
        Anim(end.gameObject);
        // The four emotions pair in order with keys END_DIALOGUE_1 to END_DIALOGUE_4, since i
        // starts at 0.
        Set(end, "_lightbugsPrefabs", new[] { lightbug }, "_dialogue", new[] { ETanukiEmotion.Waving, ETanukiEmotion.Excited, ETanukiEmotion.Neutral, ETanukiEmotion.Waving }
            .Select((e, i) => new DialogueInfo { Emotion = e, LocalizationKey = "END_DIALOGUE_" + (i + 1) }).ToArray());
        // The Cancel gamepad shortcut is also bound to this button.
        Btn(end.gameObject, "EndBackButton", end.OnBackButtonClicked).Pad(EUIShortcut.Cancel);
    }
}
