// The host's part, in Unity's place: builds the app's scene in code with its fields wired as a scene would
// hold them (blank placeholder art), runs the player loop and carries out one user command a line.
// The tests load the same scene.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using ElvoVik.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// Instance members of any visibility, so Member reaches private serialized fields as well as
    /// public properties.
    /// </summary>
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    /// <summary>
    /// Every parentless object that Node makes, in creation order; Find and Show start their walks
    /// from these.
    /// </summary>
    static readonly List<GameObject> roots = new List<GameObject>();
    /// <summary>
    /// Set once per Build before any button is made, since Button adds it to every button's click
    /// event.
    /// </summary>
    static UnityAction clickSound;

    /// <summary>Builds the scene, runs its first frame (the loading screen shows) and sends focus on.</summary>
    public static void Start()
    {
        // Both static states are reset before Build, so a second Start begins from an empty scene.
        Engine.Reset();
        roots.Clear();
        Build();
        Run(1);
        Engine.Focus(true);
    }

    /// <summary>Runs frames; a WWW request on its way is let finish before the next frame.</summary>
    public static void Run(int frames)
    {
        for (var i = 0; i < frames; i++)
        {
            Engine.Frame();
            // There is no timeout: a request that never finishes keeps this loop waiting.
            while (Engine.Busy)
                Thread.Sleep(1);
        }
    }

    static void Build()
    {
        // The click sound picks one of two one-second clips at random each time and plays it on
        // this one source, which Show reports while it plays.
        var sound = Node("Sound", null).AddComponent<AudioSource>();
        var clips = new[] { new AudioClip("Click1", 1f), new AudioClip("Click2", 1f) };
        clickSound = () => SoundManager.PlaySingleSoundFx(sound, SoundManager.SelectRandomSoundFx(clips));

        var app = Node("App", null);
        var loadingCanvas = Node("LoadingCanvas", null);
        // The loading canvas is its own root, outside App, and is handed to ScreenManager on the
        // next step.
        var loading = Add<LoadingChicken>(loadingCanvas, "loadingCanvas", loadingCanvas.AddComponent<Canvas>(),
            "chickenImage", Img("LoadingChickenImage", loadingCanvas, null));
        Add<ScreenManager>(Node("ScreenManager", app), "loadingChicken", loading);
        Add<AppDataLoader>(Node("AppDataLoader", app));
        Add<CameraManager>(Node("CameraManager", app));

        // Sign-up screen
        var signup = Screen("SignupCanvas", ScreenManager.CanvasScene.SIGNUP);
        var logo = Img("Logo", signup, "Logo");
        // Curve(0, 0, 1, 20) gives keys (0, 0) and (1, 20) for the x wobble; the y curve is flat
        // at 0.
        Add<JuicyGraphic>(logo.gameObject, "wobble", true, "targetRectTransform", logo.transform,
            "xAxisWobble", Curve(0f, 0f, 1f, 20f), "yAxisWobble", Curve(0f, 0f));
        var password = Input("PasswordInput", signup);
        password.contentType = TMP_InputField.ContentType.Password;
        // UserDataManager lives under App but holds the sign-up fields, so the screen's buttons
        // are wired to its handlers.
        var users = Add<UserDataManager>(Node("UserDataManager", app), "errorText", Text("ErrorText", signup),
            "nameInput", Input("NameInput", signup), "emailInput", Input("EmailInput", signup),
            "passwordInput", password, "rulesAgreeToggle", Node("RulesToggle", signup).AddComponent<Toggle>());
        Button("ShowPasswordButton", signup, users.ToggleShowPassword);
        Button("TermsButton", signup, users.OpenLegalTermsAndConditions);
        Button("PlayButton", signup, users.PlayNow);

        // Gallery screen: illustrations, chicken progress, codes, radar, popups and the photo booth
        var gallery = Screen("GalleryCanvas", ScreenManager.CanvasScene.GALLERY);
        var cameraView = Node("CameraView", gallery);
        var galleryBar = Node("GalleryScrollbar", gallery).AddComponent<Scrollbar>();
        var background = Img("GalleryBackground", gallery, "Background");
        // The background shifts with the gallery scrollbar: at value 0 the curve gives 0, and at 1
        // it gives -300.
        Add<ParalaxScroll>(background.gameObject, "targetRectTransform", background.transform, "scrollBar", galleryBar,
            "horizontalScroll", Curve(0f, 0f, 1f, -300f));
        var pattern = Node("ScrollingPattern", gallery).AddComponent<RawImage>();
        pattern.texture = new Texture2D(1, 1) { name = "Pattern" };
        Add<ScrollTexture>(pattern.gameObject, "scrollTexture", pattern, "scrollDirection", MovementDirection.LEFT, "scrollSpeed", 0.5f);
        var galleryGrid = Node("GalleryGrid", gallery).AddComponent<GridLayoutGroup>();
        // Eight illustrations, Illustration1 to Illustration8, each with a sprite of its own name,
        // fill the gallery grid.
        for (var i = 1; i <= 8; i++)
            Img("Illustration" + i, galleryGrid.gameObject, "Illustration" + i);
        // The gallery scroll takes the defaults, GALLERY as its canvas and illustrateScroll on.
        var galleryScroll = ScrollView("Gallery", gallery, galleryBar, galleryGrid);
        Button("GalleryNextButton", gallery, galleryScroll.IncrementPage);
        Button("GalleryPreviousButton", gallery, galleryScroll.DecrementPage);

        // Each popup gets its labels by field and object name; for example, chickenTypeNameText is
        // filled with a label named InfoName.
        var eliminated = Popup<EliminatedChickenPopup>("EliminatedPopup", gallery, "chickenNameText", "EliminatedName");
        var info = Popup<ChickenInfoPopup>("ChickenInfoPopup", gallery, "chickenTypeNameText", "InfoName", "chickenLocationText", "InfoLocation");
        var progress = Node("ProgressManager", app);
        var tracker = Node("ChickenTracker", app);
        var world = Node("World", null);
        var codes = Node("Codes", gallery);
        // The four ChickenType values in declared order; each gets a code, a chicken and a
        // progress icon at the same index.
        var types = (ChickenType[])Enum.GetValues(typeof(ChickenType));
        var icons = new ChickenProgressIcon[types.Length];
        var chickens = new Chicken[types.Length];
        for (var i = 0; i < types.Length; i++)
        {
            // Title-cases the enum name, so WHITE becomes White, for object names such as
            // WhiteChicken and WhiteIcon.
            var kind = types[i].ToString().Substring(0, 1) + types[i].ToString().Substring(1).ToLowerInvariant();
            // A code is the first three letters and a number stepping by 1111: WHITE gets
            // WHI-4821, BROWN BRO-5932, BLACK BLA-7043 and GOLDEN GOL-8154.
            var code = CodeField(kind + "Code", codes, DLCCodeType.CHICKEN_CODE, kind.ToUpperInvariant().Substring(0, 3) + "-" + (4821 + 1111 * i));
            // Chickens sit under the World root, outside any canvas, so Show does not list them,
            // but Find still reaches them for a click.
            chickens[i] = Add<Chicken>(Node(kind + "Chicken", world), "chickenType", types[i], "chickenRadarImage", new Sprite { name = kind + "ChickenRadar" });
            var icon = Img(kind + "Icon", gallery, null).gameObject;
            // Each icon starts inactive, so Find and Show skip it until it is switched on.
            icon.SetActive(false);
            icons[i] = Add<ChickenProgressIcon>(icon, "chickenType", types[i], "dlcCode", code, "chickenImage", icon.GetComponent<Image>(),
                "lockedOverlay", Img(kind + "IconLock", icon, "Lock").gameObject);
            var progressIcon = icons[i];
            // The lambda captures this per-iteration copy rather than i, which equals four after
            // the loop. It resolves ProgressManager.Instance at click time because that component
            // is only added after the loop.
            icon.AddComponent<Button>().onClick.AddListener(() => ProgressManager.Instance.ShowChickenInfo(progressIcon));
        }
        // The final code is registered under its own type, so GetUnusedCodeField for CHICKEN_CODE
        // never returns it.
        CodeField("FinalCode", codes, DLCCodeType.TWILIGHT_HUNTRESS_CODE, "HUNTRESS-2018");
        Add<ChickenTracker>(tracker, "chickens", chickens);
        // ProgressManager gets the icons in enum order and a one-element array of progress labels.
        Add<ProgressManager>(progress, "eliminatedChickenPopup", eliminated, "chickenInfoPopup", info, "progressIcons", icons,
            "progressText", new[] { Text("ProgressText", gallery) });

        var radar = Node("Radar", gallery);
        // Four rings, RadarRing1 to RadarRing4, share one Ring sprite.
        var rings = Enumerable.Range(1, 4).Select(i => Img("RadarRing" + i, radar, "Ring").transform as RectTransform).ToArray();
        var fade = new Gradient();
        // White throughout, with alpha falling from 1 at the start to 0 at the end.
        fade.SetKeys(new[] { new GradientColorKey(Color.white, 0f) }, new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(0f, 1f) });
        // The scale animation grows from 0 at time 0 to 2 at time 1.
        Add<Radar>(radar, "chickenImage", Img("RadarChickenImage", radar, null), "mysteryChickenImage", Img("RadarMystery", radar, "Mystery").gameObject,
            "ringRectTransforms", rings, "fadeAnimation", fade, "scaleAnimation", Curve(0f, 0f, 1f, 2f));

        var respawn = Node("Respawn", gallery);
        var respawnFrame = Node("RespawnFrame", respawn);
        var countDownRing = Img("RespawnRing", respawnFrame, "Ring");
        // A filled image makes Show append its fill amount.
        countDownRing.type = Image.Type.Filled;
        // The countdown lasts three seconds.
        var respawnRing = Add<RespawnRing>(respawn, "countDownRing", countDownRing, "countDownText", Text("RespawnText", respawnFrame),
            "respawnDuration", 3f);
        Button("RespawnButton", gallery, respawnRing.RestartAndShow);

        // Photo booth and album
        var photoUI = Node("PhotoUI", gallery);
        var albumManager = Node("PhotoAlbumManager", app);
        // The lambda looks the manager up when clicked, since its component is only added further
        // down.
        var photoButton = Button("PhotoButton", photoUI, () => PhotoAlbumManager.Instance.TakePhoto());
        // The button is built without an action so the ShareButton on the same object can be
        // hooked once it exists; Share then runs after the click sound.
        var share = Button("ShareButton", photoUI, null);
        share.onClick.AddListener(Add<ShareButton>(share.gameObject, "shareImage", share.GetComponent<Image>(),
            "androidShareIcon", new Sprite { name = "ShareAndroid" }, "iOSShareIcon", new Sprite { name = "ShareIOS" }).Share);
        var preview = Node("PreviewImage", photoUI).AddComponent<RawImage>();
        var noPhotos = new Texture2D(1, 1) { name = "NoPhotos" };
        // The preview starts on the same no-photos texture that PreviewAlbum gets as its
        // background.
        preview.texture = noPhotos;
        Add<PreviewAlbum>(Node("PreviewAlbum", photoUI), "noPhotosBackground", noPhotos, "previewImage", preview, "noPhotosText", Text("NoPhotosText", photoUI, "NO PHOTOS YET").gameObject);
        var flash = Img("Flash", gallery, null);
        var fadeFlash = new Gradient();
        // Alpha rises from 0 to full by 0.1 and fades back to 0 at 1, giving one flash.
        fadeFlash.SetKeys(new[] { new GradientColorKey(Color.white, 0f) }, new[] { new GradientAlphaKey(0f, 0f), new GradientAlphaKey(1f, 0.1f), new GradientAlphaKey(0f, 1f) });
        // The preview and the shutter button each pulse from scale 1 to 1.3 or 1.2 at the midpoint
        // and back to 1.
        Add<ARPhotoHelper>(Node("ARPhotoHelper", app), "selfieFlipRectTransform", cameraView.transform, "uiElementsToHide", new[] { photoUI },
            "flashAnimation", Juice(flash.gameObject, "changeColor", fadeFlash, 2f),
            "previewPhotoAnimation", Juice(preview.gameObject, "scale", Curve(0f, 1f, 0.5f, 1.3f, 1f, 1f), 2f),
            "screenshotButtonAnimation", Juice(photoButton.gameObject, "scale", Curve(0f, 1f, 0.5f, 1.2f, 1f, 1f), 2f));

        var albumBar = Node("AlbumScrollbar", gallery).AddComponent<Scrollbar>();
        var albumGrid = Node("AlbumGrid", gallery).AddComponent<GridLayoutGroup>();
        // The photo template sits under an inactive Prefabs root, so Find never returns it, while
        // PhotoAlbumManager copies it into the album grid.
        var prefab = Node("AlbumPhoto", Node("Prefabs", null, false));
        var selected = Img("Selected", prefab, "Selected").gameObject;
        // The selection overlay starts hidden on the template, and so on every copy of it.
        selected.SetActive(false);
        Add<AlbumPhoto>(prefab, "rawImage", prefab.AddComponent<RawImage>(), "selectionObjects", new[] { selected });
        // The album scroll passes SIGNUP as its illustrationCanvas and turns illustrateScroll off,
        // unlike the gallery's.
        Add<PhotoAlbumManager>(albumManager, "albumPhotoPrefab", prefab.GetComponent<AlbumPhoto>(), "albumGrid", albumGrid.transform,
            "albumScrollSnap", ScrollView("Album", gallery, albumBar, albumGrid, ScreenManager.CanvasScene.SIGNUP, false));

        Button("FacebookButton", gallery, OpenBrowser.OpenFacebook);
        Button("TwitterButton", gallery, OpenBrowser.OpenTwitter);
        Button("InstagramButton", gallery, OpenBrowser.OpenInstagram);
    }

    /// <summary>
    /// Parentless nodes are recorded in roots, and others are reached only by walking down from one
    /// of them. An inactive node hides its whole subtree from Find through activeInHierarchy.
    /// </summary>
    static GameObject Node(string name, GameObject parent, bool active = true)
    {
        var node = new GameObject(name);
        node.SetActive(active);
        if (parent == null)
            roots.Add(node);
        else
            node.transform.SetParent(parent.transform);
        return node;
    }

    /// <summary>Adds a component and sets its serialized fields, given as name, value pairs.</summary>
    public static T Add<T>(GameObject node, params object[] fields) where T : Component, new()
    {
        // Fields come in name, value pairs, with fields[0] naming the member and fields[1] its
        // value. An odd count fails on the last name, and a name that matches no member leaves set
        // null and throws.
        var component = node.AddComponent<T>();
        for (var i = 0; i < fields.Length; i += 2)
            Member(component, (string)fields[i]).set(fields[i + 1]);
        return component;
    }

    /// <summary>
    /// Returns the member's type and a setter for it, or (null, null) when no type in the chain has
    /// a writable field or property of that name.
    /// </summary>
    static (Type type, Action<object> set) Member(object target, string name)
    {
        // Using DeclaredOnly at each level of the base-class walk is what reaches private fields
        // declared on a base class; at each level, a field wins over a property.
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var field = type.GetField(name, Members | BindingFlags.DeclaredOnly);
            if (field != null)
                return (field.FieldType, value => field.SetValue(target, value));
            var property = type.GetProperty(name, Members | BindingFlags.DeclaredOnly);
            if (property != null && property.CanWrite)
                return (property.PropertyType, value => property.SetValue(target, value));
        }
        return (null, null);
    }

    static GameObject Screen(string name, ScreenManager.CanvasScene scene)
    {
        var node = Node(name, null);
        // Each screen is a root canvas whose ScreenLoader holds its CanvasScene; Show lists it
        // only while its Canvas is enabled.
        Add<ScreenLoader>(node, "canvasScene", scene, "canvas", node.AddComponent<Canvas>());
        return node;
    }

    static Image Img(string name, GameObject parent, string sprite)
    {
        var image = Node(name, parent).AddComponent<Image>();
        // A null name leaves the image without a sprite, which Show prints as image none.
        image.sprite = sprite == null ? null : new Sprite { name = sprite };
        return image;
    }

    static TextMeshProUGUI Text(string name, GameObject parent, string text = "")
    {
        var label = Node(name, parent).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    static TMP_InputField Input(string name, GameObject parent) => Node(name, parent).AddComponent<TMP_InputField>();

    /// <summary>A button with its action, and the click sound that every button plays.</summary>
    static Button Button(string name, GameObject parent, UnityAction action)
    {
        // The button's image carries a sprite of the button's own name, so Show prints, for
        // example, PlayButton: image PlayButton.
        var button = Img(name, parent, name).gameObject.AddComponent<Button>();
        if (action != null)
            button.onClick.AddListener(action);
        // Added after the action, so the action runs first and the sound follows; a null action
        // gives a button that only plays the sound.
        button.onClick.AddListener(clickSound);
        return button;
    }

    static AnimationCurve Curve(params float[] keys) =>
        new AnimationCurve(Enumerable.Range(0, keys.Length / 2).Select(i => new Keyframe(keys[2 * i], keys[2 * i + 1])).ToArray());

    /// <summary>A one-shot effect: it waits paused and stops itself at its end through its complete event.</summary>
    static JuicyGraphic Juice(GameObject node, string effect, object curve, float speed)
    {
        var juice = node.AddComponent<JuicyGraphic>();
        juice.playOnEnable = false;
        // Effect names the bool member to switch on, scale or changeColor. Any name other than
        // scale takes the color branch, so curve must then be a Gradient.
        Member(juice, effect).set(true);
        Member(juice, "targetRectTransform").set(node.transform);
        Member(juice, "targetImage").set(node.GetComponent<Graphic>());
        if (effect == "scale")
        {
            juice.scaleSpeed = speed;
            // ClampForever holds the last key after the end, so a popup shown with a 0 to 1 curve
            // stays at scale 1.
            Member(juice, "scaleWrapMode").set(WrapMode.ClampForever);
            Member(juice, "xAxisScale").set(curve);
            Member(juice, "yAxisScale").set(curve);
            juice.OnScaleComplete.AddListener(juice.Pause);
        }
        else
        {
            juice.colorSpeed = speed;
            Member(juice, "colorWrapMode").set(WrapMode.ClampForever);
            Member(juice, "colorGradient").set(curve);
            juice.OnChangeColorComplete.AddListener(juice.Pause);
        }
        return juice;
    }

    /// <summary>A popup that scales in and out, with its texts given as field, object name pairs.</summary>
    static T Popup<T>(string name, GameObject parent, params string[] texts) where T : ConfirmationPopup, new()
    {
        // The popup component sits on the outer node while both animations drive the inner panel.
        // Describe skips a panel scaled to 0, so a hidden popup drops out of Show.
        var panel = Node(name + "Panel", Node(name, parent));
        var popup = Add<T>(panel.transform.parent.gameObject, "showAnimation", Juice(panel, "scale", Curve(0f, 0f, 1f, 1f), 4f),
            "hideAnimation", Juice(panel, "scale", Curve(0f, 1f, 1f, 0f), 4f));
        // Text names come in field, object pairs; for example, chickenNameText with EliminatedName
        // makes a label of that name under the panel.
        for (var i = 0; i < texts.Length; i += 2)
            Member(popup, texts[i]).set(Text(texts[i + 1], panel));
        // The close button is under the panel, so it scales with it.
        Button(name + "CloseButton", panel, popup.Hide);
        return popup;
    }

    static DLCCodeField CodeField(string name, GameObject parent, DLCCodeType type, string code)
    {
        var node = Node(name, parent);
        // The redeem button starts inactive and the text reads LOCKED; UnlockCode writes the code
        // over the text, and UpdateCodeButtonVisibility shows the button for activated fields.
        var button = Img(name + "Button", node, "Redeem").gameObject;
        button.SetActive(false);
        return Add<DLCCodeField>(node, "codeType", type, "code", code, "codeText", Text(name + "Text", node, "LOCKED"), "codeButton", button);
    }

    static ScrollSnap ScrollView(string name, GameObject parent, Scrollbar bar, GridLayoutGroup grid,
        ScreenManager.CanvasScene scene = ScreenManager.CanvasScene.GALLERY, bool illustrate = true)
    {
        var view = Node(name + "Scroll", parent);
        // The scrollbar is also the ScrollRect's horizontal bar, which the drag command writes to.
        view.AddComponent<ScrollRect>().horizontalScrollbar = bar;
        // The arrows are placed beside the view under the same parent, not inside it.
        return Add<ScrollSnap>(view, "scrollRect", view.GetComponent<ScrollRect>(), "scrollBar", bar, "gridLayoutGroup", grid,
            "illustrationCanvas", scene, "illustrateScroll", illustrate,
            "rightArrow", Img(name + "RightArrow", parent, "Arrow"), "leftArrow", Img(name + "LeftArrow", parent, "Arrow"));
    }

    /// <summary>
    /// A preorder walk: the node, then each child's subtree in child order, inactive ones included.
    /// </summary>
    static IEnumerable<GameObject> Tree(Transform node) =>
        new[] { node.gameObject }.Concat(Enumerable.Range(0, node.childCount).SelectMany(i => Tree(node.GetChild(i))));

    /// <summary>The active object of that name; "name#2" is the second of them.</summary>
    public static GameObject Find(string spec)
    {
        // Splits at the last #, so name#3 is the third match; without a #, the first match is
        // taken.
        var hash = spec.LastIndexOf('#');
        var index = hash < 0 ? 1 : int.Parse(spec.Substring(hash + 1));
        var name = hash < 0 ? spec : spec.Substring(0, hash);
        // Matches are counted across roots in creation order and through each tree in preorder,
        // among active objects only; past the last match, the result is null.
        return roots.Where(root => root != null).SelectMany(root => Tree(root.transform))
            .Where(node => node.name == name && node.activeInHierarchy).Skip(index - 1).FirstOrDefault();
    }

    /// <summary>Carries out one user command, then runs a few frames (or the frames of "wait SECONDS").</summary>
    public static void Execute(string line)
    {
        // At most three words, so the third keeps its spaces: type EmailInput a b leaves a b as
        // the text.
        var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        // Ten frames follow each action unless wait replaces the count.
        var frames = 10;
        // A blank line does nothing and runs no frames.
        if (words.Length == 0)
            return;
        if (words[0] == "show")
        {
            // show prints the state without advancing any frames.
            Console.Write(Show());
            return;
        }
        if (words[0] == "focus")
            Engine.Focus(words[1] == "on");
        else if (words[0] == "wait")
            frames = (int)MathF.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Time.deltaTime);
        else
        {
            // A missing or inactive target throws here; the input loop prints the message, and no
            // frames run.
            var target = Find(words[1]) ?? throw new ArgumentException("no active object " + words[1]);
            var rest = words.Length > 2 ? words[2] : "";
            // One empty event object serves every handler call below.
            var data = new PointerEventData();
            switch (words[0])
            {
                case "click":
                    // Buttons are clicked through their event, which includes the click sound;
                    // other targets, such as a chicken, take a pointer click instead.
                    if (target.GetComponent<Button>() != null)
                        target.GetComponent<Button>().onClick.Invoke();
                    else
                        target.GetComponent<IPointerClickHandler>().OnPointerClick(data);
                    break;
                case "type":
                    target.GetComponent<TMP_InputField>().text = rest;
                    break;
                case "toggle":
                    target.GetComponent<Toggle>().isOn = !target.GetComponent<Toggle>().isOn;
                    break;
                case "drag":
                    // A drag is a begin, then the scrollbar set to the given value, then a drag
                    // and an end, as in drag GalleryScroll 0.5.
                    target.GetComponent<IBeginDragHandler>().OnBeginDrag(data);
                    target.GetComponent<ScrollRect>().horizontalScrollbar.value = float.Parse(rest, CultureInfo.InvariantCulture);
                    target.GetComponent<IDragHandler>().OnDrag(data);
                    target.GetComponent<IEndDragHandler>().OnEndDrag(data);
                    break;
                case "set":
                    // The rest is split once, into the member name and value text that keeps its
                    // spaces.
                    Set(target, rest.Split(' ', 2));
                    break;
                default:
                    throw new ArgumentException("unknown command " + words[0]);
            }
        }
        Run(frames);
    }

    /// <summary>What the device feeds in: a member of one of the object's components, by name.</summary>
    static void Set(GameObject target, string[] memberAndValue)
    {
        // Components are tried in order, and the first with a writable member of that name takes
        // the value.
        foreach (var component in target.GetComponents<Component>())
        {
            // The value is converted by the member's type. A component type looks up the named
            // object and takes that component, as in set ChickenTracker CurrentChicken
            // GoldenChicken. An enum is parsed by name, and anything else converts with the
            // invariant culture.
            var (type, set) = Member(component, memberAndValue[0]);
            if (type == null)
                continue;
            // A missing value counts as empty text.
            var text = memberAndValue.Length > 1 ? memberAndValue[1] : "";
            set(typeof(Component).IsAssignableFrom(type) ? Find(text)?.GetComponent(type)
                : type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture));
            return;
        }
        // Reached only when no component has the member.
        throw new ArgumentException("no member " + memberAndValue[0] + " on " + target.name);
    }

    /// <summary>What the screen shows: each enabled canvas with its visible objects, then the sounds playing.</summary>
    public static string Show()
    {
        var text = new StringBuilder();
        // Canvas roots only, in creation order, that are active and have an enabled Canvas.
        foreach (var canvas in roots.Where(root => root != null && root.activeSelf && root.GetComponent<Canvas>()?.enabled == true))
        {
            text.AppendLine("[" + canvas.name + "]");
            Describe(canvas.transform, text);
        }
        // Each playing audio source on a root gives one line with its clip name, such as sound
        // Click2.
        foreach (var source in roots.Select(root => root.GetComponent<AudioSource>()).Where(source => source != null && source.isPlaying))
            text.AppendLine("sound " + source.clip.name);
        return text.ToString();
    }

    static void Describe(Transform node, StringBuilder text)
    {
        for (var i = 0; i < node.childCount; i++)
        {
            var child = node.GetChild(i) as RectTransform;
            // An inactive or zero-scale child is skipped with its whole subtree, since the
            // recursion at the end of the loop is not reached.
            if (!child.gameObject.activeSelf || child.localScale.x == 0f || child.localScale.y == 0f)
                continue;
            var parts = new List<string>();
            foreach (var graphic in child.gameObject.GetComponents<Graphic>().Where(graphic => graphic.enabled))
            {
                if (graphic is TextMeshProUGUI label)
                    parts.Add("\"" + label.text + "\"");
                if (graphic is Image image)
                    parts.Add("image " + (image.sprite?.name ?? "none") + (image.type == Image.Type.Filled ? " fill " + image.fillAmount.ToString("0.00") : ""));
                if (graphic is RawImage raw)
                    parts.Add("texture " + (raw.texture?.name ?? raw.texture?.width + "x" + raw.texture?.height)
                        + (raw.uvRect.x != 0f || raw.uvRect.y != 0f ? " uv " + raw.uvRect.position : ""));
                // White is the default tint, so only other colors are listed.
                if (graphic.color != Color.white)
                    parts.Add("color " + graphic.color);
            }
            var input = child.GetComponent<TMP_InputField>();
            if (input != null)
                parts.Add("input \"" + input.displayedText + "\"");
            if (child.GetComponent<Toggle>() != null)
                parts.Add(child.GetComponent<Toggle>().isOn ? "on" : "off");
            if (child.GetComponent<Scrollbar>() != null)
                parts.Add("value " + child.GetComponent<Scrollbar>().value.ToString("0.00"));
            // Scale and position are listed only when they differ from 1 and 0, as with a popup
            // partway through its animation.
            if (child.localScale.x != 1f || child.localScale.y != 1f)
                parts.Add("scale " + child.localScale);
            if (child.anchoredPosition.x != 0f || child.anchoredPosition.y != 0f)
                parts.Add("position " + child.anchoredPosition);
            // Objects with nothing to list are left out, but their children are still described,
            // all at the same indent.
            if (parts.Count > 0)
                text.AppendLine("  " + child.gameObject.name + ": " + string.Join(", ", parts));
            Describe(child, text);
        }
    }
}
