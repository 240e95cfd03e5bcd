// The game's scenes and resources, built in code in place of the engine's scene files: just the
// objects that the scripts' fields and lookups need, wired as an inspector would, each object named
// after the field that holds it. The models, clips and prefabs are blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using NewScript;
using Syvalia.AudioManager;
using Syvalia.FirebaseAnalytics;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

static class Scenes
{
    /// <summary>
    /// The number cards 0 to 20, then plus, minus and equals.
    /// </summary>
    static readonly int[] CardIds = Enumerable.Range(0, 21).Concat(new[] { 100, 200, 300 }).ToArray();

    /// <summary>
    /// With byMain, the "Back" and "Front" scenes are run by Main instead of BackMain and FrontMain.
    /// </summary>
    public static void Register(bool byMain)
    {
        Host.RegisterAsset("AudioManager", AudioManagerAsset);
        Host.RegisterAsset("Firebase/FirebaseAnalyticsManager", () =>
        {
            var manager = Make<FirebaseAnalyticsManager>("FirebaseAnalyticsManager");
            Wire(manager, "_enableLogging", true);
            return manager.gameObject;
        });
        // Take(21) gives the number cards 0 to 20 as the names "0" to "20"; the four symbol names
        // follow, "negative" among them though it has no card in CardIds. Each prefab is a bare
        // named object.
        foreach (var model in CardIds.Take(21).Select(id => id.ToString()).Concat(new[] { "plus", "minus", "equal", "negative" }))
            Host.RegisterAsset("Prefab/" + model, () => new GameObject(model));
        Host.RegisterScene("Splash", Splash);
        Host.RegisterScene("Bootstrap", Bootstrap);
        // Back and Front pick their builder once, at registration, so changing between Main and
        // BackMain or FrontMain needs Register to run again, as Example.Start does after
        // Host.Reset.
        Host.RegisterScene("Back", byMain ? () => ByMain(true) : Back);
        Host.RegisterScene("Front", byMain ? () => ByMain(false) : Front);
        Host.RegisterScene("Demo", Demo);
    }

    static GameObject AudioManagerAsset()
    {
        // There is one list for each channel after the first value of AudioChannel_Enum, and one
        // blank clip for every AudioClip_Enum value, named after that value. PAULABGM alone goes
        // to BGM, whose list loops a single source; every other clip goes to SFX.
        var lists = new AudioClipsScriptableObject
        {
            channelList = Enum.GetValues<AudioChannel_Enum>().Skip(1).Select(channel => new AudioChannelList(channel.ToString(),
                channel == AudioChannel_Enum.BGM ? AudioChannelType.SINGLE_SOURCE_LOOP : AudioChannelType.MULTI_SOURCE)).ToList(),
            clipList = Enum.GetValues<AudioClip_Enum>().Select(clip => new SingleAudioClip
            {
                name = clip.ToString(),
                clip = Clip(clip.ToString()),
                channel = clip == AudioClip_Enum.PAULABGM ? AudioChannel_Enum.BGM : AudioChannel_Enum.SFX,
            }).ToList(),
        };
        var manager = Make<AudioManager>("AudioManager");
        manager.clipScriptableObj = lists;
        return manager.gameObject;
    }

    static void Splash()
    {
        Make<SplashScreen>("SplashScreen");
        Wire(Make<OrientationManager>("OrientationManager"), "defaultOrientation", ScreenOrientation.LandscapeLeft);
        Make<Initialization>("Initialization");
    }

