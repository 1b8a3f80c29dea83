// Builds the level scenes for the host, as the engine would load them from scene files:
// build index 1 (level 0, the flying miner with lightning) and 2 (level 1, the dragon).
// Only the objects, children, components and field values the scripts in src/ look up; blank art.
using System.Collections.Generic;
using DigitalRuby.LightningBolt;
using DigitalRuby.RainMaker;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds one level scene in code. Build adds the camera and Gameinfo and then calls World, Town
/// and Ui; the static fields carry objects from World over to Ui, so that order must hold.
/// </summary>
public static class LevelScene
{
    // Resources: 0 Water, 1 Wood, 2 Stone, 3 Iron. Items: 0 Axe, 1 Pickaxe, 2 Bucket, 3 Sawbot (machine).
    static readonly string[] ResNames = { "Water", "Wood", "Stone", "Iron" };

    // uiPanels indices (CraftItPanel opens 5 and 6, TownUpgradePanel closes 4).
    const int PCraft = 0, PLoot = 1, PTools = 2, PStats = 3, PTown = 4, PConfirm = 5, PShop = 6, PFree = 7;

    /// <summary>
    /// Set at the start of Ui and read by Panel, PrizePanel, InfoPanel and Tutorials, which parent
    /// their objects under it; each of them has to run after that assignment.
    /// </summary>
    static Transform canvas;

    /// <summary>
    /// Host registers this method with level 0 for build index 1 and with level 1 for build index
    /// 2.
    /// </summary>
    public static void Build(int level)
    {
        // The menu's LevelManager sets this before loading; a scene loaded directly is still level N.
        if (GameManagerMy.info) { GameManagerMy.info.currentLevel = level; }

        // The camera has no rotation, so it looks along +z toward the world objects at z 0 and the
        // town at z 10.
        GameObject cam = Kit.Obj("Main Camera");
        cam.transform.position = new Vector3(0f, 10f, -40f);
        Kit.Add<Camera>(cam);
        Kit.Add<TapRay>(cam);
        Kit.Add<EventSystem>(Kit.Obj("EventSystem"));

        // Both prefab sets are built before Gameinfo so its setup lambda can store them; Kit.Add
        // runs the setup right after AddComponent.
        GameObject[] resPrefabs = ResourcePrefabs();
        GameObject[] items = Items();
        Kit.Add<Gameinfo>(Kit.Obj("Gameinfo"), g =>
        {
            g.items = items;
            g.resPrefabs = resPrefabs;
            // One placeholder sprite per resource, in ResNames order, so resImgs[2] is the Stone
            // sprite.
            g.resImgs = new Sprite[ResNames.Length];
            for (int i = 0; i < ResNames.Length; i++) { g.resImgs[i] = Kit.Sprite(ResNames[i]); }
            // A clone, so changes made through Gameinfo's array leave ResNames untouched for later
            // builds.
            g.resources = (string[])ResNames.Clone();
        });

        // World must run before Ui, because it fills ui_holders, ufmC and store, which Ui hands to
        // UIManager and to the shop.
        World(level);
        Town();
        Ui();
    }

    // ---------------------------------------------------------------- data

    static GameObject[] ResourcePrefabs()
    {
        GameObject[] res = new GameObject[ResNames.Length];
        for (int i = 0; i < res.Length; i++)
        {
            GameObject go = Kit.Obj(ResNames[i]);
            // The setup runs inside Kit.Add, so type holds the current i; the Stone prefab, for
            // example, gets resType 2.
            int type = i;
            Kit.Add<ResourceMy>(go, r => { r.resType = type; r.speed = 20f; r.startWait = 1f; });
            Kit.Add<Rigidbody>(go);
            // speed and startWait are the same for every resource; only resType differs.
            res[i] = Kit.Prefab(go);
        }
        return res;
    }

    static GameObject[] Items()
    {
        // Built once; only Sawbot, the one item with a per-second rate, is given it.
        GameObject machine = MachinePrefab();
        // The arguments after the name are the Gameinfo index, type, power, yields, cost types,
        // cost amounts, per-second rate and machine. Sawbot costs 2 Wood and 2 Stone and yields
        // Wood and Stone; each of the three tools costs 1 Wood.
        return new[]
        {
            Item("Axe", 0, 0, 60, new[] { 1 }, new[] { 1 }, new[] { 1 }, 0, null),
            Item("Pickaxe", 1, 1, 60, new[] { 2, 3 }, new[] { 1 }, new[] { 1 }, 0, null),
            Item("Bucket", 2, 2, 60, new[] { 0 }, new[] { 1 }, new[] { 1 }, 0, null),
            Item("Sawbot", 3, 3, 50, new[] { 1, 2 }, new[] { 1, 2 }, new[] { 2, 2 }, 3, machine),
        };
    }

    static GameObject Item(string name, int num, int type, int power, int[] yields, int[] costType, int[] costAmount, int perSec, GameObject machine)
    {
        // Kit.Ui gives every item a RectTransform, and the Image shows its placeholder sprite.
        GameObject go = Kit.Ui(name);
        Kit.Add<Image>(go, i => i.sprite = Kit.Sprite(name));
        Kit.Add<ItemMy>(go, it =>
        {
            it.numInGameinfo = num; it.type = type; it.power = power; it.yieldResources = yields;
            it.costType = costType; it.costAmount = costAmount; it.timer = 3600;
            // perSecType equals the yields only when the rate is positive: Sawbot, at rate 3, gets
            // {1, 2}, and the tools get an empty array.
            it.perSecRate = perSec; it.perSecType = perSec > 0 ? yields : new int[0]; it.machinePrefab = machine;
        });
        return Kit.Prefab(go);
    }

