/*
 * Builds every scene and prefab the game loads, in code. Register creates the prefabs and then
 * declares each scene by name with a builder. Small helpers make named GameObjects and add UI
 * components so each object's hierarchy path matches the names used here, and each Image gets a
 * blank sprite named after it. World fills a shared name-to-prefab table that Pool and the level
 * builder read later, so World has to run before any level scene is built.
 */
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Unity's part: the scenes and prefabs, built in code with just the objects, components and field values the
/// game's scripts look up or bind. The art is blank placeholders.
/// </summary>
static partial class Scenes
{
    /// <summary>
    /// Each name becomes its own scene, and all three are built by the same Level method.
    /// </summary>
    public static readonly string[] Levels = { "Coast_Noon", "Coast_Dusk", "Coast_Night" };

    /// <summary>
    /// Registers every prefab and scene with the engine.
    /// </summary>
    public static void Register()
    {
        // World runs first because Level's pools look up the prefabs World stores in _world.
        World();
        for (int i = 1; i <= 3; i++) {
            Motor(i);
        }
        MainCamera();
        Canvas();
        Traffic();
        // Global is built once here and captured by the Entry builder, so each load of Entry hands
        // Bootstrap the same prefab object.
        GameObject global = Global();
        Engine.Scene("Entry", () => Entry(global));
        foreach (string level in Levels) {
            Engine.Scene(level, Level);
        }
        Garage();
    }

