// The editor's part: the assets and the three scenes of the build list (0 menu, 1 level, 2 HUD), made with the game's
// own classes, their serialized values set through one small reflection helper.
using System.Linq;
using System.Reflection;
using Cinemachine;
using EVBERO.Runtime;
using EVBERO.Runtime.AI;
using EVBERO.Runtime.Entities.DamageTrigger;
using EVBERO.Runtime.Inputs;
using EVBERO.Runtime.Items;
using EVBERO.Runtime.Items.Active;
using EVBERO.Runtime.Items.Active.Shotgun;
using EVBERO.Runtime.Items.Active.Sword;
using EVBERO.Runtime.Pickups;
using EVBERO.Runtime.Player;
using EVBERO.Runtime.Player.Clothes;
using EVBERO.Runtime.Player.Movement;
using EVBERO.Runtime.Player.Upgradings;
using EVBERO.Runtime.Stats;
using EVBERO.Runtime.UI;
using EVBERO.Runtime.UI.Main_Menu;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// Builds the game's assets and registers the three scene builders in the engine host's build list:
/// index 0 the menu, 1 the level, 2 the HUD. Build makes the orbit and input-icon configs and the
/// sword and shotgun objects with their item configs once, and the level and HUD builders capture
/// them, so every later load of those scenes reuses the same asset objects. Each component or asset
/// gets its serialized values through Set, which matches the given names to fields by reflection,
/// so a name must equal the field's name exactly, including spellings such as _swordLenght. Build
/// has to run before any scene loads, because the build list is only filled there.
/// </summary>
public static class Scenes
{
    public const string SiteUrl = "https://example.org/game";
    public const int WallLayer = 8, EnemyLayer = 9;

    /// <summary>Sets serialized members by name (fields or auto-property backing fields), as the editor does.</summary>
    public static T Set<T>(this T target, params object[] namesAndValues)
    {
        // Instance fields of any visibility, so private serialized fields can be set the same way
        // as public ones.
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        // The arguments come in pairs, a name followed by its value; an odd count leaves the last
        // name without a value and fails on the index i + 1.
        for (int i = 0; i < namesAndValues.Length; i += 2)
        {
            // The cast fails if a value has been put in a name's position, so the pairs must stay
            // in order.
            var name = (string)namesAndValues[i];
            FieldInfo field = null;
            // Looks up the name on the runtime type first and then on each base type, because
            // GetField with DeclaredOnly left out still hides private fields declared in base
            // classes. A name that no type in the chain declares keeps the loop going past object
            // to a null type, which then throws.
            for (var type = target.GetType(); field == null; type = type.BaseType)
                field = type.GetField(name, flags) ?? type.GetField($"<{name}>k__BackingField", flags);
            field.SetValue(target, namesAndValues[i + 1]);
        }
        // Returning the same object lets Add and Asset build and fill an object in one expression,
        // and lets plain objects such as FlyingState be set inline.
        return target;
    }

    /// <summary>
    /// Returns the new component, so its reference can go into other components' fields. For
    /// example, swordMovement is passed on to the Sword.
    /// </summary>
    private static T Add<T>(this GameObject gameObject, params object[] namesAndValues) where T : Component =>
        gameObject.AddComponent<T>().Set(namesAndValues);

    /// <summary>
    /// The position is local to the parent. SetParent with false keeps the local values, and a null
    /// parent leaves the object at the root.
    /// </summary>
    private static GameObject Make(string name, Vector3 position = default, GameObject parent = null, int layer = 0)
    {
        var gameObject = new GameObject(name) { layer = layer };
        gameObject.transform.SetParent(parent?.transform, false);
        gameObject.transform.localPosition = position;
        return gameObject;
    }

    private static Vector3 At(float x, float y, float z) => new(x, y, z);

    private static T Asset<T>(params object[] namesAndValues) where T : ScriptableObject =>
        ScriptableObject.CreateInstance<T>().Set(namesAndValues);

    /// <summary>
    /// Makes a child or root object that carries only a sphere collider marked as a trigger with
    /// the given radius; pickups, hurt zones and attack areas are all built from it.
    /// </summary>
    private static GameObject Trigger(string name, Vector3 position, float radius, GameObject parent = null, int layer = 0)
    {
        GameObject gameObject = Make(name, position, parent, layer);
        gameObject.Add<SphereCollider>("isTrigger", true, "radius", radius);
        return gameObject;
    }

    /// <summary>
    /// Pairs a new HurtCollider on the zone object with its damage multiplier; the enemy's head
    /// zone uses 2 and its body 1.
    /// </summary>
    private static Damageable.HurtCollidersSettings Zone(GameObject zone, float multiply) => new()
    {
        Collider = zone.AddComponent<HurtCollider>(),
        Settings = new Damageable.IncomingDamageSettings { HurtMultiply = multiply }
    };

