// The host's part that Unity's editor data would hold: the scenes Loading and Main and the prefabs
// under Resources, built with the object names, components and inspector fields the scripts read,
// and the buttons wired as a designer would. Art is blank placeholders.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scenes and prefabs in code rather than from saved data. Register maps each
/// scene name and each resource path to a builder that EngineHost calls when that scene or prefab
/// is needed. The builders create named GameObjects through small helpers (Make, Picture, Label,
/// MakeButton, Fader, FadingPanel, HidingEffect, Clips). They then assign the created components to
/// the scripts' public fields and arrays. Object names set here are the path segments that
/// Player.Find and Player.Show work with. Which objects start inactive or transparent decides what
/// is visible before any script runs.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        EngineHost.RegisterScene("Loading", BuildLoading);
        EngineHost.RegisterScene("Main", BuildMain);
        EngineHost.RegisterPrefab("Prefab/UI/Common/UI_Canvas", BuildCanvas);
        EngineHost.RegisterPrefab("Prefab/UI/UIStartGame", BuildStartGame);
        EngineHost.RegisterPrefab("Prefab/UI/UIBookShop", BuildBookShop);
        EngineHost.RegisterPrefab("Prefab/UI/UIStoryShow", BuildStoryShow);
        // Both ball prefabs share BuildBall; the flag chooses movingBall or NormalBall and where
        // the sprite goes.
        EngineHost.RegisterPrefab("Prefab/Ball/NormalBall", () => BuildBall("NormalBall", false));
        EngineHost.RegisterPrefab("Prefab/Ball/MovingBall", () => BuildBall("MovingBall", true));
        EngineHost.RegisterPrefab("Prefab/firefly", BuildFirefly);
    }

    /// <summary>
    /// Every object gets z = 0 at the given local x and y. SetParent with false keeps those values
    /// relative to the parent. Deactivation comes last, after placement.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        if (!active) go.SetActive(false);
        return go;
    }

    static Sprite Blank(string name)
    {
        return Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), Vector2.zero, 100);
    }

    /// <summary>
    /// White with only alpha varying, so a tint made with it changes opacity and nothing else.
    /// </summary>
    static Color Alpha(float a) { return new Color(1, 1, 1, a); }

    static Text Label(string name, Transform parent, string text = "", float alpha = 1)
    {
        var t = Make(name, parent).AddComponent<Text>();
        t.text = text;
        t.color = Alpha(alpha);
        return t;
    }

    static Image Picture(GameObject go, float alpha = 1)
    {
        var image = go.AddComponent<Image>();
        image.color = Alpha(alpha);
        return image;
    }

    /// <summary>
    /// The Image is added before the Button, and the optional text goes on a child named "Label".
    /// Only a non-null onClick adds a listener.
    /// </summary>
    static Button MakeButton(string name, Transform parent, UnityAction onClick = null, string label = null)
    {
        var go = Make(name, parent);
        Picture(go);
        if (label != null) Label("Label", go.transform, label);
        var button = go.AddComponent<Button>();
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// Generic so each caller picks the DoTweener subclass that matches the component it fades. The
    /// target values are set right after AddComponent.
    /// </summary>
    static T Fader<T>(GameObject go, float from, float to, float duration = 0.4f) where T : DoTweener
    {
        var tween = go.AddComponent<T>();
        tween.from = from;
        tween.to = to;
        tween.duration = duration;
        return tween;
    }

    /// <summary>
    /// The Image alpha is set before the tween is added, because DoTweener's Awake reads the
    /// current alpha. A shown panel therefore starts at factor 1 and a hidden one at 0. All such
    /// panels fade from 0 to 1 over the default 0.4 s.
    /// </summary>
    static DoTweener FadingPanel(string name, Transform parent, bool shown, bool active = true)
    {
        var go = Make(name, parent, 0, 0, active);
        Picture(go, shown ? 1 : 0);
        return Fader<DoTweener>(go, 0, 1);
    }

    /// <summary>
    /// Builds a 0.5 s clip whose event calls "OnAnimatonFinish" at its end, hands it to the
    /// Animator through a controller, then adds Animator_Effect_hide.
    /// </summary>
    static Animator HidingEffect(GameObject go)
    {
        var clip = new AnimationClip { name = go.name, length = 0.5f };
        clip.AddEvent(new AnimationEvent { functionName = "OnAnimatonFinish", time = 0.5f });
        var animator = go.AddComponent<Animator>();
        animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { clip } };
        go.AddComponent<Animator_Effect_hide>();
        return animator;
    }

    /// <summary>
    /// Each name gets its own 0.5 s clip on one Animation.
    /// </summary>
    static Animation Clips(GameObject go, params string[] names)
    {
        var anim = go.AddComponent<Animation>();
        foreach (var n in names) anim.AddClip(new AnimationClip { length = 0.5f }, n);
        return anim;
    }

    static void BuildLoading()
    {
        var cam = Make("Main Camera", null, 0, 0).AddComponent<Camera>();
        cam.gameObject.tag = "MainCamera";
        var canvas = Make("Canvas");
        canvas.AddComponent<Canvas>();
        var slider = Make("Slider", canvas.transform);
        var loading = Make("LoadingScene").AddComponent<LoadingScene>();
        // LoadingScene receives the Slider, then the slider's fade from 1 to 0 over 0.5 s. Picture
        // leaves the slider opaque, so it starts visible.
        loading.mySlider = slider.AddComponent<Slider>();
        Picture(slider);
        loading.tweenAlphaSilder = Fader<HCTweenAlpha>(slider, 1, 0, 0.5f);
        var fade = Make("Fade", canvas.transform);
        // The overlay starts transparent and its tween takes it to opaque over 0.5 s.
        Picture(fade, 0);
        loading.tweenAlpha = Fader<HCTweenAlpha>(fade, 0, 1, 0.5f);
    }

    static void BuildMain()
    {
        var controllerObject = Make("GameController");
        var controller = controllerObject.AddComponent<GameController>();
        controllerObject.AddComponent<DBManager>();
        controller.audioCtrl = controllerObject.AddComponent<AudioSource>();
        // At 44100 samples a second, these clips last 30, 40 and 50 seconds, in stereo.
        controller.audioClip = new[]
        {
            AudioClip.Create("Track1", 44100 * 30, 2, 44100, false),
            AudioClip.Create("Track2", 44100 * 40, 2, 44100, false),
            AudioClip.Create("Track3", 44100 * 50, 2, 44100, false),
        };
        // This name matches HostActivity's BridgeObject, so messages from the activity, such as
        // the game keys and ad results, reach this object.
        Make("UnityAdsAndAdmob").AddComponent<UnityAdsAndAdmob>();

        var root = Make("MapRoot");
        var mapRoot = root.AddComponent<MapRoot>();
        controller.mapRoot = mapRoot;
        var colors = root.AddComponent<ColorSpawn>();

        // Sits at (0, 6) under MapRoot, and everything built below is placed relative to it.
        var lineNode = Make("MapLineNode", root.transform, 0, 6);
        var mapLineNode = lineNode.AddComponent<MapLineNode>();
        Make("FireFlyPool", lineNode.transform).AddComponent<FireFlyObjPool>();
        var guide = Make("Guideline", lineNode.transform);
        // Both hints sit at (4, 3), start fully transparent, and fade in from 0 to 1.
        foreach (var hint in new[] { "Hold", "relax" })
        {
            var h = Make(hint, guide.transform, 4, 3);
            h.AddComponent<SpriteRenderer>().color = Alpha(0);
            Fader<HCTweenSpriteAlpha>(h, 0, 1);
        }
        // TopPlane sits under EffectPlane, starts inactive, and carries the clips "Masksp" and
        // "Masksp_b".
        var top = Make("TopPlane", Make("EffectPlane", lineNode.transform).transform, 0, 0, false);
        top.AddComponent<SpriteRenderer>();
        Clips(top, "Masksp", "Masksp_b");
        Make("SignPoint", lineNode.transform, 20, 0);
        var camObject = Make("RenderCamera", lineNode.transform, 0, 0);
        // Make always sets z to 0, so the camera is moved to z = -10 afterwards to view the plane
        // from in front. An orthographic size of 10 shows 20 units of height.
        camObject.transform.localPosition = new Vector3(0, 0, -10);
        camObject.tag = "MainCamera";
        var cam = camObject.AddComponent<Camera>();
        cam.orthographicSize = 10;
        controller.shakeCamera = camObject.AddComponent<ShakeCamera>();
        mapRoot.waveEffect = camObject.AddComponent<WaterWaveEffect>();
        mapRoot._Cameras = new[] { cam };
        Make("DisPlaypoint", lineNode.transform, -14, 0);
        Make("Checkpoint", lineNode.transform, 20, 0);

        // Ten slots for five trail tiers on each of two lines. Index i*2+l interleaves them:
        // LineOne's Render goes to 0, LineTwo's to 1, and each line's Trail4 to 8 and 9. Trail5 (i
        // = 5) is left out.
        var trails = new TrailRenderer[10];
        var heads = new SpriteRenderer[2];
        // These starting points are the same (-2.5, ±3) positions given to LineOne and LineTwo
        // below.
        mapLineNode.MainLineinitials = new[] { new Vector3(-2.5f, 3, 0), new Vector3(-2.5f, -3, 0) };
        for (int l = 0; l < 2; l++)
        {
            var line = Make(l == 0 ? "LineOne" : "LineTwo", lineNode.transform, -2.5f, l == 0 ? 3 : -3);
            heads[l] = line.AddComponent<SpriteRenderer>();
            var tiers = new GameObject[6];
            tiers[0] = Make("Render", line.transform);
            // Only Render starts active; Trail1 to Trail5 are created inactive.
            for (int i = 1; i < 6; i++) tiers[i] = Make("Trail" + i, line.transform, 0, 0, false);
            for (int i = 0; i < 6; i++)
            {
                var trail = tiers[i].AddComponent<TrailRenderer>();
                trail.time = 0.5f;
                if (i < 5) trails[i * 2 + l] = trail;
            }
            // Each line gets an inactive burst effect that carries the hiding animation.
            HidingEffect(Make("effects_feilizi_boom", line.transform, 0, 0, false));
            if (l == 0) mapLineNode.LineOneRender = tiers;
            else
            {
                mapLineNode.LineTwoRender = tiers;
                // Only LineTwo's Render gets a collider (radius 0.3) and a Rigidbody2D.
                tiers[0].AddComponent<CircleCollider2D>().radius = 0.3f;
                tiers[0].AddComponent<Rigidbody2D>();
            }
        }

        Make("effects_bowen", root.transform, 0, 0, false).AddComponent<AutoHide>().hideTime = 1;

        // Placed at (-50, 6) with a collider of radius 4. Its text sits one level down, under a
        // child named Canvas.
        var sign = Make("BestSign", root.transform, -50, 6);
        sign.AddComponent<CircleCollider2D>().radius = 4;
        sign.AddComponent<BestSgin>();
        var signText = Label("Text", Make("Canvas", sign.transform).transform);
        var signMesh = Make("Signmesh", sign.transform).AddComponent<Renderer>();

        // The RollMapObj component lives here, on ColliderNode, with a kinematic body.
        // ColliderItem starts at y = -100.
        var colliderNode = Make("ColliderNode", root.transform);
        colliderNode.AddComponent<RollMapObj>();
        colliderNode.AddComponent<Rigidbody2D>().isKinematic = true;
        var item = Make("ColliderItem", colliderNode.transform, 0, -100);
        item.AddComponent<ColliderItem>();
        item.AddComponent<CircleCollider2D>().radius = 0.5f;

        var balls = Make("SpawnBallNode", root.transform);
        balls.AddComponent<SpawnBall>();
        balls.AddComponent<Rigidbody2D>().isKinematic = true;

        // This object only shares the name RollMapObj; it holds the two waves.
        var waves = Make("RollMapObj", root.transform);
        var borders = new Renderer[2];
        for (int i = 0; i < 2; i++)
        {
            var wave = Make("Wave" + i, waves.transform);
            wave.AddComponent<WaveGenerator>();
            // Each wave keeps its LineRenderer on its own object, because WaveGenerator.UpdateBrod
            // gets it with GetComponent. The borders are stored in the order Wave0, Wave1.
            borders[i] = wave.AddComponent<LineRenderer>();
        }

        var background = Make("Background", root.transform);
        var planes = new SpriteRenderer[5];
        for (int i = 0; i < 5; i++) planes[i] = Make("Plane" + i, background.transform).AddComponent<SpriteRenderer>();
        // The two signboards under Background become MapRoot's Replace sprites.
        mapRoot.Replace = new[]
        {
            Make("SignBoard0", background.transform).AddComponent<SpriteRenderer>(),
            Make("SignBoard1", background.transform).AddComponent<SpriteRenderer>(),
        };

        colors.brodlines = borders;
        colors.PlaneObj = planes;
        colors.LineList = trails;
        colors.LineSp = heads;
        colors.SignText = signText;
        colors.SignSidler = signMesh;
        // Eight sets of four colours with red stepping by 1/8. For example, set 3 (h = 0.375) is
        // (0.375, 0.3, 0.5), (0.375, 0.5, 0.3), (0.375, 0.2, 0.2) and (0.625, 0.9, 0.8), all
        // opaque.
        var sets = new Color[8][];
        for (int s = 0; s < 8; s++)
        {
            float h = s / 8f;
            sets[s] = new[] { new Color(h, 0.3f, 0.5f), new Color(h, 0.5f, 0.3f), new Color(h, 0.2f, 0.2f), new Color(1 - h, 0.9f, 0.8f) };
        }
        colors.OneColor = sets[0]; colors.TwoColor = sets[1]; colors.ThreeColor = sets[2]; colors.FourColor = sets[3];
        colors.FiveColor = sets[4]; colors.SixColor = sets[5]; colors.SevenColor = sets[6]; colors.EightColor = sets[7];
    }

    /// <summary>
    /// A canvas root with scaler, adaptation and panel manager components, plus an empty child
    /// named "UI".
    /// </summary>
    static GameObject BuildCanvas()
    {
        var canvas = Make("UI_Canvas");
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<CanvasScaler>();
        canvas.AddComponent<UICanvasAdptiveCom>();
        canvas.AddComponent<PanelManager>();
        Make("UI", canvas.transform);
        return canvas;
    }

    static GameObject BuildStartGame()
    {
        var root = Make("UIStartGame");
        var ui = root.AddComponent<UIStartGame>();
        var tr = root.transform;

        // The ad image gets a Button with no listener, a text child and ImageWWWTest.
        var ads = Make("PushADSImage", tr);
        Picture(ads);
        ads.AddComponent<Button>();
        Label("Text", ads.transform);
        ads.AddComponent<ImageWWWTest>();

        // Only StartScene starts opaque. The settings and language panels start transparent and
        // inactive.
        var start = FadingPanel("StartScene", tr, true);
        ui.StartGametweenAlphas = new[] { start };
        ui.Title = Picture(Make("Title", start.transform));
        Label("TotalScore", start.transform);
        ui.StartBtn = MakeButton("StartButton", start.transform, null, "Start");
        var startGroup = Make("BtnGroup", start.transform).transform;
        // Button (1) and Button (2) also exist under FailTips' BtnGroup; paths tell them apart by
        // the StartScene or FailTips segment.
        var settings = MakeButton("Button (1)", startGroup, null, "Settings");
        var startBook = MakeButton("Button (2)", startGroup);
        Label("Text", startBook.transform);
        Make("ui01_effects_glow", startBook.transform);

        var settingPlane = Make("SettingPlane", tr).transform;
        var normal = FadingPanel("NormalPlane", settingPlane, false, false);
        ui.SettingtweenAlphas = new[] { normal };
        var music = MakeButton("Music", normal.transform, ui.ChangeMusic);
        Picture(Make("Image (2)", music.transform));
        Picture(Make("Image (1)", music.transform));
        var musicLabel = Label("MusicLabel", normal.transform);
        var languageButton = MakeButton("Language", normal.transform, ui.OnLanguage);
        var languageLabel = Label("Text", languageButton.transform);
        var closeSetting = MakeButton("Close", normal.transform, null, "Close");

        var languagePlane = FadingPanel("languagePlane", settingPlane, false, false);
        ui.LanguagetweenAlphas = new[] { languagePlane };
        // With the group set, the two language toggles are exclusive, and Player.Click only ever
        // turns one on.
        var group = languagePlane.gameObject.AddComponent<ToggleGroup>();
        ui.toggles = new Toggle[2];
        var toggleLabels = new Text[2];
        string[] toggleNames = { "ToggleCN", "ToggleEN" };
        for (int i = 0; i < 2; i++)
        {
            var toggle = Make(toggleNames[i], languagePlane.transform).AddComponent<Toggle>();
            toggle.group = group;
            toggleLabels[i] = Label("Label", toggle.transform);
            ui.toggles[i] = toggle;
        }
        // ToggleEN is switched on before any listener exists, so this does not call
        // ChangeLanguage1.
        ui.toggles[1].isOn = true;
        // Only ToggleCN has a listener, and it ignores the new value, so both turning on and
        // turning off call ChangeLanguage1.
        ui.toggles[0].onValueChanged.AddListener(on => ui.ChangeLanguage1());
        var closeLanguage = MakeButton("Close", languagePlane.transform, null, "Close");

        // The current score starts transparent and fades in from 0 to 1.
        var score = Label("CurrentScore", tr, "", 0);
        Fader<HCTweenTextAlpha>(score.gameObject, 0, 1);

        var fail = Make("FailTips", tr, 0, 0, false).transform;
        var relive = MakeButton("ButtonReLive", fail);
        Label("Text", relive.transform);
        Picture(Make("Image (1)", relive.transform));
        var firstRelive = MakeButton("ButtonReLive (1)", fail);
        Label("Text", firstRelive.transform);
        // NormalRecord and NewReCord are active but transparent, inside the inactive FailTips.
        var normalRecord = FadingPanel("NormalRecord", fail, false);
        Label("CenterTitle", normalRecord.transform);
        Label("Text", normalRecord.transform);
        var wellDone = Label("WellDone", normalRecord.transform);
        var newRecord = FadingPanel("NewReCord", fail, false);
        Label("CenterTitle", newRecord.transform);
        ui.FailtipsNormaltweenAlphas = new[] { normalRecord };
        ui.FailtipsNewreCordtweenAlphas = new[] { newRecord };
        var proverbs = FadingPanel("Proverbs", fail, false);
        ui.ProverbstweenAlphas = new[] { proverbs };
        ui.proverbstext = new[] { Label("Line1", proverbs.transform), Label("Line2", proverbs.transform) };
        var failGroup = Make("BtnGroup", fail).transform;
        var restart = MakeButton("Button (0)", failGroup, null, "Restart");
        var failSettings = MakeButton("Button (1)", failGroup, null, "Settings");
        var failBook = MakeButton("Button (2)", failGroup);
        Label("Text", failBook.transform);
        Make("ui01_effects_glow", failBook.transform);

        // FirstLanguage starts inactive; its buttons call ChangeLanguageEN and ChangeLanguageCN.
        var first = Make("FirstLanguage", tr, 0, 0, false).transform;
        MakeButton("English", first, ui.ChangeLanguageEN, "English");
        MakeButton("Chinese", first, ui.ChangeLanguageCN, "中文");

        ui.Btns = new[] { restart, closeSetting, closeLanguage, settings, failSettings, startBook, failBook };
        ui.langChangeText = new[] { musicLabel, languageLabel, toggleLabels[0], toggleLabels[1], wellDone };
        // Both image arrays use the same order, far sign, near sign and then title, so an index
        // means the same image in either language.
        ui.En_Imgae = new[] { Blank("sign_far_en"), Blank("sign_near_en"), Blank("title_en") };
        ui.Cn_Imgae = new[] { Blank("sign_far_cn"), Blank("sign_near_cn"), Blank("title_cn") };
        // An empty array rather than null.
        ui.tweenAlphas = new HCTweenAlpha[0];
        return root;
    }

    static GameObject BuildBookShop()
    {
        var root = Make("UIBookShop");
        var book = root.AddComponent<UIBookShop>();
        MakeButton("Button", root.transform, null, "Close");
        var box = Make("Box", root.transform);
        Label("Title", box.transform);
        Label("Content", box.transform);
        var pages = Make("Pages", root.transform);
        book._toggles = new Toggle[4];
        // The four page toggles have no group, so Player.Click flips each one on its own.
        for (int i = 0; i < 4; i++) book._toggles[i] = Make("Page" + i, pages.transform).AddComponent<Toggle>();
        return root;
    }

    static GameObject BuildStoryShow()
    {
        var root = Make("UIStoryShow");
        root.AddComponent<UIStoryShow>();
        // The story text starts transparent and fades in over 1 second.
        var text = Label("Text", root.transform, "", 0);
        Fader<HCTweenTextAlpha>(text.gameObject, 0, 1, 1f);
        return root;
    }

    /// <summary>
    /// The root carries the ball behaviour and a collider of radius 2. A child with the same name
    /// holds the clips "&lt;name&gt;" and "&lt;name&gt;_up". The sprite sits on that child for a
    /// normal ball, or on a "Fill" child below it for a moving ball. An inactive glow effect hides
    /// itself after 1.
    /// </summary>
    static GameObject BuildBall(string name, bool moving)
    {
        var root = Make(name);
        if (moving) root.AddComponent<movingBall>();
        else root.AddComponent<NormalBall>();
        root.AddComponent<CircleCollider2D>().radius = 2;
        var body = Make(name, root.transform);
        Clips(body, name, name + "_up");
        (moving ? Make("Fill", body.transform) : body).AddComponent<SpriteRenderer>();
        Make("effects_guangdian", body.transform, 0, 0, false).AddComponent<AutoHide>().hideTime = 1;
        return root;
    }

    static GameObject BuildFirefly()
    {
        var root = Make("firefly");
        root.AddComponent<FireFlyObj>();
        // The trail renderer sits two levels down, at firefly/effects_feilizi/trail.
        Make("trail", Make("effects_feilizi", root.transform).transform).AddComponent<TrailRenderer>();
        return root;
    }
}