    static GameObject Go(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) {
            // SetParent with worldPositionStays false keeps the local values, so positions set
            // afterwards are relative to the parent.
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    static Text Txt(string name, Transform parent, string text = "")
    {
        Text t = Go(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Image Img(string name, Transform parent)
    {
        Image img = Go(name, parent).AddComponent<Image>();
        // The sprite takes the object's name, which Program's screen listing relies on to tell an
        // untouched image from a changed one.
        img.sprite = Blank(name);
        return img;
    }

    static Button Btn(string name, Transform parent, UnityAction onClick)
    {
        return Btn<Button>(name, parent, onClick);
    }

    static T Btn<T>(string name, Transform parent, UnityAction onClick) where T : Button
    {
        // Each button is built on an Image, so its object also carries a sprite; a null onClick
        // leaves the click for the caller to wire, as Entry does for Garage.
        T b = Img(name, parent).gameObject.AddComponent<T>();
        if (onClick != null) {
            b.onClick.AddListener(onClick);
        }
        return b;
    }

    /// <summary>
    /// Each call makes a new sprite, so two calls with one name give two distinct objects.
    /// </summary>
    static Sprite Blank(string name) { return new Sprite(name); }

    static Sprite[] Blanks(string prefix, int count)
    {
        var sprites = new Sprite[count];
        for (int i = 0; i < count; i++) {
            // Names run from prefix0 to prefix(count-1), e.g. Blanks("motor", 3) gives motor0,
            // motor1 and motor2.
            sprites[i] = Blank(prefix + i);
        }
        return sprites;
    }

    static GameObject Prefab(string path, string name)
    {
        var go = new GameObject(name);
        Engine.Prefab(path, go);
        return go;
    }

    static void Pedal(string name, Transform parent, UnityAction down, UnityAction up)
    {
        // Pedals are Images with an EventTrigger instead of a Button, so they react to pointer
        // down and pointer up rather than to a click.
        EventTrigger trigger = Img(name, parent).gameObject.AddComponent<EventTrigger>();
        var entries = new[] { (EventTriggerType.PointerDown, down), (EventTriggerType.PointerUp, up) };
        foreach (var (type, action) in entries) {
            var entry = new EventTrigger.Entry { eventID = type };
            // The listener drops the event data and calls the action with no arguments.
            entry.callback.AddListener(data => action());
            trigger.triggers.Add(entry);
        }
    }

    /// <summary>
    /// Name-to-prefab table filled by World and read by Pool, Level and the TreeSpawner wiring;
    /// being static, it lasts across scene builds.
    /// </summary>
    static Dictionary<string, Transform> _world = new Dictionary<string, Transform>();

    static SpawnPool Pool(GameObject go, params string[] names)
    {
        SpawnPool pool = go.AddComponent<SpawnPool>();
        foreach (string name in names) {
            // A name absent from _world throws KeyNotFoundException, so every name passed here has
            // to be registered by World first.
            pool.prefabs.Add(_world[name]);
        }
        return pool;
    }

    /// <summary>
    /// The world's pieces: road, terrain with its scenery, bridges, finish flag.
    /// </summary>
    static void World()
    {
        // These seven pieces each get only a MeshRenderer, so screen lists them as scenery
        // whenever they are ahead of the camera.
        foreach (string name in new[] { "Ground", "ShortBridge", "LongBridge", "Flag", "Tree", "Stone", "House" }) {
            _world[name] = Prefab(null, name).transform;
            _world[name].gameObject.AddComponent<MeshRenderer>();
        }
        GameObject terrain = Prefab(null, "Terrain");
        terrain.AddComponent<MeshRenderer>();
        // Terrain is handled outside the loop because it also carries children: the tree spawner
        // and the rocks.
        _world["Terrain"] = terrain.transform;
        GameObject trees = Go("Trees", terrain.transform);
        trees.transform.localPosition = new Vector3(250, 0, 243);
        trees.transform.localRotation = Quaternion.Euler(0, 90, 0);
        TreeSpawner spawner = trees.AddComponent<TreeSpawner>();
        spawner.treePrefab = _world["Tree"];
        spawner.stonePrefab = _world["Stone"];
        spawner.housePrefab = _world["House"];
        for (int i = 0; i < 4; i++) {
            GameObject rock = Go("Rock" + i, terrain.transform);
            // Rocks alternate sides and step along z: Rock0 at (240, 0, 0), Rock1 at (260, 0,
            // 120), Rock2 at (240, 0, 240), Rock3 at (260, 0, 360).
            rock.transform.localPosition = new Vector3(i % 2 == 0 ? 240 : 260, 0, i * 120);
            rock.AddComponent<MeshRenderer>();
            // Each rock's ObjectSpawner is given the rock itself as treeTrans.
            rock.AddComponent<ObjectSpawner>().treeTrans = rock.transform;
        }
    }

    static void Motor(int id)
    {
        // Called for ids 1 to 3, giving prefabs motor1 to motor3 under Model/Vehicle/motor1 to
        // motor3.
        GameObject root = Prefab("Model/Vehicle/motor" + id, "motor" + id);
        root.transform.localPosition = new Vector3(1.5f, 1.0f, 0);
        // Kinematic, so the body is moved by script rather than by physics forces.
        root.AddComponent<Rigidbody>().isKinematic = true;
        root.AddComponent<Collider>().size = new Vector3(0.6f, 1.5f, 2);
        Transform t = root.transform;
        BikeControlEx bike = root.AddComponent<BikeControlEx>();
        bike.mainBody = Go("Body", t).transform;
        bike.mainBody.gameObject.AddComponent<MeshRenderer>();
        // Steer, and Hand below, are children of Body, so both move with it.
        bike.bikeSteer = Go("Steer", bike.mainBody).transform;
        bike.bikeSteer.gameObject.AddComponent<MeshRenderer>();
        bike.viewTrans = Go("View", t).transform;
        // View sits 1.2 up and 2.5 behind, and Hit sits 0.5 up and 1 ahead, both in the bike's
        // local space.
        bike.viewTrans.localPosition = new Vector3(0, 1.2f, -2.5f);
        bike.hitTrans = Go("Hit", t).transform;
        bike.hitTrans.localPosition = new Vector3(0, 0.5f, 1);
        bike.spotLight = Go("SpotLight", t);
        GameObject hand = Go("Hand", bike.mainBody);
        hand.AddComponent<Animator>();
        bike.handAnimation = hand.AddComponent<AnimationTools>();
        // AnimationTools only forwards to its animator field, so the field is set by hand; left
        // null, its triggers would reach no Animator.
        bike.handAnimation.animator = hand.GetComponent<Animator>();
    }

    static void MainCamera()
    {
        GameObject cam = Prefab("Main Camera", "Main Camera");
        // The tag lets Camera.main find this camera once it is placed in a level.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<CameraControl>();
        cam.AddComponent<CameraShaker>();
    }

    static UICommonWnd Window(string name, Transform parent, string text)
    {
        GameObject go = Go(name, parent);
        UICommonWnd wnd = go.AddComponent<UICommonWnd>();
        wnd.txtContent = Txt("Text", go.transform, text);
        go.AddComponent<Animator>();
        wnd.animation = go.AddComponent<AnimationTools>();
        wnd.animation.animator = go.GetComponent<Animator>();
        Btn("OK", go.transform, wnd.OnDoSth);
        Btn("Cancel", go.transform, wnd.OnCancle);
        // The window starts inactive; AnimationTools' Hide trigger also returns it to inactive.
        go.SetActive(false);
        return wnd;
    }

    /// <summary>
    /// The prefab Bootstrap instantiates once and keeps across scenes.
    /// </summary>
    static GameObject Global()
    {
        GameObject root = Prefab("Global", "Global");
        Transform window = Go("Window", root.transform).transform;
        UIManager ui = root.AddComponent<UIManager>();
        root.AddComponent<LevelManager>();
        root.AddComponent<DailyPrizeManager>();
        root.AddComponent<MusicManager>().music = root.AddComponent<AudioSource>();

        Img("CountDown", window).gameObject.SetActive(false);
        GameObject newBie = Go("NewBie_UI", window);
        Txt("Text", newBie.transform, "Hold GAS to ride, steer by tilting or with the arrows.");
        // UINewBie is added inline so that Close can bind its OnClose.
        Btn("Close", newBie.transform, newBie.AddComponent<UINewBie>().OnClose);
        newBie.SetActive(false);
        ui.loadingPanel = Txt("Loading", window, "Loading...").transform;
        ui.loadingPanel.gameObject.SetActive(false);

        GameObject setting = Go("Setting", window);
        UISetting s = setting.AddComponent<UISetting>();
        Transform main = Go("Main", setting.transform).transform;
        Transform operation = Go("Operation", setting.transform).transform;
        s.mainPage = main.gameObject;
        s.oprationPage = operation.gameObject;
        s.txtSound = Txt("SoundState", main);
        s.txtMusic = Txt("MusicState", main);
        s.operationIcon = Img("OperationIcon", main);
        Btn("Sound", main, s.OnToggleSound);
        Btn("Music", main, s.OnToggleMusic);
        Btn("Operation", main, s.OnClickOperation);
        // Close hides only the setting root; Main and Operation keep whatever active states they
        // had.
        Btn("Close", setting.transform, () => setting.SetActive(false));
        ToggleGroup group = operation.gameObject.AddComponent<ToggleGroup>();
        s.touch = Go("Touch", operation).AddComponent<Toggle>();
        s.gravity = Go("Gravity", operation).AddComponent<Toggle>();
        // Gravity starts on and Touch off, and both join one ToggleGroup.
        s.gravity.isOn = true;
        foreach (Toggle toggle in new[] { s.touch, s.gravity }) {
            toggle.group = group;
            // The listener is added after isOn is set, so setting the default does not call
            // OnChangeTouchType.
            toggle.onValueChanged.AddListener(s.OnChangeTouchType);
        }
        s.operationTypeSprites = Blanks("OperationType", 3);
        s.operationPreviewSprites = Blanks("OperationPreview", 3);
        s.operationPreview = Img("Preview", operation);
        s.operationTxt = Txt("Text", operation);
        Btn("OK", operation, s.OnSelect);
        operation.gameObject.SetActive(false);
        setting.SetActive(false);
        ui.settingWindow = setting;

        // All three dialogs start with empty text.
        ui.commonWnd = Window("Common", window, "");
        ui.freeGoldsWnd = Window("FreeGolds", window, "");
        ui.exitWnd = Window("Exit", window, "");
        return root;
    }

    static void Label(Transform button, int textId)
    {
        GameObject label = Go("Label", button);
        label.AddComponent<Text>();
        // The Text starts empty, and the id is held only by TextId.
        label.AddComponent<TextId>().id = textId;
    }

    /// <summary>
    /// The menu: start label, level pages, special levels, garage, video, daily and settings buttons.
    /// </summary>
    static void Entry(GameObject global)
    {
        GameObject cam = Go("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        GameObject canvas = Go("Canvas");
        Transform c = canvas.transform;
        // Bootstrap gets the Global prefab's transform and the menu canvas, which is deactivated
        // at the end of this builder.
        Bootstrap boot = Go("Bootstrap").AddComponent<Bootstrap>();
        boot.globalTrans = global.transform;
        boot.startCanvas = canvas;
        UIControl control = canvas.AddComponent<UIControl>();

        Text title = Txt("Title", c, "MOTO RACER");
        title.gameObject.AddComponent<Gradient>();
        UIAnimation anim = Img("Shine", c).gameObject.AddComponent<UIAnimation>();
        anim.image = anim.GetComponent<Image>();
        anim.offset = new[] { 0f, 0.25f, 0.5f, 0.75f };
        Button start = Btn("StartLabel", c, control.ClickStart);
        Label(start.transform, 1);
        GameObjectBlink blink = start.gameObject.AddComponent<GameObjectBlink>();
        // Find needs the Label child, which the Label call just above creates.
        blink.target = start.transform.Find("Label").GetComponent<Text>();
        control.startLabel = start.gameObject;

        GameObject mainPanel = Go("MainPanel", c);
        Transform m = mainPanel.transform;
        mainPanel.AddComponent<AudioSource>();
        control.mainPanel = mainPanel;
        Label(Btn("Back", m, control.ClickBack).transform, 5);
        GameObject levels = Go("LevelGroup", m);
        levels.AddComponent<LevelGroup>();
        // One node for each page slot, Level1 up to MAX_LEVEL_COUNT_PET_PAGE, each with a
        // Text_Name and an Icon_Lock whose text reads LOCKED.
        for (int i = 1; i <= GlobalConfig.MAX_LEVEL_COUNT_PET_PAGE; i++) {
            MultiImageButton node = Btn<MultiImageButton>("Level" + i, levels.transform, null);
            Txt("Text_Name", node.transform);
            Txt("Text", Img("Icon_Lock", node.transform).transform, "LOCKED");
            node.gameObject.AddComponent<LevelNode>();
        }
        foreach (int group in new[] { 1001, 1002 }) {
            // The two special groups, 1001 and 1002, are stored on each node's LevelNode as
            // specailLevelGroup.
            Btn<MultiImageButton>("Special" + group, m, null).gameObject.AddComponent<LevelNode>().specailLevelGroup = group;
        }
        Button garage = Btn("Garage", m, null);
        UISelectGarage select = garage.gameObject.AddComponent<UISelectGarage>();
        // UISelectGarage is given the garage button's own Image.
        select.selectGarage = garage.GetComponent<Image>();
        select.vehicleSprites = Blanks("Vehicle", 3);
        garage.onClick.AddListener(select.OnClick);
        Label(garage.transform, 4);
        MultiImageButton video = Btn<MultiImageButton>("FreeGold", m, null);
        video.gameObject.AddComponent<UIADButton>().button = video;
        // UIManager.instance is looked up on click rather than at build time, so Global's
        // UIManager has to exist by the time Settings is tapped.
        Label(Btn("Settings", m, () => UIManager.instance.settingWindow.SetActive(true)).transform, 2);

        GameObject daily = Go("DailyPanel", c);
        UIDailyPanel panel = daily.AddComponent<UIDailyPanel>();
        panel.itemsPanel = Go("Items", daily.transform);
        for (int i = 1; i <= 7; i++) {
            GameObject day = Go("Day" + i, panel.itemsPanel.transform);
            UIDailyItem item = day.AddComponent<UIDailyItem>();
            item.txtHeader = Txt("Header", day.transform);
            item.txtGold = Txt("Gold", day.transform);
            item.takenFlag = Txt("Taken", day.transform, "TAKEN").gameObject;
            item.btnTake = Btn("Take", day.transform, item.OnTake).gameObject;
        }
        Btn("Close", daily.transform, panel.OnClose);
        daily.SetActive(false);
        Label(Btn("Daily", m, () => daily.SetActive(true)).transform, 3);
        mainPanel.SetActive(false);

        UIPlaySound click = Go("ClickSound", c).AddComponent<UIPlaySound>();
        click.sound = click.gameObject.AddComponent<AudioSource>();
        // includeInactive true reaches the buttons in the already hidden Daily and Main panels; a
        // button added after this loop would get no click sound.
        foreach (Button b in canvas.GetComponentsInChildren<Button>(true)) {
            b.onClick.AddListener(click.PlaySound);
        }
        GameObject music = Go("TestMusic", c);
        music.AddComponent<AudioSource>();
        music.AddComponent<TestMusic>();
        // The canvas starts inactive; Bootstrap holds it as startCanvas.
        canvas.SetActive(false);
        Go("Dev").AddComponent<DevCommond>().level = 2;
    }

    static AudioSource Sound(string name, Transform parent)
    {
        return Go(name, parent).AddComponent<AudioSource>();
    }

    /// <summary>
    /// A level scene; LevelManager adds the bike, the camera, the HUD and the traffic when it has loaded.
    /// </summary>
    static void Level()
    {
        Go("SkyCamera").AddComponent<Camera>();
        GameObject head = Go("Head");
        // Tagged Head and given a Rigidbody.
        head.tag = "Head";
        head.AddComponent<Rigidbody>();
        GameObject sound = Go("SoundManger");
        SoundManger sm = sound.AddComponent<SoundManger>();
        Transform s = sound.transform;
        sm.idleEngine = Sound("Idle", s);
        sm.lowEngine = Sound("Low", s);
        sm.highEngine = Sound("High", s);
        sm.crashSound = Sound("Crash", s);
        sm.coinSound = Sound("Coin", s);
        sm.startSound = Sound("Start", s);
        sm.countDownSound = Sound("CountDown", s);
        sm.idleSpeed = 10;
        sm.shiftUpSpeed = 40;

        GameObject road = Go("RoadSpawner");
        // The pool holds Ground, and RoadSpawner names it through the string groundTrans, while
        // the prefab itself goes in groundTransPrefab.
        Pool(road, "Ground");
        RoadSpawner rs = road.AddComponent<RoadSpawner>();
        rs.groundTrans = "Ground";
        rs.groundTransPrefab = _world["Ground"];
        rs.destinationFlag = _world["Flag"];
        GameObject terrain = Go("TerrainSpawner");
        Pool(terrain, "Terrain");
        terrain.AddComponent<TerrainSpawner>().terrainPrefab = "Terrain";
        GameObject bridges = Go("RepeatSpawner");
        // The bridges pool carries both bridge prefabs and is handed straight to RepeatSpawner.
        bridges.AddComponent<RepeatSpawner>().spawnPool = Pool(bridges, "ShortBridge", "LongBridge");
    }
}