    static void Bootstrap()
    {
        var menu = Make<Bootstrap>("Bootstrap");
        // Terms.txt is read from the program's own folder each time this scene loads. If it is
        // missing, File.ReadAllText throws, and the exception passes out of Host.Load, which has
        // only a finally.
        Wire(menu, "termsText", new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Terms.txt"))));
        Layout(menu, "l", "landscapeMain", "landscapeOthers");
        Layout(menu, "p", "portraitMain", "portriatOthers");
        var gate = Make<ParentalGate>("parentalGate");
        Wire(menu, "parentalGate", gate);
        Wire(gate, "LPanel", Panel("LPanel", gate.gameObject), "PPanel", Panel("PPanel", gate.gameObject));
    }

    /// <summary>
    /// One orientation's main layout and its "Others" root; prefix is the l or p of its fields.
    /// </summary>
    static void Layout(Bootstrap menu, string prefix, string main, string others)
    {
        // The main layout is an active root holding the six buttons and an inactive warning panel.
        // The Others page is a separate inactive root holding the back button and the credits and
        // terms panels. With prefix "l", the fields set run lPlay to lWebsite, then lWarningPanel,
        // lWarningButton, lBack, lCreditsPanel, lTermsPanel and lTermsText.
        var layout = Make(main);
        Wire(menu, main, layout);
        foreach (var button in new[] { "Play", "Credits", "Terms", "Facebook", "Youtube", "Website" })
            Wire(menu, prefix + button, Make<Button>(button, layout));
        var warning = Make("WarningPanel", layout, false);
        Wire(menu, prefix + "WarningPanel", warning, prefix + "WarningButton", Make<Button>("WarningButton", warning));
        var page = Make(others, null, false);
        Wire(menu, others, page, prefix + "Back", Make<Button>("Back", page), prefix + "CreditsPanel", Make("CreditsPanel", page));
        var terms = Make("TermsPanel", page);
        Wire(menu, prefix + "TermsPanel", terms, prefix + "TermsText", Make<TextMeshProUGUI>("TermsText", terms));
    }

    static ParentalGate.Panel Panel(string name, GameObject gate)
    {
        // Each panel's root starts inactive; its six parts are active children, so they show only
        // once the root is switched on.
        var main = Make(name, gate, false);
        return new ParentalGate.Panel
        {
            main = main,
            leftEqn = Make<TextMeshProUGUI>("leftEqn", main),
            oper = Make<TextMeshProUGUI>("oper", main),
            rightEqn = Make<TextMeshProUGUI>("rightEqn", main),
            input = Make<InputField>("input", main),
            closeBtn = Make<Button>("closeBtn", main),
            continueBtn = Make<Button>("continueBtn", main),
        };
    }

    static void Back()
    {
        var main = Make<BackMain>("BackMain");
        var models = Cards("equalSign", Turning);
        var canvas = Make<CanvasScaler>("canvasScaler");
        canvas.gameObject.AddComponent<Canvas>();
        // models[23] is the equals model, because CardIds puts 300 at index 23, after the 21
        // numbers, plus and minus; Take(21) keeps only the models for 0 to 20. The result holder
        // hangs under the Card300 target, the equals model's parent.
        Wire(main, "equalSign", models[23], "resultGO", Holder("resultGO", models[23].transform.parent.gameObject),
            "temp_isFront", false, "numberModelObj", models.Take(21).ToList(), "canvasScaler", canvas,
            "questionPanel", Make("questionPanel", canvas.gameObject, false), "backBtn", Make<Button>("backBtn", canvas.gameObject),
            "changeCameraBtn", Make<Button>("changeCameraBtn", canvas.gameObject));
        Particles(main);
    }

    static void Front()
    {
        var main = Make<FrontMain>("FrontMain");
        var models = Cards("equalGO", Animated);
        var canvas = Canvas();
        // Unlike Back, the result holder here is a root. The reset button sits in an inactive
        // resetPanel, so it stays hidden until that panel is shown.
        Wire(main, "equalGO", models[23], "resultGO", Holder("resultGO", null), "numberModels", models.Take(21).ToList(),
            "changeCamera", Make<Button>("changeCamera", canvas), "backBtn", Make<Button>("backBtn", canvas),
            "questionPanel", Make("questionPanel", canvas, false), "resetBtn", Make<Button>("resetBtn", Make("resetPanel", canvas, false)));
        Particles(main);
    }

    static void ByMain(bool back)
    {
        var main = Make<Main>("ARCamera");
        var models = Cards("m_Equals", back ? Turning : Animated);
        // Main sits on an object named ARCamera. As in Back, the equals model's result holder sits
        // under the Card300 target, but here it is reached through an EqualBehaviour and not
        // through a field of Main.
        models[23].AddComponent<EqualBehaviour>().result = Holder("m_Result", models[23].transform.parent.gameObject);
        var canvas = Canvas();
        // m_Cheer and m_BGM are scene objects, each with its own one-second clip, apart from the
        // audio manager asset's clips.
        Wire(main, "m_IsBack", back, "m_CheckTime", Config.CHECK_TIME, "m_AnswerPanel", Make("m_AnswerPanel", canvas, false),
            "onCamera_Result", Holder("onCamera_Result", null), "numberModels", models.Take(21).ToList(),
            "resetBtn", Make<Button>("resetBtn", Make("resetPanel", canvas, false)),
            "m_Cheer", Source("m_Cheer", "CHEER"), "m_BGM", Source("m_BGM", "BGM"));
        Particles(main);
        // These two buttons are hooked up by listeners and not by fields. The lambda captures
        // back, so in Back the button calls SwitchCamera(true) and in Front SwitchCamera(false).
        Make<Button>("changeCameraBtn", canvas).onClick.AddListener(() => main.SwitchCamera(back));
        Make<Button>("clearBtn", canvas).onClick.AddListener(main.ResetResult);
    }

    static void Demo()
    {
        var demo = Make<DemoController>("DemoController");
        Wire(demo, "stringInput", Make<InputField>("stringInput"), "stringEvent", Make<Button>("stringEvent"),
            "floatInput", Make<InputField>("floatInput"), "floatEvent", Make<Button>("floatEvent"));
    }

    /// <summary>
    /// One image target a card, unseen at first, each with a model whose renderer is off; dress
    /// gives a model the scene's behaviours. Returns the models, in the order of CardIds.
    /// </summary>
    static List<GameObject> Cards(string equalsName, Action<int, GameObject> dress)
    {
        var models = new List<GameObject>();
        foreach (var id in CardIds)
        {
            // Each target is an active root named Card plus its id, for example Card7 or Card300;
            // Example's card and hide commands look for that name.
            var target = Make<TrackableBehaviour>("Card" + id);
            target.TrackableName = target.name;
            Wire(target.gameObject.AddComponent<CardTrackableEventHandler>(), "m_ID", id);
            // 100 gives plus, 200 gives minus, 300 gives the scene's own equals name, and any
            // other id gives its digits. m_ID above holds the raw id, not an index.
            var model = Make(id == 100 ? "plus" : id == 200 ? "minus" : id == 300 ? equalsName : id.ToString(), target.gameObject);
            // The renderer starts off, so Example's screen command marks every model unseen until
            // something enables it.
            model.AddComponent<Renderer>().enabled = false;
            dress(id, model);
            models.Add(model);
        }
        return models;
    }

    static void Turning(int id, GameObject model)
    {
        // Only number cards, ids below 100, are dressed; in Back the plus, minus and equals models
        // get no behaviour.
        if (id < 100)
            Wire(model.AddComponent<Behaviour>(), "m_Animator", model.AddComponent<Animator>());
    }

    static void Animated(int id, GameObject model)
    {
        // Every model here, the operators included, gets both behaviours and its own Animator.
        model.AddComponent<RotateBehaviour>();
        Wire(model.AddComponent<AnimateBehaviour>(), "m_Animator", model.AddComponent<Animator>());
    }

    /// <summary>
    /// A hidden holder for a built answer, whose Result clears it when hidden.
    /// </summary>
    static GameObject Holder(string name, GameObject parent) => Make<Result>(name, parent, false).gameObject;

    static GameObject Canvas()
    {
        var canvas = Make("Canvas");
        canvas.AddComponent<Canvas>();
        return canvas;
    }

    static void Particles(MonoBehaviour owner) =>
        Wire(owner, "m_Red", Make<ParticleSystem>("m_Red"), "m_Green", Make<ParticleSystem>("m_Green"), "m_Yellow", Make<ParticleSystem>("m_Yellow"));

    static AudioSource Source(string name, string clip)
    {
        var source = Make<AudioSource>(name);
        source.clip = Clip(clip);
        return source;
    }

    /// <summary>
    /// 44100 samples at 44100 Hz in one channel make a clip one second long.
    /// </summary>
    static AudioClip Clip(string name) => AudioClip.Create(name, 44100, 1, 44100, false);

    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        // A null parent leaves the object at the root. Scenes and assets are built while Host is
        // building one or the other, so this SetActive fires no callbacks.
        go.transform.parent = parent?.transform;
        go.SetActive(active);
        return go;
    }

    static T Make<T>(string name, GameObject parent = null, bool active = true) where T : Component, new() => Make(name, parent, active).AddComponent<T>();

    /// <summary>
    /// Sets fields as the inspector does: pairs of a field's name and its value.
    /// </summary>
    static void Wire(object target, params object[] fields)
    {
        // Fields come in name and value pairs. An odd count throws IndexOutOfRangeException on the
        // last name, and a name that GetField cannot find gives null and a NullReferenceException.
        // Looking on the runtime type does not reach private fields declared in its base classes.
        for (int i = 0; i < fields.Length; i += 2)
            target.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, fields[i + 1]);
    }
}