    /// <summary>
    /// The distance curve runs from a value of 1 at time 0 to 2 at time 1, and the angle is in
    /// degrees as given.
    /// </summary>
    private static ItemMovementOffset Offset(float angle) => new()
    {
        Angle = angle,
        TargetDistanceFromPlayer = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 2))
    };

    /// <summary>
    /// One offset per angle, so OffsetSet(-45, 45) yields two offsets and OffsetSet(0) yields one.
    /// </summary>
    private static MultiplyItemsOffsetSettings OffsetSet(params float[] angles) => new() { Offsets = angles.Select(Offset).ToArray() };

    /// <summary>
    /// Needs at least four icon names, taken in the order Attack1 to Attack4; each one becomes a
    /// named sprite.
    /// </summary>
    private static InputIconsConfig.Scheme Icons(string scheme, params string[] icons) => new InputIconsConfig.Scheme().Set(
        "AttachedSchemeName", scheme, "Attack1Icon", new Sprite(icons[0]), "Attack2Icon", new Sprite(icons[1]),
        "Attack3Icon", new Sprite(icons[2]), "Attack4Icon", new Sprite(icons[3]));

    /// <summary>
    /// The two events of one attack clip, each fired by name once its time since the clip started
    /// has passed.
    /// </summary>
    private static AnimationEvent[] Clip(float start, string startFunction, float end, string endFunction) => new[]
    {
        new AnimationEvent { time = start, functionName = startFunction },
        new AnimationEvent { time = end, functionName = endFunction }
    };

    /// <summary>Makes the assets, then fills the build list with the three scenes.</summary>
    public static void Build()
    {
        // The orbit config lists one set with a single offset at 0 and one with two offsets at -45
        // and 45, with 180 as the default offset; both items share it.
        var orbit = Asset<ActiveItemOrbitConfig>("_offsetSettings", new[] { OffsetSet(0), OffsetSet(-45, 45) },
            "DefaultItemMovementOffset", Offset(180));
        var icons = Asset<InputIconsConfig>("Schemes", new[]
        {
            Icons("PC", "PC_Shot1", "PC_Shot2", "PC_Shot3", "PC_Shot4"),
            Icons("Console", "Pad_RT", "Pad_LT", "Pad_RB", "Pad_LB")
        });

        GameObject sword = Make("Sword");
        var swordMovement = sword.Add<ItemsMovement>("_hasMinimumDistance", true, "_minimumDistanceToOwner", 0.8f,
            "_smoothTime", 0.1f, "_maxSpeed", 20f, "_swordLenght", 0.5f, "_lookingAtMode", ItemsMovement.LookingAtMode.LookAtOwner);
        GameObject model = Make("Model", default, sword);
        var animator = model.AddComponent<Animator>();
        // The clip keys are what the animator looks up when that state is played or that trigger
        // is set. At 0.02 s a frame, A_StartAttack1 fires 5 frames after the clip starts (0.1 /
        // 0.02) and A_EndAttack1 fires after 20 frames. They go to every component on Model, where
        // SwordAnimator sits.
        animator.clips["Attack1/Play"] = Clip(0.1f, "A_StartAttack1", 0.4f, "A_EndAttack1");
        animator.clips["Attack2/Play"] = Clip(0.1f, "A_StartAttack2", 0.5f, "A_EndAttack2");
        var swordAnimator = model.Add<SwordAnimator>("Attack1Duration", 0.5f, "Attack2Duration", 0.6f,
            "_percitionForChangeAngle", 10f, "_attack1PrepareDuration", 0.1f);
        sword.Add<HoldingItemMagicEffect>("_tweenedTarget", model.transform, "_speed", 2f, "_rotationSpeed", 0.5f,
            "_yPower", 0.1f, "_rotationPower", 10f);
        // The full type name is needed because the local Trigger helper has the same name. Both
        // attack areas are children of Model, with radii 1 and 1.2.
        var attack1 = Trigger("Attack1Trigger", default, 1f, model).AddComponent<EVBERO.Runtime.Stats.Trigger>();
        var attack2 = Trigger("Attack2Trigger", default, 1.2f, model).AddComponent<EVBERO.Runtime.Stats.Trigger>();
        var attackController = sword.Add<SwordAttackController>("Attack1Trigger", attack1, "Attack2Trigger", attack2,
            "_attack1BaseDamage", 10f, "_attack2BaseDamage", 5f, "swordAnimator", swordAnimator,
            "_effect", Make("Trail", default, model).AddComponent<TrailRenderer>());
        // This Sword component, not the GameObject, is what the item config holds as its prefab.
        var swordItem = sword.Add<Sword>("Movement", swordMovement, "AttackController", attackController, "Animator", swordAnimator);
        var swordConfig = Asset<ItemConfig>("NameKey", "Sword", "InventoryIcon", new Sprite("SwordIcon"),
            "ItemPrefab", swordItem, "Orbit", orbit, "ActiveSlotsCount", 2);

        GameObject shotgun = Make("Shotgun");
        var shotgunMovement = shotgun.Add<ItemsMovement>("_smoothTime", 0.1f, "_maxSpeed", 20f,
            "_lookingAtMode", ItemsMovement.LookingAtMode.LookAtActualCursor);
        // Counts such as AmmoInClip and Damage are given as ints, and times as floats, to match
        // the field types Set assigns to.
        var gunConfig = Asset<GunConfig>("AmmoInClip", 2, "BulletPerShot", 5, "DelayBetweenShots", 0.3f, "ReloadDuration", 1f, "Damage", 4);
        // The mask 1 << 9 = 512 covers only the enemy layer, where the enemy's Body and Head zones
        // sit.
        var shotgunItem = shotgun.Add<Shotgun>("Movement", shotgunMovement, "WeaponConfig", gunConfig,
            "_animator", shotgun.Add<ShotgunAnimator>("_animator", shotgun.AddComponent<Animator>()),
            "_spreadAngle", 10f, "_distance", 12f, "_renderer", shotgun.AddComponent<LineRenderer>(), "_mask", (LayerMask)(1 << EnemyLayer));
        var shotgunConfig = Asset<ItemConfig>("NameKey", "Shotgun", "InventoryIcon", new Sprite("ShotgunIcon"),
            "ItemPrefab", shotgunItem, "Orbit", orbit);

        // Clearing first keeps a second Build, for example after the engine restarts, from
        // appending a second set of scenes. The order of the three Add calls fixes the indices 0,
        // 1 and 2.
        EngineHost.BuildList.Clear();
        EngineHost.BuildList.Add(Menu);
        EngineHost.BuildList.Add(() => Level(swordConfig, shotgunConfig));
        EngineHost.BuildList.Add(() => Hud(icons));
    }

    private static void Menu()
    {
        GameObject menu = Make("Menu");
        var start = menu.AddComponent<StartGameButton>();
        var site = menu.Add<OpenURL>("URL", SiteUrl);
        // The button objects are named Start and Site, so a typed "click Start" finds them by name
        // and runs the listener.
        Make("Start", default, menu).AddComponent<Button>().onClick.AddListener(start.StartGame);
        Make("Site", default, menu).AddComponent<Button>().onClick.AddListener(site.Open);
    }

    /// <summary>
    /// Every pickup is a root trigger of radius 0.6 whose Data is either an item config or upgrade
    /// data.
    /// </summary>
    private static void Pickup(string name, Vector3 position, IPickupData data) =>
        Trigger(name, position, 0.6f).Add<Pickup>("Data", data);

    private static void Level(ItemConfig swordConfig, ItemConfig shotgunConfig)
    {
        // The entry point is made first, so when the scene's Awake calls go out in component order
        // it comes ahead of the objects made after it.
        Make("GameEntryPoint").AddComponent<GameEntryPoint>();
        GameObject mainCamera = Make("MainCamera", At(0, 10, -10));
        // The tag is what Camera.main looks for, together with the camera being enabled.
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<CinemachineBrain>();

        GameObject player = Make("Player", At(0, 1, 0));
        var characterController = player.AddComponent<CharacterController>();
        // The player has a single hurt zone of radius 0.5, on the default layer, with multiplier
        // 1.
        var damageable = player.Add<Damageable>("BaseHP", 100f, "Colliders", new[] { Zone(Trigger("HurtZone", default, 0.5f, player), 1f) });
        // The rays use mask 1 << 8 = 256, so only objects on the wall layer stop them, such as the
        // Wall at x = -6.
        var border = player.Add<FloatingItemsBorder>("_ownerCenterTransform", player.transform, "_raysCastLenght", 5f,
            "_rayLayerMask", (LayerMask)(1 << WallLayer));
        var holder = player.Add<ItemsHolder>("FloatingItemsBorder", border);
        var movement = player.Add<PlayerMovement>("Flying", new FlyingState().Set("speed", 6f), "movementSpeed", 5f,
            "dashDelay", 1f, "dashSpeed", 15f, "dashDuration", 0.2f, "jumpHeight", 2f, "maxJumpsCount", 2,
            "_characterController", characterController);
        var ponyAnimator = player.Add<PonyAnimator>("animator", player.AddComponent<Animator>());
        var clothes = player.Add<ClothesController>("WingsObjects", new[] { Make("WingLeft", At(-0.5f, 0.5f, 0), player), Make("WingRight", At(0.5f, 0.5f, 0), player) });
        var playerInput = player.AddComponent<PlayerInput>();
        // The player input takes the generated asset, which holds the PC and Console schemes.
        playerInput.actions = new GameInputs().asset;
        // The virtual camera is a child of the player, so its offset (0, 9, -10) follows the
        // player.
        GameObject virtualCamera = Make("PlayerCamera", At(0, 9, -10), player);
        virtualCamera.AddComponent<CinemachineVirtualCamera>();
        player.Add<PlayerController>("IsLocalPlayer", true, "CameraControllerController", virtualCamera.AddComponent<PlayerCameraController>(),
            "Keymap", playerInput, "ItemsInventory", holder, "Movement", movement, "BodyRootTransform", player.transform,
            "Animator", ponyAnimator, "Damageable", damageable, "ClothesController", clothes);

        // Places five sword pickups in a row along z, at 3, 5, 7, 9 and 11.
        for (int i = 0; i < 5; i++)
            Pickup($"SwordPickup{i}", At(0, 1, 3 + 2 * i), swordConfig);
        Pickup("ShotgunPickup", At(-3, 1, 0), shotgunConfig);
        Pickup("WingsPickup", At(0, 1, -3), new UpgradePickupData());
        Pickup("WingsPickup2", At(0, 1, -5), new UpgradePickupData());

        GameObject enemy = Make("Enemy", At(15, 1, 15));
        // The head sits 1 unit above the body and doubles incoming damage. Both zones are on the
        // enemy layer, so the shotgun's mask hits them.
        var enemyDamageable = enemy.Add<Damageable>("BaseHP", 60f, "Colliders", new[]
        {
            Zone(Trigger("Body", default, 0.5f, enemy, EnemyLayer), 1f),
            Zone(Trigger("Head", At(0, 1, 0), 0.3f, enemy, EnemyLayer), 2f)
        });
        enemy.Add<EnemyPonyAI>("agent", enemy.AddComponent<NavMeshAgent>(), "Damageable", enemyDamageable, "Damage", 10,
            "Speed", 2f, "DashChance", 0.01f, "HasDashes", true, "DashSpeed", 5f, "DurationBetweenDashes", 2f, "DashDuration", 0.3f);
        enemy.Add<DamageReceivedIndicator>("_damageable", enemyDamageable, "_text", Make("DamageText", At(0, 2, 0), enemy).AddComponent<TMP_Text>(),
            "_recrentDamageFieldDuration", 1f);

        // The spikes and the upgrade building are box triggers; the wall below has a solid
        // collider on the wall layer.
        GameObject spikes = Make("Spikes", At(6, 0.5f, 0));
        spikes.Add<BoxCollider>("isTrigger", true, "size", At(2, 1, 2));
        spikes.Add<DealDamageTrigger>("DamagePerEnter", 10);
        GameObject building = Make("UpgradeBuilding", At(12, 1, 0));
        building.Add<BoxCollider>("isTrigger", true, "size", At(2, 2, 2));
        building.AddComponent<UpgradeBuilding>();
        Make("Wall", At(-6, 1.5f, 0), null, WallLayer).Add<BoxCollider>("size", At(1, 3, 8));
    }

    private static ActiveItemSlotUI Slot(int index, GameObject hud)
    {
        // Slots are spaced 100 apart along x, so Slot3 sits at x = 300 under the HUD.
        GameObject slot = Make($"Slot{index}", At(100 * index, 0, 0), hud);
        return slot.Add<ActiveItemSlotUI>("iconImage", slot.AddComponent<Image>(),
            "InputButtonIcon", Make("InputIcon", default, slot).AddComponent<Image>(),
            "durationFillable", Make("Cooldown", default, slot).AddComponent<Image>(),
            "_usagesCountText", Make("Usages", default, slot).AddComponent<TMP_Text>(),
            "NormalColor", Color.white, "TintedByOwnerColor", new Color(0.5f, 0.5f, 1f));
    }

    private static void Hud(InputIconsConfig icons)
    {
        GameObject hud = Make("HUD");
        hud.Add<HealsBarUI>("hpText", Make("HPText", default, hud).AddComponent<TMP_Text>(),
            "fillImage", Make("HPFill", default, hud).AddComponent<Image>());
        // Range(0, 9) makes nine slots, with indices 0 to 8.
        var feed = hud.Add<ActiveItemsFeedUI>("slots", Enumerable.Range(0, 9).Select(i => Slot(i, hud)).ToArray());
        hud.Add<ItemGroupView>("feed", feed, "iconsConfig", icons);
        GameObject popup = Make("UpgradePopup", default, hud);
        GameObject screen = Make("Screen", default, popup);
        // The popup's screen starts hidden, while the popup object itself stays active.
        screen.SetActive(false);
        var popupView = popup.Add<UpgradePlayerPopup>("screenParent", screen, "BuyWingButton", Make("BuyWing", default, screen).AddComponent<Button>());
        Make("Close", default, screen).AddComponent<Button>().onClick.AddListener(popupView.CloseScreen);
    }
}
