/*
 * Builds the title and level scenes in code, object by object, for the engine to load under the
 * names Host registers. Each Build method first clears Roots, Panels and the live component list.
 * It then creates objects through Go and components through Add. These record parentless objects
 * in Roots and every component in live, except while Prefab is building an asset. BuildLevel makes
 * the managers first, then the runner, world, prefabs and canvases, and sets inspector fields by
 * name with With. At the end it hands every live component to Serialized.Link. Host's Screen reads
 * Roots and Panels, so its output covers only the scene built last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using VacuumShaders.CurvedWorld;

/// <summary>
/// The two scenes as the engine would load them from the project: every object, component and
/// inspector value, the prefabs the spawners use and the data of src/Data.
/// </summary>
public static class Scenes
{
    /// <summary>Root objects of the scene built last.</summary>
    public static readonly List<GameObject> Roots = new List<GameObject>();

    /// <summary>Each canvas controller's main canvas object, in the order the canvases were made.</summary>
    public static readonly List<GameObject> Panels = new List<GameObject>();

    /// <summary>
    /// Layer index given to the root object of every treasure prefab in Treasure. Obstacles,
    /// pickups and scenery stay on the layer a new object gets.
    /// </summary>
    const int CollectableLayer = 8;

    /// <summary>
    /// Scene components in the order they were added. Parkways, Sky and Canvases look up their
    /// manager here with Single, and BuildLevel passes the whole list to Serialized.Link. Prefab
    /// asset parts are kept out of it.
    /// </summary>
    static readonly List<Component> live = new List<Component>();
    /// <summary>
    /// True only while a Prefab parts callback runs. During that time Go skips Roots and Add skips
    /// live. Prefab calls must not nest, because the inner call sets it back to false before the
    /// outer parts finish.
    /// </summary>
    static bool makingAsset;

    /// <summary>
    /// The title scene is a fader with a canvas group, its fade component and a logo text, plus an
    /// object that carries StartUpTitleLoader.
    /// </summary>
    public static void BuildTitle()
    {
        // The three lists are static and outlive the previous build, so clearing them first keeps
        // only this scene's objects.
        Begin();
        GameObject fader = Go("Fader");
        Add<CanvasGroup>(fader);
        Add<FaderCanvasGroup>(fader);
        // The logo is a child of the fader, so it reaches Screen through the fader's root entry,
        // and only while the fader is active.
        Text(fader.transform, "Logo", "Game Studio presents");
        Add<StartUpTitleLoader>(Go("TitleLoader"));
    }

    /// <summary>
    /// Order matters here. Runner, Cameras and Prefabs receive their managers as arguments, while
    /// Parkways, Sky and Canvases find theirs in live. So every manager must exist before the level
    /// parts are built.
    /// </summary>
    public static void BuildLevel()
    {
        Begin();
        // The project's script execution order wakes these three first.
        Add<PersistenceManager>(Go("PersistenceManager"));
        Add<GameManager>(Go("GameManager"));
        AudioManager();

        Transform managers = Go("Managers").transform;
        // Each manager gets its own object, named after its type, under the Managers root. The
        // field pairs go unchanged to Add as inspector values.
        T Manager<T>(params object[] fields) where T : Component => Add<T>(Go(typeof(T).Name, managers), fields);
        Manager<UIManager>();
        Manager<UpdateManager>();
        Manager<BackspaceHandler>();
        CameraManager cameraManager = Manager<CameraManager>();
        // Missions, powerups and fills come from JSON data through Serialized.Load and go into the
        // field named just before each load.
        Manager<MissionManager>("allMissions", Serialized.Load<MissionHandlerSo>("Missions.json"));
        // The powerup manager is kept because Runner later fills its visual and magnet fields on
        // the runner body.
        PowerupManager powerupManager = Manager<PowerupManager>("allPowerupHandlers", Serialized.Load<PowerupHandlerSo>("Powerups.json"),
            "slowDownAmount", -10);
        // The spawn manager is kept for Runner's pickup spawn point and for the prefab fields set
        // in Prefabs.
        SpawnManager spawnManager = Manager<SpawnManager>("filledParkwaySOs", Serialized.Load<FilledParkwaySo>("Fills.json"));
        Manager<ParkwayManager>();
        Manager<SkyManager>();
        Manager<WorldCurveManager>();
        Manager<CurvedWorld_Controller>();
        // Vehicle with a null type builds a prefab asset with only a model, a VehicleController
        // and wheels. It has no hit box and no narrow-miss trigger.
        Manager<VehicleManager>("lane2CarPrefab", Vehicle("LaneCarA", null), "lane3CarPrefab", Vehicle("LaneCarB", null));
        Manager<StatsManager>();
        Manager<SocialManager>();
        Manager<UnityAdsManager>();
        Manager<UnityAnalyticsManager>();
        Manager<UnityIAPManager>();
        Manager<LeaderboardManager>();
        Manager<TutorialManager>();
        Manager<ScreenShotScript>();

        // The UI root is made before Runner because Runner parents TouchHeightLimit under it.
        // Canvases fills it later.
        Transform ui = Go("UI").transform;
        Runner(ui, powerupManager, spawnManager);
        Parkways();
        Cameras(cameraManager);
        Sky();
        SideStreet();
        Prefabs(spawnManager);
        Canvases(ui);

        // The level fader is built after the canvases, so it is the last root object in Roots.
        GameObject levelFader = Go("LevelFader");
        Add<CanvasGroup>(levelFader);
        Add<FaderCanvasGroup>(levelFader);
        // FadeBackground is created inactive and handed to FadeInLevel.
        Add<FadeInLevel>(levelFader, "backgroundGo", Go("FadeBackground", levelFader.transform, false));

        // Runs only after every scene component has been added and given its fields, so Link
        // receives the complete list.
        Serialized.Link(live);
    }

    static void Begin()
    {
        Roots.Clear();
        Panels.Clear();
        live.Clear();
    }

    #region helpers
    /// <summary>
    /// Position is local, so for a child it is relative to the parent. For example, Go("Parkway2",
    /// root, true, 0, 0, 128) sits 128 m along z from the Parkways root.
    /// </summary>
    static GameObject Go(string name, Transform parent = null, bool active = true, float x = 0f, float y = 0f, float z = 0f)
    {
        var go = new GameObject(name);
        // A child is never added to Roots; Screen reaches it through its root's
        // GetComponentsInChildren.
        if (parent != null)
        {
            go.transform.SetParent(parent);
        }
        else if (!makingAsset)
        {
            // Parentless objects made while building a prefab are the asset roots themselves, so
            // they must stay out of the scene list.
            Roots.Add(go);
        }

        go.transform.localPosition = new Vector3(x, y, z);
        // Deactivation comes after parenting and positioning, so an inactive object is fully
        // placed, then hidden.
        go.SetActive(active);
        return go;
    }

    /// <summary>Adds a component with the engine's empty defaults, then the given inspector values.</summary>
    static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        T c = go.AddComponent<T>();
        // Normalize runs before With, so the inspector values passed in are applied over the
        // defaults.
        Serialized.Normalize(c);
        c.With(fields);
        // Asset components stay out of live, so Link and the manager lookups see only scene
        // components.
        if (!makingAsset)
        {
            live.Add(c);
        }

        return c;
    }

    /// <summary>Builds a prefab asset: not in the scene, only its Instantiate clones are.</summary>
    static GameObject Prefab(string name, Action<GameObject> parts)
    {
        // The flag is set before the root is made, so Go does not put the asset root into Roots.
        makingAsset = true;
        GameObject go = Go(name);
        parts(go);
        // MakeAsset receives the finished root only after parts has added every child and
        // component.
        Engine.MakeAsset(go);
        // Reset before returning, so any later Go or Add call builds scene objects again.
        makingAsset = false;
        return go;
    }

    /// <summary>
    /// centerY is the middle of the box and the sizes are full extents. The box spans centerY ±
    /// sizeY/2; for example Box(body, 1, 1, 2, 1, false) covers 0 to 2 m. Boxes are triggers unless
    /// trigger is false.
    /// </summary>
    static BoxCollider Box(GameObject go, float centerY, float sizeX, float sizeY, float sizeZ, bool trigger = true)
    {
        BoxCollider box = Add<BoxCollider>(go);
        box.center = new Vector3(0f, centerY, 0f);
        box.size = new Vector3(sizeX, sizeY, sizeZ);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// The renderer sits on a child named Model, not on the object passed in.
    /// </summary>
    static void Model(GameObject go)
    {
        Add<MeshRenderer>(Go("Model", go.transform));
    }

    /// <summary>
    /// The text is set after Add, so it replaces whatever Normalize left. Texts created inactive
    /// are absent from Screen until something activates them.
    /// </summary>
    static TMP_Text Text(Transform parent, string name, string text = "", bool active = true)
    {
        TMP_Text t = Add<TextMeshProUGUI>(Go(name, parent, active));
        t.text = text;
        return t;
    }

    static TMP_InputField Field(Transform parent, string name)
    {
        return Add<TMP_InputField>(Go(name, parent));
    }

    static Image Img(Transform parent, string name, bool active = true)
    {
        return Add<Image>(Go(name, parent, active));
    }

    /// <summary>
    /// Sets the world position, not the local one. These markers give start and end points for the
    /// moving banners and finger.
    /// </summary>
    static RectTransform Rect(Transform parent, string name, float x, float y)
    {
        RectTransform r = Add<RectTransform>(Go(name, parent));
        r.position = new Vector3(x, y, 0f);
        return r;
    }

    /// <summary>
    /// make receives the indices 0 to count-1 in order; a count of 0 yields an empty array.
    /// </summary>
    static T[] Many<T>(int count, Func<int, T> make)
    {
        return Enumerable.Range(0, count).Select(make).ToArray();
    }
    #endregion

    #region level parts
    /// <summary>One AudioSource per Sound, blank clips, same-name entries as pools.</summary>
    static void AudioManager()
    {
        // Effects and music each get their own mixer group. The master group and mixer are
        // separate objects passed by field name.
        AudioMixerGroup effects = new AudioMixerGroup { name = "SoundEffects" }, music = new AudioMixerGroup { name = "BackgroundMusic" };
        // Every sound pauses on game pause, and each clip is one second, one channel, at 44100
        // samples a second.
        Sound Sound(string name, AudioMixerGroup group, bool loop = false) => new Sound
        {
            Name = name,
            Clip = AudioClip.Create(name, 44100, 1, 44100, false),
            MyAudioMixerGroup = group,
            Loop = loop,
            ShouldPauseOnGamePause = true,
        };
        // Coin appears three times and Hit twice; with the music entry appended below, this makes
        // 16 sounds in all.
        string[] names = { "Jump", "Slide", "MissionComplete", "ShopPurchase", "Coin", "Coin", "Coin", "Token", "Hit", "Hit", "PowerupPickup", "PowerupShield", "PowerupMagnet", "PowerupMultiplier", "PowerupEnd" };
        // Only BackgroundMusic loops and goes to the music group; all 15 named effects use the
        // effects group.
        Add<AudioManager>(Go("AudioManager"), "MainMixer", new AudioMixer { name = "MainMixer" }, "MasterMixerGroup", new AudioMixerGroup { name = "Master" }, "SoundEffectsGroup", effects, "BackgroundMusicGroup", music,
            "sounds", names.Select(n => Sound(n, effects)).Append(Sound("BackgroundMusic", music, true)).ToArray());
    }

    /// <summary>
    /// The runner: a moving body with the three colliders (normal 0-2 m high, sliding 0-0.8 m, jumping
    /// 1-2.2 m above the jump arc), the characters, the effects and powerup visuals that follow it.
    /// </summary>
    static void Runner(Transform ui, PowerupManager powerupManager, SpawnManager spawnManager)
    {
        GameObject runner = Go("Runner");
        GameObject body = Go("RunnerBody", runner.transform);
        Add<Rigidbody>(body);
        // All three colliders are solid, stay on the same body and are passed to Player by field.
        BoxCollider normal = Box(body, 1f, 1f, 2f, 1f, false);
        BoxCollider sliding = Box(body, 0.4f, 1f, 0.8f, 1f, false);
        BoxCollider jumping = Box(body, 1.6f, 1f, 1.2f, 1f, false);

        // Each character is a child of the body with a model, a text showing its id, an Animator
        // and a pause helper. At the call below, index 0 costs 0 tokens, 1 costs 50 and 2 costs
        // 100.
        CharacterSettings Character(int index, string id, int cost)
        {
            GameObject go = Go(id, body.transform);
            Model(go);
            Text(go.transform, "Character", id);
            Animator anim = Add<Animator>(go);
            Add<PauseResumeAnimator>(go);
            return new CharacterSettings
            {
                ArrayIndex = index, MainGo = go, TextId = id, TokenCostToUnlock = cost, Anim = anim, T = go.transform,
                IdleMinSecs = 4f, IdleMaxSecs = 8f, IdleTwoDuration = 2f,
                RotationEulerTitle = new Vector3(0f, 160f, 0f), RotationEulerSettings = new Vector3(0f, 200f, 0f),
            };
        }

        // The effect starts inactive and carries DisableAfterTime with timeToLive 3.
        GameObject keepGoingEffect = Go("KeepGoingEffect", body.transform, false);
        Add<ParticleSystem>(keepGoingEffect);
        Add<PauseResumeParticleSystem>(keepGoingEffect);
        Add<DisableAfterTime>(keepGoingEffect, "timeToLive", 3f);

        // The shadow hangs under the runner root, not the body, and PlayerShadow is told to follow
        // the body 0.01 m higher.
        GameObject shadow = Go("Shadow", runner.transform);
        Add<PlayerShadow>(shadow, "shadowTransform", shadow.transform, "followTarget", body.transform, "offset", new Vector3(0f, 0.01f, 0f));

        // Set directly rather than through With, at local (0, 1, 0.5) on the body.
        powerupManager.magnetPullToTransform = Go("MagnetPullTo", body.transform, true, 0f, 1f, 0.5f).transform;
        // Powerup visuals start inactive, 1 m up on the body.
        GameObject Visual(string name) => Go(name, body.transform, false, 0f, 1f, 0f);
        powerupManager.With("shieldVisualGo", Visual("ShieldVisual"), "magnetVisualGo", Visual("MagnetVisual"), "multiplierVisualGo", Visual("MultiplierVisual"));
        // The pickup spawn point sits 1 m up and 1 m forward on the body.
        spawnManager.With("playerPickupSpawnPoint", Go("PickupSpawnPoint", body.transform, true, 0f, 1f, 1f).transform);

        // TouchHeightLimit is a UI child at local (540, 1400). Like the other references, it is
        // passed to Player by field name.
        Add<Player>(runner, "CameraFollowTransform", body.transform, "laneChangeSpeed", 15f, "rotationSpeed", 10f,
            "characters", new[] { Character(0, "Bruce", 0), Character(1, "Ava", 50), Character(2, "Kai", 100) },
            "characterColliderNormal", normal, "characterColliderSliding", sliding, "characterColliderJumping", jumping,
            "keepGoingEffectGo", keepGoingEffect, "maxTouchHeight", Go("TouchHeightLimit", ui, true, 540f, 1400f).transform);
    }

    /// <summary>Three 128 m stretches from behind the runner on, each with a grass and a road middle.</summary>
    static void Parkways()
    {
        Transform root = Go("Parkways").transform;
        Parkway Stretch(int i)
        {
            // z = -128 + 128·i puts the three stretches at -128, 0 and 128. This is how the first
            // one lies behind the runner.
            GameObject go = Go("Parkway" + i, root, true, 0f, 0f, -128f + 128f * i);
            Model(go);
            return Add<Parkway>(go, "middleGrassGo", Go("MiddleGrass", go.transform), "middleRoadGo", Go("MiddleRoad", go.transform));
        }

        // Single throws unless live holds exactly one ParkwayManager, which BuildLevel adds among
        // the managers.
        live.OfType<ParkwayManager>().Single().With("parkways", Many(3, Stretch));
    }

    /// <summary>Main camera (tagged, under a shaker at the origin) starting at the title view; sky and shop cameras.</summary>
    static void Cameras(CameraManager cameraManager)
    {
        GameObject shaker = Go("MainCameraShaker");
        // The camera sits at local (2.5, 2.5, 6) under the shaker, and the rotation below turns it
        // 200° around y toward the title view.
        GameObject main = Go("MainCamera", shaker.transform, true, 2.5f, 2.5f, 6f);
        main.tag = "MainCamera";
        main.transform.rotation = Quaternion.Euler(10f, 200f, 0f);
        Add<Camera>(main);
        Add<MainCameraController>(main);
        GameObject sky = Go("SkyCamera");
        Add<Camera>(sky);
        // The front camera is its own root at (0, 1.5, 4), not a child of the runner.
        GameObject front = Go("PlayerFrontCamera", null, true, 0f, 1.5f, 4f);
        Add<Camera>(front);
        cameraManager.With("cameraMain", main, "cameraMainShakerTransform", shaker.transform, "cameraSky", sky, "cameraPlayerFront", front);
    }

    static void Sky()
    {
        Transform sky = Go("Sky").transform;
        CloudController Cloud(int i)
        {
            // The clouds sit at x -30, 0 and 30, 40 m up, and at z 0, 60 and 120. Each has two
            // mesh children.
            GameObject go = Go("Cloud" + i, sky, true, -30f + 30f * i, 40f, 60f * i);
            return Add<CloudController>(go, "meshObjects", Many(2, m => Go("CloudMesh" + m, go.transform)));
        }

        live.OfType<SkyManager>().Single().With("clouds", Many(3, Cloud));
    }

    /// <summary>A car on a side street that loops back when it reaches its reset trigger.</summary>
    static void SideStreet()
    {
        // The street root sits 40 m to the left. The car starts 150 m along it and the reset
        // trigger 10 m behind its origin.
        Transform street = Go("SideStreet", null, true, -40f).transform;
        GameObject car = Go("SideStreetCar", street, true, 0f, 0f, 150f);
        Model(car);
        Add<Rigidbody>(car);
        // The car's box is solid, 2 m wide, 2 m high and 4 m long. The reset box below keeps the
        // default and is a trigger.
        Box(car, 1f, 2f, 2f, 4f, false);
        Add<ObjectMover>(car, "Speed", 25f);
        GameObject reset = Go("SideStreetCarReset", street, true, 0f, 0f, -10f);
        Box(reset, 1f, 4f, 4f, 2f);
        Add<ResetCarTrigger>(reset, "CarTransform", car.transform);
    }
    #endregion

    #region prefabs
    /// <summary>
    /// An obstacle with its hit box, a narrow-miss trigger on a child reaching into the next lanes, and
    /// a model. Heights: low (0-0.8 m) is jumped, a bar from 1 m up is slid under, tall needs a lane change.
    /// </summary>
    static GameObject Obstacle(string name, FillItemTypes type, float bottom, float height, float depth = 1f, float width = 2f, Action<GameObject> extra = null)
    {
        // The whole obstacle is built as one prefab asset, so none of its parts enter Roots or
        // live.
        return Prefab(name, go =>
        {
            Add<ParkwayObstacle>(go, "onTriggerSoundText", "Hit");
            // The hit box is a trigger centered halfway up. Bar, with bottom 1 and height 3, is
            // centered at 2.5 and spans 1 to 4 m.
            Box(go, bottom + height / 2f, width, height, depth);
            Model(go);
            GameObject near = Go("NarrowMiss", go.transform);
            // The narrow-miss box is 8 m wide, against 2 m for a default hit box, and spans 0 to 2
            // m in height with the same depth.
            Box(near, 1f, 8f, 2f, depth);
            Add<MissionNarrowMissComponent>(near, "fillItemType", type);
            // extra runs last, so its components come after the narrow-miss child.
            extra?.Invoke(go);
        });
    }

    static GameObject Low(string name, FillItemTypes type) => Obstacle(name, type, 0f, 0.8f);
    static GameObject Tall(string name, FillItemTypes type, Action<GameObject> extra = null) => Obstacle(name, type, 0f, 3f, 1f, 2f, extra);
    static GameObject Bar(string name, FillItemTypes type) => Obstacle(name, type, 1f, 3f);

    static GameObject Tree(string name, FillItemTypes type, bool slideUnder)
    {
        // A slide-under tree spans 1 to 5 m and a normal one 0 to 5 m; both get RandomRotation on
        // the root.
        return Obstacle(name, type, slideUnder ? 1f : 0f, slideUnder ? 4f : 5f, 1f, 2f, go => Add<RandomRotation>(go));
    }

    /// <summary>Traffic coming down the lane; null type: the manager's decorative lane car (no colliders).</summary>
    static GameObject Vehicle(string name, FillItemTypes? type, Action<GameObject> extra = null)
    {
        void Parts(GameObject go)
        {
            Add<VehicleController>(go);
            Add<Rotate3DX>(Go("Wheels", go.transform));
            extra?.Invoke(go);
        }

        // With a type, the vehicle is an obstacle 2.5 m high, 4 m deep and 2 m wide, with the
        // vehicle parts added through extra.
        return type == null ? Prefab(name, go => { Model(go); Parts(go); }) : Obstacle(name, type.Value, 0f, 2.5f, 4f, 2f, Parts);
    }

    static GameObject Treasure(string name, int score, bool token = false)
    {
        return Prefab(name, go =>
        {
            go.layer = CollectableLayer;
            // A token plays "Token" and sets isSpecialToken; any other treasure plays "Coin". The
            // Glow child is the extra object handed over for disabling on collect.
            Add<ParkwayCollectable>(go, "scoreValue", score, "onTriggerSoundText", token ? "Token" : "Coin", "isSpecialToken", token, "extraGoToDisableOnCollect", Go("Glow", go.transform));
            Add<Rotate3DY>(go);
            // The trigger box is centered at 1 m with a 2 m height, so it spans 0 to 2 m; Pickup
            // uses the same box.
            Box(go, 1f, 1.5f, 2f, 1.5f);
            Model(go);
        });
    }

    static GameObject Pickup(string name, PowerupTypes type)
    {
        return Prefab(name, go =>
        {
            Add<ParkwayPowerupPickup>(go, "powerupType", type, "onTriggerSoundText", "PowerupPickup", "extraGoToDisableOnCollect", Go("Glow", go.transform));
            // Pickups spin on Y through Rotate3DObject with speedY 90, where treasures use
            // Rotate3DY.
            Add<Rotate3DObject>(go, "rotateY", true, "speedY", 90f);
            Box(go, 1f, 1.5f, 2f, 1.5f);
            Model(go);
        });
    }

    static GameObject Scenery(string name)
    {
        return Prefab(name, go =>
        {
            Add<ParkwayItem>(go);
            Model(go);
            // The scenery's tree child sits 10 m along z from the item's origin.
            Add<RandomRotation>(Go("Tree", go.transform, true, 0f, 0f, 10f));
        });
    }

    static void Prefabs(SpawnManager spawnManager)
    {
        // A flat list of alternating field names and values, which With receives as one argument
        // array. Array-valued fields such as the side prefabs go in as single values.
        var f = new List<object>
        {
            "emptyParkwayItemPrefab", Prefab("EmptyItem", go => Add<ParkwayItem>(go)),
            "silverCoinPrefab", Treasure("SilverCoin", 10), "silverBarPrefab", Treasure("SilverBar", 25), "silverChalicePrefab", Treasure("SilverChalice", 50),
            "goldCoinPrefab", Treasure("GoldCoin", 20), "goldBarPrefab", Treasure("GoldBar", 40), "goldCupPrefab", Treasure("GoldCup", 75),
            "bigBagCoinsPrefab", Treasure("BigBagOfCoins", 100), "crownPrefab", Treasure("Crown", 250), "diamondPrefab", Treasure("Diamond", 200),
            "goldRingPrefab", Treasure("GoldRing", 150), "blueGemPrefab", Treasure("BlueGem", 100), "tokenPrefab", Treasure("Token", 0, true),
            "bushSmallPrefab", Low("BushSmall", FillItemTypes.SPECIFIC_BUSH_SMALL), "bushMediumPrefab", Tall("BushMedium", FillItemTypes.SPECIFIC_BUSH_MEDIUM),
            "flowers1Prefab", Low("Flowers1", FillItemTypes.SPECIFIC_FLOWERS1), "flowers2Prefab", Low("Flowers2", FillItemTypes.SPECIFIC_FLOWERS2),
            "treeLargePrefab", Tree("TreeLarge", FillItemTypes.SPECIFIC_TREE_LARGE, true), "treeNormalPrefab", Tree("TreeNormal", FillItemTypes.SPECIFIC_TREE_NORMAL, false),
            "boomGatePrefab", Bar("BoomGate", FillItemTypes.SPECIFIC_BOOM_GATE), "conePrefab", Low("Cone", FillItemTypes.SPECIFIC_CONES),
            "gratePrefab", Tall("Grate", FillItemTypes.SPECIFIC_GRATE), "spikesPrefab", Low("Spikes", FillItemTypes.SPECIFIC_SPIKES),
            "woodBarrierWithLightPrefab", Tall("WoodBarrier", FillItemTypes.SPECIFIC_BARRIER_WITH_LIGHT, go => Add<Rotate3DZ>(Go("WarningLight", go.transform, true, 0f, 1.5f))),
            "barrelsPrefab", Tall("Barrels", FillItemTypes.SPECIFIC_BARRELS),
            "policeBikePrefab", Obstacle("PoliceBike", FillItemTypes.SPECIFIC_VEHICLE_POLICE_BIKE, 0f, 0.8f, 2f, 2f, go => Add<VehicleController>(go)),
            "vehicleDeliveryVanPrefab", Vehicle("DeliveryVan", FillItemTypes.SPECIFIC_DELIVERY_VAN, go => Add<VehicleDeliveryVanController>(go,
                "doorRight", Go("DoorRight", go.transform, true, 1f, 1f, -2f).transform, "doorLeft", Go("DoorLeft", go.transform, true, -1f, 1f, -2f).transform)),
            "gotSomethingEffectPrefab", Prefab("PickupSparkle", go =>
            {
                Add<ParticleSystem>(go);
                Add<PauseResumeParticleSystem>(go);
                Add<DespawnToPoolAfterTime>(go, "timeToLive", 1f);
            }),
            "rudyPingPongPrefab", Obstacle("Rudy", FillItemTypes.SPECIFIC_RUDY_PING_PONG, 0f, 2f, 1f, 1f, go =>
            {
                Add<RudyMoveBackAndForthLocal>(go);
                Add<Animator>(go);
                Add<PauseResumeAnimator>(go);
            }),
            "shieldPowerupPickupPrefab", Pickup("ShieldPickup", PowerupTypes.SHIELD), "magnetPowerupPickupPrefab", Pickup("MagnetPickup", PowerupTypes.MAGNET),
            "multiplierPowerupPickupPrefab", Pickup("MultiplierPickup", PowerupTypes.MULTIPLIER), "speedUpPowerupPickupPrefab", Pickup("SpeedUpPickup", PowerupTypes.SPEEDUP),
            "slowDownPowerupPickupPrefab", Pickup("SlowDownPickup", PowerupTypes.SLOWDOWN),
            "mileMarkerPrefab", Prefab("MileMarker", go =>
            {
                Model(go);
                Add<MileMarkerController>(go, "markerText", Text(go.transform, "KilometreMarker"));
            }),
            "tutorialObjective", Prefab("TutorialObjective", go =>
            {
                Add<ParkwayItem>(go);
                Add<TutorialObjectiveTrigger>(go);
                Box(go, 2f, 12f, 4f, 1f);
            }),
            "ParkwayStartingTitleSidePrefab", Scenery("TitleSideBuilding"),
            "ParkwaySideResidentialPrefabs", Many(3, i => Scenery("ResidentialSide" + i)),
            "ParkwaySideIndustrialPrefabs", Many(2, i => Scenery("IndustrialSide" + i)),
            "ParkwaySideParkPrefabs", Many(2, i => Scenery("ParkSide" + i)),
        };
        foreach ((string field, FillItemTypes type) in new[]
        {
            ("policeCar", FillItemTypes.SPECIFIC_VEHICLE_POLICE_CAR), ("vehicleCarBlue", FillItemTypes.SPECIFIC_CAR_BLUE), ("vehicleCarRed", FillItemTypes.SPECIFIC_CAR_RED),
            ("vehicleCarWhite", FillItemTypes.SPECIFIC_CAR_WHITE), ("vehicleCarTeal", FillItemTypes.SPECIFIC_CAR_TEAL), ("vehicleCementTruck", FillItemTypes.SPECIFIC_CEMENT_TRUCK),
            ("vehicleLargeBoxTruck", FillItemTypes.SPECIFIC_VEHICLE_LARGE_BOX_TRUCK), ("vehicleSemiWithRoundTrailer", FillItemTypes.SPECIFIC_SEMI_WITH_ROUND_TRAILER),
            ("vehicleTaxi", FillItemTypes.SPECIFIC_TAXI), ("vehicleTaxiOlder", FillItemTypes.SPECIFIC_TAXI_OLDER), ("vehicleSlugBugBlue", FillItemTypes.SPECIFIC_SLUG_BUG_BLUE),
            ("vehicleSlugBugYellow", FillItemTypes.SPECIFIC_SLUG_BUG_YELLOW), ("vehicleFireTruck", FillItemTypes.SPECIFIC_FIRE_TRUCK), ("vehicleBus", FillItemTypes.SPECIFIC_BUS),
            ("vehicleStretchedLimo", FillItemTypes.SPECIFIC_STRETCHED_LIMO), ("vehiclePoliceWagon", FillItemTypes.SPECIFIC_POLICE_WAGON),
            ("vehicleGreenConvertable", FillItemTypes.SPECIFIC_GREEN_CONVERTABLE), ("vehicleYellowLambo", FillItemTypes.SPECIFIC_YELLOW_LAMBO),
            ("vehicleOpenBedTruck", FillItemTypes.SPECIFIC_OPEN_BED_TRUCK),
        })
        {
            // Replace drops the lowercase prefix: "vehicleCarBlue" becomes "CarBlue", while
            // "policeCar" has none and stays unchanged.
            string name = field.Replace("vehicle", "");
            f.Add(field + "Prefab");
            // The first letter is raised, giving prefab names such as "PoliceCar" and "CarBlue".
            // Their fields are "policeCarPrefab" and "vehicleCarBluePrefab".
            f.Add(Vehicle(char.ToUpperInvariant(name[0]) + name.Substring(1), type));
        }

        // Runs after the loop, so the vehicle pairs join the list before the fields are set.
        spawnManager.With(f.ToArray());
    }
    #endregion

    #region canvases
    static T Canvas<T>(Transform ui, string name, out Transform background) where T : CanvasController
    {
        // The holder stays active and carries the controller. The main object starts inactive, so
        // every panel is hidden until shown.
        GameObject holder = Go(name + "Canvas", ui);
        GameObject main = Go(name, holder.transform, false);
        background = Go(name + "Background", main.transform).transform;
        // Panels receives each main object, so Screen lists a canvas only while its main object is
        // active in the hierarchy.
        Panels.Add(main);
        // The CanvasGroup and CanvasScaler go on the main object, not the holder. Callers get the
        // background through the out parameter to put their content under it.
        return Add<T>(holder, "mainCanvasGo", main, "canvasGroup", Add<CanvasGroup>(main), "backgroundTransform", background, "canvasScaler", Add<CanvasScaler>(main));
    }

    static void Canvases(Transform ui)
    {
        // Reused for each canvas's background, in turn.
        Transform b;
        var green = new Color(0.3f, 0.8f, 0.3f, 1f);
        var grey = new Color(0.5f, 0.5f, 0.5f, 1f);
        var white = new Color(1f, 1f, 1f, 1f);

        var game = Canvas<CanvasControllerGame>(ui, "Game", out b);
        // The distance display starts inactive with "0m" in its text.
        GameObject distance = Go("DistanceDisplay", b, false);
        game.With("distanceDisplayGo", distance, "distanceDisplayText", Text(distance.transform, "Distance", "0m"), "countDownText", Text(b, "CountDown"));
        Canvas<CanvasControllerScore>(ui, "Score", out b).With("gameScoreText", Text(b, "Score", "Score: 0"));
        Canvas<CanvasControllerTokenDisplay>(ui, "TokenDisplay", out b).With("tokenAmountText", Text(b, "Tokens", "0"));

        var missionsList = Canvas<CanvasControllerMissionsList>(ui, "MissionsList", out b).With("missionNormalColor", white, "missionCompleteColor", green,
            "missionActionButtonText", Text(b, "ActionButton"), "missionsAllCompleteGo", Text(b, "AllMissionsComplete", "All missions complete! Restart them for 30 tokens", false).gameObject,
            "missionListBackgroundDimmerGo", Go("Dimmer", b, false));
        // Three rows with the same shape; for i = 2 the fields are named "mission2BackgroundGo",
        // "mission2Text" and so on.
        for (int i = 1; i <= 3; i++)
        {
            Image row = Img(b, "Mission" + i);
            missionsList.With("mission" + i + "BackgroundGo", row.gameObject, "mission" + i + "BackgroundImage", row,
                "mission" + i + "Text", Text(row.transform, "Mission" + i + "Name"), "mission" + i + "Progress", Text(row.transform, "Mission" + i + "Progress"),
                "mission" + i + "RewardAmountText", Text(row.transform, "Mission" + i + "Reward"),
                "mission" + i + "CompleteImageGo", Text(row.transform, "Mission" + i + "Complete", "Complete").gameObject,
                "mission" + i + "TokenImageGo", Go("Mission" + i + "TokenIcon", row.transform));
        }

        var mainMenu = Canvas<CanvasControllerMainMenu>(ui, "MainMenu", out b);
        // The menu is a single text listing the choices; its controller reaches UIManager at the
        // end of this method.
        Text(b, "Menu", "Start | Missions | Shop | Leaderboard | Settings | Info");

        var missionsGame = Canvas<CanvasControllerMissionsGame>(ui, "MissionsGame", out b);
        // The banner starts inactive. Its start marker is at (540, 2100) and its end marker at
        // (540, 1700), set as world positions.
        GameObject banner = Go("MissionCompletedBanner", b, false);
        missionsGame.With("missionCompletedGo", banner, "missionCompletedText", Text(banner.transform, "MissionCompleted"),
            "missionCompletedRectTransform", Add<RectTransform>(banner), "missionCompletedStartingPosition", Rect(b, "BannerStart", 540f, 2100f),
            "missionCompletedEndingPosition", Rect(b, "BannerEnd", 540f, 1700f), "missionGotItemGo", Text(b, "MissionProgress", "Mission progress!", false).gameObject);

        var powerups = Canvas<CanvasControllerPowerups>(ui, "Powerups", out b);
        string[] kinds = { "Shield", "Magnet", "Multiplier" };
        for (int i = 0; i < 3; i++)
        {
            string p = kinds[i];
            // The icons start inactive at y 1500, 1350 and 1200.
            GameObject icon = Go(p + "Icon", b, false, 100f, 1500f - 150f * i);
            // Each "Bar" image is listed in Screen even when full, because its name ends with Bar.
            // The magnet icon goes into the field "magentPowerupGo".
            powerups.With((p == "Magnet" ? "magent" : p.ToLowerInvariant()) + "PowerupGo", icon, p.ToLowerInvariant() + "ProgressImage", Img(icon.transform, p + "Bar"));
        }

        Canvas<CanvasControllerKeepGoing>(ui, "KeepGoing", out b).With("keepGoingTimerImage", Img(b, "KeepGoingTimerBar"), "tokenCostText", Text(b, "TokenCost", "1"),
            "videoButtonGo", Text(b, "WatchAdButton", "Watch a video").gameObject, "tokenButtonGo", Text(b, "TokenButton", "Use tokens").gameObject,
            "ScoreText", Text(b, "KeepGoingScore"));

        var gameOver = Canvas<CanvasControllerGameOver>(ui, "GameOver", out b).With("gameOverScoreText", Text(b, "FinalScore"), "gameOverTimeText", Text(b, "RunTime"),
            "gameOverDistanceText", Text(b, "FinalDistance"), "newHighScoreGo", Text(b, "NewHighScore", "New high score!", false).gameObject,
            "newMaxDistanceGo", Text(b, "NewMaxDistance", "New max distance!", false).gameObject,
            "leaderboardPreviewBackgroundNormalColor", white, "leaderboardPreviewBackgroundHighlightedColor", green);
        Transform over = b;
        // Three preview rows, each with a place, a name field, a frame image, an inactive
        // placeholder and a score, all built as children of the row.
        Image[] rows = Many(3, i => Img(over, "PreviewRow" + i));
        gameOver.With("leaderboardPreviewBackgrounds", rows,
            "leaderboardPreviewTextPlaces", Many(3, i => Text(rows[i].transform, "PreviewPlace" + i)),
            "leaderboardPreviewInputFieldNames", Many(3, i => Field(rows[i].transform, "PreviewName" + i)),
            "leaderboardPreviewInputFieldClickableImages", Many(3, i => Img(rows[i].transform, "PreviewNameFrame" + i)),
            "leaderboardPreviewInputFieldPlaceholders", Many(3, i => Text(rows[i].transform, "PreviewNameHint" + i, "Enter your name", false).gameObject),
            "leaderboardPreviewTextScores", Many(3, i => Text(rows[i].transform, "PreviewScore" + i)));

        Canvas<CanvasControllerPause>(ui, "Pause", out b);
        Text(b, "Paused", "Paused");

        // Screen lists both sliders by value while the Settings panel is active.
        Canvas<CanvasControllerSettings>(ui, "Settings", out b).With("soundsFxVolumeSlider", Add<Slider>(Go("EffectsVolume", b)),
            "musicVolumeSlider", Add<Slider>(Go("MusicVolume", b)), "socialLogoutGo", Text(b, "SignOutButton", "Sign out").gameObject);

        Canvas<CanvasControllerInfo>(ui, "Info", out b).With("versionText", Text(b, "Version"));

        var leaderboard = Canvas<CanvasControllerLeaderboard>(ui, "Leaderboard", out b).With("socialNetworkAndroidGo", Text(b, "PlayGamesButton", "Online leaderboard").gameObject,
            "socialNetworkAllElseGo", Text(b, "GameCenterButton", "Game Center").gameObject);
        Transform list = b;
        // Ten places, each with number, name field and score children, passed as three arrays of
        // ten.
        Transform[] places = Many(10, i => Go("Place" + i, list).transform);
        leaderboard.With("textPlaces", Many(10, i => Text(places[i], "Place" + i + "Number")), "textNames", Many(10, i => Field(places[i], "Place" + i + "Name")),
            "textScores", Many(10, i => Text(places[i], "Place" + i + "Score")));
        GameObject scrollbar = Go("LeaderboardScrollbar", b);
        Add<Scrollbar>(scrollbar);
        Add<ResetScrollbar>(scrollbar);

        var shop = Canvas<CanvasControllerShop>(ui, "Shop", out b).With("normalTopButtonColorTint", white, "activeTopButtonColorTint", green,
            "UpgradeAvailableColor", green, "UpgradeNotAvailableColor", grey, "LevelOnSprite", new Sprite { name = "LevelOn" }, "LevelOffSprite", new Sprite { name = "LevelOff" });
        Transform s = b;
        // All three shop areas start inactive.
        GameObject upgrades = Go("UpgradesArea", s, false), characters = Go("CharactersArea", s, false), tokenPacks = Go("TokensArea", s, false);
        shop.With("areaUpgrades", upgrades, "areaCharacters", characters, "areaTokens", tokenPacks,
            "imageAreaUpgrades", Img(s, "UpgradesTab"), "imageAreaCharaceters", Img(s, "CharactersTab"), "imageAreaTokens", Img(s, "TokensTab"));
        foreach (string p in new[] { "magnet", "shield", "multiplier" })
        {
            // For example, p = "shield" gives P = "Shield", the button "ShieldUpgradeButton" and
            // the images "ShieldLevel1" to "ShieldLevel5".
            string P = char.ToUpperInvariant(p[0]) + p.Substring(1);
            GameObject button = Img(upgrades.transform, P + "UpgradeButton").gameObject;
            // The cost text is a child of the button. For magnet, its field is named
            // "magentUpgradeAmountText".
            shop.With(p + "LevelImages", Many(5, i => Img(upgrades.transform, P + "Level" + (i + 1))), p + "ButtonBackgroundImage", button.GetComponent<Image>(),
                (p == "magnet" ? "magent" : p) + "UpgradeAmountText", Text(button.transform, P + "UpgradeCost"), p + "PurchaseButton", button);
        }

        GameObject buy = Img(characters.transform, "UnlockCharacterButton").gameObject;
        shop.With("characterSelectedGo", Text(characters.transform, "CharacterSelected", "Selected").gameObject, "characterPurchaseButton", buy,
            "characterPurchaseButtonBackgroundImage", buy.GetComponent<Image>(), "characterPurchaseUnlockPriceText", Text(buy.transform, "UnlockPrice"));
        GameObject packs = Go("TokenPacks", tokenPacks.transform);
        Text(packs.transform, "TokenPackOffers", "Pile | Mound | Heap");
        // TokenPacks is active itself but sits under the inactive tokens area. EnableGOAfterFrames
        // is given it with framesToWait 2.
        Add<EnableGOAfterFrames>(tokenPacks, "objectToEnable", packs, "framesToWait", 2);
        // The token icon is built as an asset here, in the middle of the canvases. Its parts
        // therefore stay out of Roots and live, and the spawner receives it by field.
        Add<StoreIconSpawner>(tokenPacks, "numToSpawn", 5, "tokenGo", Prefab("ShopTokenIcon", go => { Model(go); Add<Rotate3DY>(go); }),
            "spawnLocation", Go("TokenIconSpawnPoint", tokenPacks.transform).transform, "spawnLocationVarianceMin", new Vector3(-1f, 0f, 0f),
            "spawnLocationVarianceMax", new Vector3(1f, 1f, 0f), "spawnRotationVarianceMax", new Vector3(0f, 360f, 0f));

        Canvas<CanvasControllerExitApplication>(ui, "ExitPrompt", out b);
        Text(b, "ExitQuestion", "Leave the game?");
        Canvas<CanvasControllerPrefsError>(ui, "PrefsError", out b);
        Text(b, "PrefsErrorMessage", "Saved data was changed outside the game. Reset it and quit.");
        Canvas<CanvasControllerUserMessage>(ui, "UserMessage", out b).With("titleText", Text(b, "MessageTitle"), "messageText", Text(b, "Message"));
        Canvas<CanvasControllerCheats>(ui, "Cheats", out b);
        Text(b, "CheatsMenu", "Complete mission | Delete saved data");

        var tutorial = Canvas<CanvasControllerTutorial>(ui, "Tutorial", out b);
        GameObject instruction = Go("InstructionBanner", b, false);
        GameObject finger = Text(b, "Finger", "(finger swiping)", false).gameObject;
        tutorial.With("instructionGo", instruction, "instructionText", Text(instruction.transform, "Instruction"), "instructionRectTransform", Add<RectTransform>(instruction),
            "instructionStartingPosition", Rect(b, "InstructionStart", 1600f, 1500f), "instructionEndingPosition", Rect(b, "InstructionEnd", 540f, 1500f),
            "fingerGo", finger, "fingerRectTransform", Add<RectTransform>(finger), "fingerRightPosition", Rect(b, "FingerRight", 800f, 600f),
            "fingerLeftPosition", Rect(b, "FingerLeft", 280f, 600f), "fingerUpPosition", Rect(b, "FingerUp", 540f, 860f), "fingerDownPosition", Rect(b, "FingerDown", 540f, 340f),
            "propsText", Text(b, "Props"));
        // The skip button is a plain text on the tutorial background, with no controller field.
        Text(b, "SkipTutorialButton", "Skip tutorial");

        // Single needs exactly one UIManager in live; BuildLevel adds it among the managers before
        // Canvases runs.
        live.OfType<UIManager>().Single().With("mainMenuCanvas", mainMenu);
    }

    #endregion
}