    /// <summary>The idle machine (item 3): a tower firing lightning bolts at trees and the cave.</summary>
    static GameObject MachinePrefab()
    {
        // The bolt carries an Arc child with LightningBoltScript; it is the one bullet prefab that
        // TowerShoot is given.
        GameObject bolt = Kit.Obj("Bolt");
        Kit.Add<ProjectileController>(bolt, p => p.speed = 30f);
        Kit.Add<AudioSource>(bolt, a => a.clip = Kit.Clip("BoltHit", 0.5f));
        Kit.Add<LightningBoltScript>(Kit.Obj("Arc", bolt.transform));
        Kit.Add<LightningBullet>(bolt);
        Kit.Prefab(bolt);

        // Spark is the prefab the turret's MachineAnimController receives as its projectile.
        GameObject spark = Kit.Obj("Spark");
        Kit.Add<DestroyAfterSeconds>(spark, d => d.timerMax = 1f);
        Kit.Prefab(spark);

        GameObject m = Kit.Obj("Sawbot");
        Transform muzzle = Kit.Obj("Muzzle", m.transform).transform;
        // The muzzle sits two units above the machine's origin and serves as the bolt's holder.
        muzzle.localPosition = new Vector3(0f, 2f, 0f);
        GameObject turret = Kit.Obj("Turret", m.transform);
        Kit.Add<Animator>(turret);
        // The turret's own transform is the holder for its sparks.
        Kit.Add<MachineAnimController>(turret, c => { c.projectilePrefab = spark; c.projectileHolder = turret.transform; c.fireRate = 3f; });
        Kit.Add<Animator>(m);
        Kit.Add<AudioSource>(m, a => a.clip = Kit.Clip("Shoot", 0.5f));
        Kit.Add<TowerShoot>(m, t =>
        {
            // bulletPrefab and bulletHolder are one-element arrays, paired by index.
            t.bulletPrefab = new[] { bolt }; t.bulletHolder = new[] { muzzle };
            t.numInGame = 3; t.rotSpeed = 720f;
        });
        return Kit.Prefab(m);
    }

    // ---------------------------------------------------------------- world

    static GameObject Place(string name, Transform parent, float x, float y, float z = 0f)
    {
        // With a null parent the object stays a root and the position is in world space; otherwise
        // it is relative to the parent, so Tree in Grove in Forest ends up at (-8, 5, 0).
        GameObject go = Kit.Obj(name, parent);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static void World(int level)
    {
        // Trees: the tapped object's grandparent carries TreeManager; machines and the miner aim at its children.
        GameObject forest = Place("Forest", null, -8f, 0f);
        Kit.Add<AudioSource>(forest);
        Kit.Add<TreeManager>(forest, t => { t.myResources = new List<int> { 1 }; t.audioClips = Kit.Clips("Chop", 2, 0.3f); });
        GameObject grove = Place("Grove", forest.transform, 0f, 5f);
        // Tree gets a sphere collider of radius 2 so that taps on it register.
        Kit.Tappable(Place("Tree", grove.transform, 0f, 0f), 2f);

        // Cave: the tapped object's parent carries CaveManager; child 0 is the miner's target.
        GameObject mountain = Place("Mountain", null, 8f, 0f);
        Kit.Add<AudioSource>(mountain);
        // Cave is created before CaveMouth, so it stays child 0 and CaveMouth becomes child 1, the
        // spawn point two units lower at (8, 3, 0).
        Kit.Tappable(Place("Cave", mountain.transform, 0f, 5f), 2f);
        GameObject caveMouth = Place("CaveMouth", mountain.transform, 0f, 3f);
        Kit.Add<CaveManager>(mountain, c => { c.myResources = new List<int> { 2, 3 }; c.spawnPos = caveMouth.transform; c.audioClips = Kit.Clips("Pick", 2, 0.3f); });

        // Water: children from 1 on are the spots (tapped, aimed at); child 0 is the reeds.
        GameObject lake = Place("Lake", null, -8f, -5f);
        Kit.Add<AudioSource>(lake);
        Kit.Add<WaterManager>(lake, w => { w.myResources = new List<int> { 0 }; w.audioClips = Kit.Clips("Splash", 2, 0.3f); });
        // Reeds is created before Water, so it stays child 0 and Water is child 1, the only spot.
        Kit.Add<WavingObject>(Place("Reeds", lake.transform, 0f, -3f), w => { w.nudgeAmount = 5f; w.nudgeSpeed = 2f; });
        Kit.Tappable(Place("Water", lake.transform, 0f, 0f), 2f);

        // A universal node (iron), picked with the pickaxe or, rarely, bare hands.
        GameObject quarry = Place("Quarry", null, 8f, -5f);
        // Unlike the other nodes, the ore carries its own component, sound and collider, and the
        // manager on its parent Quarry lists it.
        GameObject ore = Place("Ore", quarry.transform, 0f, 0f);
        Kit.Add<AudioSource>(ore);
        Kit.Add<UniversalResource>(ore, u =>
        {
            u.myResources = new List<int> { 3 }; u.pickWithBareHands = true; u.effectNum = 2;
            u.spawnVelocity = new Vector3(0f, 5f, 0f); u.audioClips = Kit.Clips("Ore", 2, 0.3f);
        });
        Kit.Tappable(ore, 2f);
        // Fetched so that the manager's array holds this same component instance.
        UniversalResource oreRes = ore.GetComponent<UniversalResource>();
        Kit.Add<UniversalResourceManager>(quarry, m => m.uniResource = new[] { oreRes });

        // The chest the tokens fly into, and the two paths to it (left of x = 0 and right of it).
        GameObject chest = Place("Chest", null, 0f, 22f);
        GameObject lid = Kit.Obj("Lid", chest.transform);
        Kit.Add<Animator>(lid);
        MeshRenderer lidR = Kit.Add<MeshRenderer>(lid);
        MeshRenderer bodyR = Kit.Add<MeshRenderer>(chest);
        // Both paths below end at ChestSlot, so tokens on either side finish at the chest. With
        // both path parents at the origin, the left points are (-7, 17) and (-3, 20), the right
        // ones mirror them, and the slot is at (0, 22).
        Transform slot = Place("ChestSlot", chest.transform, 0f, 0f).transform;
        Kit.Add<AudioSource>(chest);
        Transform left = Place("LeftPath", null, 0f, 0f).transform;
        Transform right = Place("RightPath", null, 0f, 0f).transform;
        Transform[] dl = { Place("Left1", left, -7f, 17f).transform, Place("Left2", left, -3f, 20f).transform, slot };
        Transform[] dr = { Place("Right1", right, 7f, 17f).transform, Place("Right2", right, 3f, 20f).transform, slot };
        Kit.Add<InventoryManager>(chest, m =>
        {
            // Body renderer first, then the lid's.
            m.chest = new[] { bodyR, lidR };
            m.chestMats = new[] { Kit.Material("ChestWood"), Kit.Material("ChestStone"), Kit.Material("ChestIron") };
            m.destinations = dl; m.destinationsMine = dr;
            m.audioClips = new[] { Kit.Clip("Coin", 0.2f), Kit.Clip("ChestLid", 0.5f) };
        });

        // Crystals turn up around here, clear of the other colliders.
        Kit.Add<CrystalSpawner>(Place("CrystalSpawner", null, 0f, 0f), c => c.spread = 3f);

        // Two machine holders; each holder's child 0 receives a machine.
        GameObject machines = Place("Machines", null, 0f, -10f);
        // Kept for UIManager.machineHolders in Ui; the holders sit at (-4, -10, 0) and (4, -10,
        // 0).
        ui_holders = new Transform[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject h = Place("Holder" + (i + 1), machines.transform, i == 0 ? -4f : 4f, 0f);
            // Slot is each holder's only child, so it is child 0.
            Kit.Obj("Slot", h.transform);
            ui_holders[i] = h.transform;
        }

        Kit.Add<ObjectPooler>(Kit.Obj("Pool"));
        Kit.Add<Nudger>(Kit.Obj("Nudger"));
        // Kept for ShopPanel, which wires its buttons to this IAP.
        store = Kit.Add<IAP>(Kit.Obj("Store"));
        // The ad controllers are scene objects (not kept across loads), so each level has its own.
        Kit.Add<AdmobController>(Kit.Obj("AdmobController"));
        Kit.Add<AdManager>(Kit.Obj("AdManager"));
        GameObject weather = Kit.Obj("Weather");
        RainScript2D rain = Kit.Add<RainScript2D>(Kit.Obj("Rain", weather.transform));
        // The Rain child is the rainMaker handed to the WeatherController.
        Kit.Add<WeatherController>(weather, w => w.rainMaker = rain);

        // The helper: the flying miner (level 0) or the dragon (level 1); returns along crashPath.
        Transform crash = Place("CrashPath", null, 0f, 0f).transform;
        // The crash points are children in this order, at (12, 25) and (-12, 28).
        Place("Crash1", crash, 12f, 25f);
        Place("Crash2", crash, -12f, 28f);
        // Any level other than 0 builds the dragon.
        if (level == 0)
        {
            // Lightning is a separate root, referenced by the miner's controller.
            GameObject bolt = Kit.Obj("Lightning");
            LightningBoltScript lightning = Kit.Add<LightningBoltScript>(bolt);
            GameObject ufm = Place("UFM", null, 0f, 30f);
            Place("Hull", ufm.transform, 0f, 3f);
            // Rotor is the one transform listed to turn while the miner moves.
            Transform rotor = Place("Rotor", ufm.transform, 0f, -3f).transform;
            Kit.Add<AudioSource>(ufm);
            // Both branches set ufmC, so Ui always has a helper to give UIManager.
            ufmC = Kit.Add<UFMController>(ufm, u =>
            {
                u.dragon = false; u.lightning = lightning; u.crashPath = crash; u.rotateWhileMoving = new[] { rotor };
                u.cols = new[] { Color.white, Color.red }; u.audioClips = Kit.Clips("Miner", 2, 1f);
            });
        }
        else
        {
            GameObject dragon = Place("Dragon", null, 0f, 30f);
            ParticleSystem flame = Kit.Add<ParticleSystem>(Kit.Obj("Flame", dragon.transform));
            Kit.Add<AudioSource>(dragon);
            // Of the two helpers, only the dragon carries playerControl.
            Kit.Add<playerControl>(dragon);
            ufmC = Kit.Add<UFMController>(dragon, u =>
            {
                u.dragon = true; u.shootParticles = flame; u.crashPath = crash;
                u.cols = new[] { Color.white, Color.red }; u.audioClips = Kit.Clips("Dragon", 2, 1f);
            });
        }
    }

    /// <summary>
    /// These fields are static, so each Build overwrites them before Ui reads them.
    /// </summary>
    static Transform[] ui_holders;
    static UFMController ufmC;
    static IAP store;

    /// <summary>Three town levels (children of Town), each child a TownItem; the last has a mill that drops resources.</summary>
    static void Town()
    {
        // Town is at (0, -15, 10), and all three of its levels start inactive.
        GameObject town = Place("Town", null, 0f, -15f, 10f);
        GameObject l1 = Kit.Obj("TownLevel1", town.transform, false);
        // Hut costs 1 Wood and unlocks items 0 and 1, the Axe and Pickaxe.
        TownItem(l1, "Hut", new[] { 1 }, new[] { 1 }, new[] { 0, 1 });
        GameObject l2 = Kit.Obj("TownLevel2", town.transform, false);
        // Well costs 2 Stone and unlocks the Bucket; its Winch child gets a RotateAround at speed
        // -5.
        GameObject well = TownItem(l2, "Well", new[] { 2 }, new[] { 2 }, new[] { 2 });
        Kit.Add<RotateAround>(Kit.Obj("Winch", well.transform), r => { r.parent = true; r.speed = -5f; });
        GameObject l3 = Kit.Obj("TownLevel3", town.transform, false);
        // Workshop costs 2 Water and 1 Iron and unlocks Sawbot; the Mill costs 1 Wood and unlocks
        // nothing.
        TownItem(l3, "Workshop", new[] { 0, 3 }, new[] { 2, 1 }, new[] { 3 });
        GameObject mill = TownItem(l3, "Mill", new[] { 1 }, new[] { 1 }, new int[0]);
        Transform door = Place("Door", mill.transform, 0f, 1f).transform;
        Kit.Add<AudioSource>(mill);
        Kit.Add<BuildingGiveRes>(mill, b =>
        {
            // The mill's drops are Wood and Stone, spawned at the Door one unit above it.
            b.resToGive = new List<int> { 1, 2 }; b.spawnRate = 10f; b.spawnPos = door;
            b.popUp = new Vector3(0f, 3f, 0f); b.audioClips = new[] { Kit.Clip("Mill", 0.5f) };
        });
        // TownManager is added last, once every level and item exists.
        Kit.Add<TownManager>(town);
    }

    static GameObject TownItem(GameObject level, string name, int[] res, int[] amount, int[] unlocks)
    {
        GameObject go = Kit.Obj(name, level.transform);
        // The arrays are copied into new lists, so each TownItem owns its own.
        Kit.Add<TownItem>(go, t => { t.costRes = new List<int>(res); t.costAmount = new List<int>(amount); t.unlockItems = unlocks; });
        return go;
    }

    // ---------------------------------------------------------------- UI

    static Text Label(string name, Transform parent, string text = "") { return Kit.Label(name, parent, text); }

    static Button Btn(string name, Transform parent, UnityAction a) { return Kit.Btn(name, parent, a); }

    static Animator Panel(string name, out Transform t, bool active = false)
    {
        // Each panel is parented under canvas and is inactive unless active is true; the returned
        // Animator is the entry stored in uiPanels.
        GameObject go = Kit.Ui(name, canvas, active);
        t = go.transform;
        return Kit.Add<Animator>(go);
    }

    /// <summary>
    /// The panel index is captured, and UIManager.info is read only when the button is clicked.
    /// </summary>
    static void CloseBtn(Transform parent, int panel) { Btn("Close", parent, () => UIManager.info.ClosePanel(panel)); }

    /// <summary>A scroll view child with a content holder, and its slider.</summary>
    static ScrollRect Scroll(Transform parent, string name, out Transform content, out Slider slider)
    {
        GameObject s = Kit.Ui(name, parent);
        ScrollRect sr = Kit.Add<ScrollRect>(s);
        // Rows is inside the scroll view, but the Slider is created under parent as a sibling of
        // the view, not inside it.
        content = Kit.Ui("Rows", s.transform).transform;
        slider = Kit.Add<Slider>(Kit.Ui("Slider", parent));
        return sr;
    }

    /// <summary>An Image with a Text child (costs, yields, resources).</summary>
    static GameObject IconWithText(string name)
    {
        GameObject go = Kit.Ui(name);
        Kit.Add<Image>(go);
        // The Amount Text is the image's child 0.
        Label("Amount", go.transform);
        return Kit.Prefab(go);
    }

    static void Ui()
    {
        // Must come first, since every later helper parents under canvas.
        canvas = Kit.Ui("Canvas").transform;

        GameObject flare = Kit.Ui("Flare");
        Kit.Add<Image>(flare);
        Kit.Add<FlareMover>(flare);
        Kit.Prefab(flare);
        GameObject flares = Kit.Ui("Flares");
        // Flares, which holds the flare prefab, is what InfoPanel later gives Infopanel as its
        // flarePrefab.
        Kit.Add<FlareThrower>(flares, f => f.flareEffectPrefab = flare);
        Kit.Prefab(flares);

        // HUD: main buttons 0 Craft, 1 Loot (child 0 the new-resource badge), 2 Shop, 3 Tools, 4 Town.
        Transform bar = Kit.Ui("MainButtons", canvas).transform;
        Button craftB = Btn("CraftButton", bar, () => UIManager.info.OpenPanel(PCraft));
        Button lootB = Btn("LootButton", bar, () => UIManager.info.OpenPanel(PLoot));
        // The badge starts inactive as the LootButton's first child, with a "!" label under it.
        Label("Mark", Kit.Img("Badge", lootB.transform, false).transform, "!");
        Button shopB = Btn("ShopButton", bar, () => UIManager.info.OpenPanel(PShop));
        Button toolsB = Btn("ToolsButton", bar, () => UIManager.info.OpenPanel(PTools));
        Button townB = Btn("TownButton", bar, () => UIManager.info.OpenPanel(PTown));
        Transform hud = Kit.Ui("Hud", canvas).transform;
        Btn("StatsButton", hud, () => UIManager.info.OpenPanel(PStats));
        Btn("FreeButton", hud, () => UIManager.info.OpenPanel(PFree));
        Btn("MenuButton", hud, () => CraftItPanel.info.SetupPanel(5, 0));
        Transform anchors = Kit.Ui("Anchors", canvas).transform;
        // BottomReal at y -900 and BottomBanner at y -750 are the two positions given to UIManager
        // for the main button bar.
        Transform real = Kit.Ui("BottomReal", anchors).transform;
        real.localPosition = new Vector3(0f, -900f, 0f);
        Transform withBanner = Kit.Ui("BottomBanner", anchors).transform;
        withBanner.localPosition = new Vector3(0f, -750f, 0f);

        // Special timers: 0 double tap, 1 the miner's targets left; each parent is shown while it runs.
        Transform dt = Kit.Ui("DoubleTapTimer", hud, false).transform;
        Text dtText = Label("Time", dt);
        Transform mt = Kit.Ui("MinerTimer", hud, false).transform;
        Text mtText = Label("Left", mt);

        // Next town level costs (child 0 holds the rows) with its show/hide switch.
        GameObject next = Kit.Ui("NextTownCost", hud);
        // Rows is created before Toggle, so it stays child 0.
        Kit.Ui("Rows", next.transform);
        GameObject nextRow = Kit.Ui("NextCostRow");
        Kit.Add<Image>(nextRow);
        Kit.Add<Button>(nextRow);
        Label("Amount", nextRow.transform);
        Kit.Img("Icon", nextRow.transform);
        Kit.Prefab(nextRow);
        NextTownLevelInfo nti = Kit.Add<NextTownLevelInfo>(next, n => { n.resPrefab = nextRow; n.costCols = new[] { Color.red, Color.green }; });
        // The lambda reads nti only on click, by which time it is set.
        Btn("Toggle", next.transform, () => nti.ShowTownCost());

        Kit.Add<FpsIndicatorMy>(Label("FPS", hud).gameObject);

        // Indexed by the P constants, with eight slots from PCraft to PFree.
        Animator[] panels = new Animator[8];
        panels[PCraft] = CraftPanel();
        panels[PLoot] = LootPanel();
        ActiveItemPanel aip;
        panels[PTools] = ToolsPanel(out aip);
        panels[PStats] = StatsUi();
        panels[PTown] = TownPanel(flares);
        // Must follow the Craft, Tools and Town panels, because ConfirmPanel reads their
        // transforms from this array.
        panels[PConfirm] = ConfirmPanel(panels);
        panels[PShop] = ShopPanel();
        panels[PFree] = FreePanel();

        PrizePanel(out GameObject prizePanel, out GameObject prizeRow, out Transform prizeItems);
        GameObject rayBlock = Kit.Ui("RayBlock", canvas, false);
        // Fully transparent, and inactive until shown.
        Kit.Add<Image>(rayBlock, i => i.color = new Color(0f, 0f, 0f, 0f));

        Kit.Add<UIManager>(Kit.Obj("UIManager"), u =>
        {
            u.activeItemPanel = aip;
            u.mainButtons = new[] { craftB.gameObject, lootB.gameObject, shopB.gameObject, toolsB.gameObject, townB.gameObject };
            u.machineHolders = ui_holders;
            u.uiPanels = panels;
            u.rayBlock = rayBlock;
            u.specialTimers = new[] { dtText, mtText };
            u.ufm = ufmC;
            u.doubleTapLength = 30; u.ufmResToGive = 6; u.ufmSpread = 2;
            // bottomUIs and the two position arrays run in parallel, with one entry each, since
            // the bar is the only bottom UI.
            u.bottomUIs = new[] { bar };
            u.bottomUIsPosReal = new[] { real };
            u.bottomUIsPoswithBanner = new[] { withBanner };
        });

        GameObject pm = Kit.Obj("PrizeManager");
        // The AudioSource sits on the PrizeManager's own object and is passed as prizeAudioSource.
        AudioSource pa = Kit.Add<AudioSource>(pm);
        Kit.Add<PrizeManager>(pm, p =>
        {
            p.prizeAudioSource = pa; p.audioClips = new[] { Kit.Clip("Tick", 0.05f), Kit.Clip("Fanfare", 1f) };
            p.prizePanel = prizePanel; p.prizeItemPrefab = prizeRow; p.prizeItemHolder = prizeItems;
        });

        InfoPanel(flares);
        Tutorials();

        // Loading screen for the way back to the menu.
        GameObject lp = Kit.Ui("LoadingPanel", canvas);
        // Screen starts inactive while LoadingPanel itself stays active.
        GameObject screen = Kit.Ui("Screen", lp.transform, false);
        Text lt = Label("Text", screen.transform, "Loading");
        Slider ls = Kit.Add<Slider>(Kit.Ui("Progress", screen.transform));
        Kit.Add<LoadingPanel>(lp, l => { l.loadingPanel = screen; l.loadingTXT = lt; l.slider = ls; });
    }

    static Animator CraftPanel()
    {
        Animator a = Panel("CraftingPanel", out Transform p);
        Label("Title", p, "Craft");
        CloseBtn(p, PCraft);
        Transform rows = Kit.Ui("Rows", p).transform;
        // The row prefab's children, in order, are Name, Icon, a Costs holder and a Craft button
        // with no listener.
        GameObject row = Kit.Ui("CraftRow");
        Label("Name", row.transform);
        Kit.Img("Icon", row.transform);
        Kit.Ui("Costs", row.transform);
        Btn("Craft", row.transform, null);
        Kit.Prefab(row);
        Kit.Add<CraftingPanel>(p.gameObject, c =>
        {
            c.craftItemPrefab = row; c.costObjPrefab = IconWithText("Cost"); c.itemHolder = rows;
            c.cols = new[] { Color.red, Color.green };
        });
        return a;
    }

    static Animator LootPanel()
    {
        Animator a = Panel("InventoryPanel", out Transform p);
        Label("Title", p, "Loot");
        CloseBtn(p, PLoot);
        ScrollRect sr = Scroll(p, "Scroll", out Transform rows, out Slider sl);
        // Row: 0 Image (child 0 name, child 1 the new mark), 1 amount.
        GameObject row = Kit.Ui("LootRow");
        GameObject icon = Kit.Img("Icon", row.transform).gameObject;
        Label("Name", icon.transform);
        Label("New", icon.transform, "NEW").gameObject.SetActive(false);
        Label("Amount", row.transform);
        Kit.Prefab(row);
        Kit.Add<InventoryPanel>(p.gameObject, i => { i.resPrefab = row; i.resHolder = rows; i.slider = sl; i.scrollRect = sr; });
        // On every scroll change the listener looks up the InventoryPanel on p, so the slider
        // follows the scroll view.
        sr.onValueChanged.AddListener(v => p.GetComponent<InventoryPanel>().AdjustSliderToRect());
        return a;
    }

    static Animator ToolsPanel(out ActiveItemPanel aip)
    {
        // Children: 0 header (0 title, 1 power crystals, 2 energy crystals), 1 body with the rows.
        Animator a = Panel("ActiveItemPanel", out Transform p);
        Transform header = Kit.Ui("Header", p).transform;
        Label("Title", header, "Tools");
        Text power = Label("PowerCrystals", header);
        Text energy = Label("EnergyCrystals", header);
        Transform body = Kit.Ui("Body", p).transform;
        Transform rows = Kit.Ui("Rows", body).transform;
        CloseBtn(p, PTools);

        // Row: 0 name, 1 icon, 2 power (0 value, 1 per-second rate, shown for machines), 3 yields,
        // 4 timer, 5 destroy, 6 upgrades (0 +power, 1 +time).
        GameObject row = Kit.Ui("ToolRow");
        Label("Name", row.transform);
        Kit.Img("Icon", row.transform);
        Transform pw = Kit.Ui("Power", row.transform).transform;
        Label("Value", pw);
        // PerSec starts hidden in the row prefab.
        GameObject rate = Kit.Ui("PerSec", pw, false);
        Label("Value", rate.transform);
        Kit.Ui("Yields", row.transform);
        Label("Time", Kit.Ui("Timer", row.transform).transform);
        Btn("Destroy", row.transform, null);
        Transform up = Kit.Ui("Upgrades", row.transform).transform;
        Btn("AddPower", up, null);
        Btn("AddTime", up, null);
        // ActiveItemNumber sits on the row root.
        Kit.Add<ActiveItemNumber>(row);
        Kit.Prefab(row);

        GameObject yieldImg = Kit.Ui("Yield");
        Kit.Add<Image>(yieldImg);
        Kit.Prefab(yieldImg);
        aip = Kit.Add<ActiveItemPanel>(p.gameObject, x =>
        {
            x.activeitemPrefab = row; x.resourceImagePrefab = yieldImg; x.itemHolder = rows;
            // The power Text comes first, then energy, in header order.
            x.specialRes = new[] { power, energy };
        });
        return a;
    }

    static Animator StatsUi()
    {
        // Two pages (0 taps per resource, 1 counts per tool), paged by ChooseNextChild.
        // Page: 0 header (0 title, 1 page button, 2 close, 3 total with child 0 Text), 1 scroll (child 0 rows).
        Animator a = Panel("StatsPanel", out Transform p);
        Slider[] sliders = new Slider[2];
        ScrollRect[] scrolls = new ScrollRect[2];
        // pager is still null when the page buttons are made; their lambdas read it only on click,
        // after the assignment below.
        ChooseNextChild pager = null;
        for (int i = 0; i < 2; i++)
        {
            // Only the Resources page starts active.
            GameObject page = Kit.Ui(i == 0 ? "Resources" : "Tools", p, i == 0);
            Transform header = Kit.Ui("Header", page.transform).transform;
            Label("Title", header, i == 0 ? "Taps" : "Tools");
            if (i == 0) { Btn("Next", header, () => pager.ChooseNext()); }
            else { Btn("Previous", header, () => pager.ChoosePrevious()); }
            CloseBtn(header, PStats);
            Label("Value", Kit.Ui("Total", header).transform);
            GameObject s = Kit.Ui("Scroll", page.transform);
            scrolls[i] = Kit.Add<ScrollRect>(s);
            Kit.Ui("Rows", s.transform);
            sliders[i] = Kit.Add<Slider>(Kit.Ui("Slider", page.transform));
        }
        pager = Kit.Add<ChooseNextChild>(p.gameObject, c => c.dontResetCounterOnEnable = true);

        GameObject row = Kit.Ui("StatRow");
        GameObject icon = Kit.Img("Icon", row.transform).gameObject;
        Label("Name", icon.transform);
        Label("Count", row.transform);
        Kit.Prefab(row);
        Kit.Add<global::StatsPanel>(p.gameObject, s =>
        {
            // slider and scrollRect are arrays of two, one per page, in page order.
            s.statPrefab = row; s.totalTapImg = Kit.Sprite("TotalTaps"); s.slider = sliders; s.scrollRect = scrolls;
        });
        return a;
    }

    static Animator TownPanel(GameObject flares)
    {
        Animator a = Panel("TownUpgradePanel", out Transform p);
        Label("Title", p, "Town");
        CloseBtn(p, PTown);
        GameObject flareTarget = Kit.Ui("FlareTarget", p);
        ScrollRect sr = Scroll(p, "Scroll", out Transform levels, out Slider sl);

        // Row: 0 level number, 1 costs, 2 unlocked tools, 3 upgrade button, 4 locked cover.
        GameObject row = Kit.Ui("TownRow");
        Label("Level", row.transform);
        Kit.Ui("Costs", row.transform);
        Kit.Ui("Unlocks", row.transform);
        // In the row prefab, Upgrade is not interactable and the Locked label is hidden.
        Btn("Upgrade", row.transform, null).interactable = false;
        Label("Locked", row.transform, "Locked").gameObject.SetActive(false);
        Kit.Prefab(row);

        GameObject tool = Kit.Ui("Unlock");
        Kit.Add<Image>(tool);
        Kit.Prefab(tool);
        GameObject resImg = Kit.Ui("ResImage");
        Kit.Add<Image>(resImg);
        Kit.Prefab(resImg);
        Kit.Add<TownUpgradePanel>(p.gameObject, t =>
        {
            t.townItemPrefab = row; t.costObjPrefab = IconWithText("Cost"); t.resourceImagePrefab = resImg;
            t.unlockToolPrefab = tool; t.levelHolder = levels; t.cols = new[] { Color.red, Color.green, Color.white };
            t.flareTarget = flareTarget.transform; t.slider = sl; t.scrollRect = sr;
        });
        return a;
    }

    static Animator ConfirmPanel(Animator[] panels)
    {
        // Child 0: 0 question, 1 confirm (listeners set per question), 2 cancel. Active at load, so that
        // its Awake sets CraftItPanel.info (the first panel opened closes it).
        Animator a = Panel("CraftItPanel", out Transform p, true);
        Transform box = Kit.Ui("Box", p).transform;
        Label("Question", box);
        // Yes gets no listener here.
        Btn("Yes", box, null);
        Btn("No", box, () => UIManager.info.ClosePanel(PConfirm));
        Kit.Add<CraftItPanel>(p.gameObject, c =>
        {
            // Craft, Tools and Town panels, in that order.
            c.panels = new[] { panels[PCraft].transform, panels[PTools].transform, panels[PTown].transform };
            c.cols = new[] { Color.white, Color.green, Color.red, Color.yellow };
        });
        return a;
    }

    static Animator ShopPanel()
    {
        Animator a = Panel("IAPPanel", out Transform p);
        Label("Title", p, "Shop");
        CloseBtn(p, PShop);
        Transform counts = Kit.Ui("Crystals", p).transform;
        Text power = Label("Power", counts);
        Text energy = Label("Energy", counts);
        ScrollRect sr = Scroll(p, "Scroll", out Transform items, out Slider sl);
        // store is set by World, so World must have run before this point.
        IAP iap = store;
        Btn("Power3", items, () => iap.BuyCrystals(0));
        Btn("Power15", items, () => iap.BuyCrystals(1));
        Btn("Energy3", items, () => iap.BuyCrystals(2));
        Btn("Energy15", items, () => iap.BuyCrystals(3));
        GameObject noAds = Btn("NoAds", items, () => iap.RemoveAds()).gameObject;
        GameObject extra = Btn("ExtraSlot", items, () => iap.BuyExtraSlot()).gameObject;
        Btn("Restore", items, () => iap.RestorePurchases());
        // Helpers: use a stored one, else offer an ad. Child Text: how many are stored.
        IAPPanel panel = null;
        // Each helper button's Count Text is its child; the Texts are listed miners first, then
        // taps.
        Text miners = Label("Count", Btn("Miner", items, () => panel.StartSpecial(1)).transform);
        Text taps = Label("Count", Btn("DoubleTap", items, () => panel.StartSpecial(0)).transform);
        panel = Kit.Add<IAPPanel>(p.gameObject, x =>
        {
            x.crystalAmounts = new[] { power, energy }; x.slider = sl; x.scrollRect = sr; x.itemHolder = items;
            x.noAdsObj = noAds; x.extraToolObj = extra; x.specialHelpers = new[] { miners, taps };
        });
        // The panel and the store are linked both ways once the component exists.
        panel.iap = iap;
        iap.iapPanel = panel;
        return a;
    }

    static Animator FreePanel()
    {
        Animator a = Panel("FreePanel", out Transform p);
        Label("Title", p, "Watch an ad");
        CloseBtn(p, PFree);
        // Each button captures h and passes an index: 0 for power and 1 for energy crystals, and 0
        // for double tap and 1 for the miner.
        AdPanelHelper h = Kit.Add<AdPanelHelper>(p.gameObject);
        Btn("PowerCrystal", p, () => h.GetCrystals(0));
        Btn("EnergyCrystal", p, () => h.GetCrystals(1));
        Btn("DoubleTap", p, () => h.StartSpecial(0));
        Btn("Miner", p, () => h.StartSpecial(1));
        return a;
    }

    static void PrizePanel(out GameObject panel, out GameObject row, out Transform items)
    {
        // Children: 0 glow (child 0 the flare target), 1 title Text (child 0 the close button), 2 rows.
        panel = Kit.Ui("PrizePanel", canvas, false);
        Kit.Add<Animator>(panel);
        GameObject glow = Kit.Ui("Glow", panel.transform);
        Kit.Add<Image>(glow);
        Gradient grad = new Gradient();
        // The gradient runs from yellow at 0 to white at 1 and is fully opaque at both ends.
        grad.SetKeys(new[] { new GradientColorKey(Color.yellow, 0f), new GradientColorKey(Color.white, 1f) },
                     new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
        Kit.Add<GradientImageMy>(glow, g => g.grad = grad);
        Kit.Ui("FlareTarget", glow.transform);
        Text title = Label("Title", panel.transform);
        // Close is a child of the title Text, not of the panel.
        Btn("Close", title.transform, () => PrizeManager.info.ClosePrizePanel());
        items = Kit.Ui("Rows", panel.transform).transform;
        row = Kit.Ui("PrizeRow");
        GameObject icon = Kit.Img("Icon", row.transform).gameObject;
        Label("Name", icon.transform);
        Label("Amount", row.transform);
        Kit.Prefab(row);
    }

    static void InfoPanel(GameObject flares)
    {
        // Children: 0 background, 1 the message Text, 2 skip.
        GameObject info = Kit.Ui("Info", canvas);
        // InfoBG starts inactive and is created first, so it stays child 0 ahead of InfoText.
        Kit.Img("InfoBG", info.transform, false);
        Label("InfoText", info.transform);
        Kit.Add<Infopanel>(info, i =>
        {
            i.infoCols = new List<int>();
            i.cols = new[] { Color.white, Color.green, Color.red, Color.yellow };
            // The five effect prefabs, in this order.
            i.fX3D = new[] { Effect("SplashFX"), Effect("ChipsFX"), Effect("DustFX"), Effect("TapFX"), Effect("BuildFX") };
            i.flarePrefab = flares;
            // Crystal types 0 (power) and 1 (energy).
            i.crystals = new[] { Crystal("PowerCrystal", 0), Crystal("EnergyCrystal", 1) };
            i.crystalSpawnChance = 8f;
        });
        // Skip is created after the component, as child 2.
        Btn("Skip", info.transform, () => Infopanel.info.CloseInfoText());
    }

    static GameObject Effect(string name)
    {
        GameObject go = Kit.Obj(name);
        Kit.Add<ParticleSystem>(go);
        // Every effect carries a DestroyAfterSeconds with timerMax 1.
        Kit.Add<DestroyAfterSeconds>(go, d => d.timerMax = 1f);
        return Kit.Prefab(go);
    }

    static GameObject Crystal(string name, int type)
    {
        GameObject go = Kit.Obj(name);
        Kit.Add<CrystalMy>(go, c => c.type = type);
        // The collider radius is 1, half that of the world nodes.
        Kit.Tappable(go, 1f);
        return Kit.Prefab(go);
    }

    static void Tutorials()
    {
        // Child 0 blocks input while a tutorial is open; the rest are the tutorials of a level.
        GameObject tm = Kit.Ui("Tutorials", canvas);
        // TutorialBlock is created first and inactive, so it stays child 0.
        Kit.Img("TutorialBlock", tm.transform, false);
        string[] texts =
        {
            "1", "Tap the trees, the cave and the water to gather resources.",
            "2", "Your loot: every resource you have gathered.",
            "4", "Your active tools: upgrade them with crystals.",
            "5", "Upgrade the town to unlock new tools.",
            "8", "World complete! The next world is open.",
        };
        // Entries are read two at a time as a number and its text, giving objects Tutorial1,
        // Tutorial2, Tutorial4, Tutorial5 and Tutorial8.
        for (int i = 0; i < texts.Length; i += 2)
        {
            GameObject t = Kit.Ui("Tutorial" + texts[i], tm.transform, false);
            Kit.Add<Animator>(t);
            // This setup runs inside Kit.Add straight away, so texts[i] is still the current
            // entry.
            TutorialItem item = Kit.Add<TutorialItem>(t, x => x.myNum = int.Parse(texts[i]));
            Label("Text", t.transform, texts[i + 1]);
            // OK records it as seen; the closing animation's end (none here) hides it.
            GameObject go = t;
            // The lambda uses the per-iteration locals item and go, not i: a for loop's i is one
            // variable shared by every closure and would equal texts.Length by the time of a
            // click.
            Btn("OK", t.transform, () => { item.CloseThis(); go.SetActive(false); });
        }
        // TutorialManager is added after every tutorial exists.
        Kit.Add<TutorialManager>(tm);
    }
}
