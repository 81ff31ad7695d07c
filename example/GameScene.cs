// Stand-in of the game's Unity scene: built in code, it holds every object that the scripts look up
// or are handed, with the values the inspector would give them. Art is blank; sound clips are named
// placeholders.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public sealed class GameScene
{
    private const int PlayerLayer = 6;
    private static readonly Vector2[] ZoneCentres = { new(100, 0), new(-100, 0), new(0, 100) };
    private static readonly Vector2[] PortalPositions = { new(10, 0), new(-10, 0), new(0, 12) };

    public readonly Dictionary<string, Button> Buttons = new();
    public readonly Dictionary<string, TMP_Dropdown> Dropdowns = new();
    public readonly GameObject[] Guns = new GameObject[3];
    public readonly WaveSpawner[] Spawners = new WaveSpawner[3];
    public Player Player;
    public Transform Canvas;
    public Slider HealthBar;
    public Slider DashBar;
    public TextMeshProUGUI CoinText;
    public SpriteRenderer Branch;
    public SpriteRenderer Tree;
    public GameObject BatBullet;

    private ScreenFader _fader;
    private Transform _camera;
    private GameObject _hitEffect;
    private GameObject _spawnEffect;
    private TextMeshProUGUI _waveText;
    private TextMeshProUGUI _enemyCounterText;
    private SpawnNextWaveButton _callWave;
    private TextMeshProUGUI _clearText;
    private AudioClip _teleportSound;

    /// <summary>
    /// A fresh scene, started: every active object's scripts are awake.
    /// </summary>
    public static GameScene Build()
    {
        Engine.NewScene();
        Player.Instance = null;
        Player.IsDead = false;
        Player.InputBlock = false;
        var scene = new GameScene();
        scene.Create();
        Engine.Load();
        return scene;
    }

    private void Create()
    {
        Canvas = new GameObject("Canvas").transform;
        new GameObject("SoundManager").AddComponent<AudioSource>().gameObject.AddComponent<SoundManager>();
        new GameObject("EnemyOrderInLayerManager").AddComponent<EnemyOrderInLayerManager>();
        _fader = new GameObject("ScreenFader").AddComponent<ScreenFader>();
        _fader.fadeImage = Ui("Fade").AddComponent<Image>();
        _fader.fadeImage.color = new Color(0, 0, 0, 0);
        _teleportSound = Clip("teleport");
        _hitEffect = Prefab(new GameObject("HitEffect"));
        _spawnEffect = Prefab(new GameObject("SpawnEffect"));

        HealthBar = Ui("HealthBar").AddComponent<Slider>();
        DashBar = Ui("DashBar").AddComponent<Slider>();
        CoinText = Text("Coins", "0");
        var playTime = Text("PlayTime", "0");
        var deathPanel = Text("DeathPanel", "Вы погибли").gameObject;
        deathPanel.SetActive(false);
        _waveText = Hidden(Text("WaveText", ""));
        _enemyCounterText = Hidden(Text("EnemyCounter", ""));
        _callWave = Hidden(Button("CallWave", "Call wave 1", Canvas)).gameObject.AddComponent<SpawnNextWaveButton>();
        _callWave.Set("buttonText", _callWave.GetComponentInChildren<TextMeshProUGUI>());
        Buttons["CallWave"].onClick.AddListener(_callWave.OnNextWaveButtonPressed);
        _clearText = Hidden(Text("ClearText", "Зона очищена!"));

        var playerObject = new GameObject("Player") { tag = "Player", layer = PlayerLayer };
        playerObject.AddComponent<Rigidbody2D>().linearDamping = 5;
        playerObject.AddComponent<BoxCollider2D>();
        playerObject.AddComponent<Animator>();
        playerObject.AddComponent<SpriteRenderer>();
        playerObject.AddComponent<AudioSource>();
        Player = playerObject.AddComponent<Player>();
        var playerBullet = BulletPrefab("PlayerBullet", Bullet.Type.Player, 20, 1, false);
        Guns[0] = Gun("Gun1", playerBullet, 0.15f, 1);
        Guns[0].AddComponent<Gun>().Set("rotationSpeed", 30f);
        Guns[1] = Gun("Gun2", playerBullet, 0.3f, 1);
        Guns[1].AddComponent<WeaponPhysics>().Set("rotationSpeed", 30f);
        Guns[2] = Gun("Gun3", playerBullet, 0.6f, 5);
        Guns[2].AddComponent<Gun>().Set("rotationSpeed", 30f);
        Guns[2].transform.Find("weaponSprite").gameObject.AddComponent<weapon_script>();
        Player.poisonDamage = 1;
        Player.poisonEffect = Prefab(new GameObject("PoisonEffect"));
        Player.shootClip = Clip("shoot");
        Player.hitClip = Clip("player_hit");
        Player.deathClip = Clip("player_death");
        Player.dashClip = Clip("dash");
        Player.Set("speed", 5f).Set("health", 5).Set("Gun1", Guns[0]).Set("Gun2", Guns[1]).Set("Gun3", Guns[2])
            .Set("PlayTimeText", playTime).Set("hitEffect", _hitEffect).Set("dashForce", 3f).Set("timeBetweenDashes", 2f)
            .Set("dashTime", 0.25f).Set("footStepClips", new[] { Clip("step1", 0.4f), Clip("step2", 0.4f) })
            .Set("healthSlider", HealthBar).Set("dashSlider", DashBar).Set("coinText", CoinText).Set("screenFader", _fader);

        var cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
        cameraObject.transform.position = new Vector3(0, 0, -10);
        cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<CameraFollow>().Set("minX", -100f).Set("maxX", 100f).Set("minY", -20f).Set("maxY", 100f)
            .Set("target", Player.transform).Set("followSpeed", 5f);
        _camera = cameraObject.transform;

        CreateHub();
        CreateZones();

        var respawnPoint = Obj("RespawnPoint", 0, 0);
        var menu = new GameObject("DeathMenuController").AddComponent<DeathMenuController>();
        menu.respawnPoint = respawnPoint.transform;
        menu.Set("deathPanel", deathPanel).Set("spawners", Spawners)
            .Set("uiInterface", new[] { _waveText.gameObject, _enemyCounterText.gameObject, _callWave.gameObject, _clearText.gameObject });
        Player.Set("menuController", menu);

        var sample = Ui("DropdownSample").AddComponent<DropdownSample>();
        Dropdowns["DropdownA"] = Ui("DropdownA").AddComponent<TMP_Dropdown>();
        Dropdowns["DropdownB"] = Ui("DropdownB").AddComponent<TMP_Dropdown>();
        Dropdowns["DropdownB"].value = -1;
        sample.Set("text", Text("DropdownText", "")).Set("dropdownWithoutPlaceholder", Dropdowns["DropdownA"])
            .Set("dropdownWithPlaceholder", Dropdowns["DropdownB"]);
        Button("DropdownButton", "OK", Canvas).onClick.AddListener(sample.OnButtonClick);
    }

    private void CreateHub()
    {
        var npc = Obj("NPC", 0, 4).AddComponent<NPCDialogue>();
        npc.player = Player.transform;
        npc.dialogueUI = Ui("DialoguePanel");
        npc.dialogueText = Text("DialogueText", "", npc.dialogueUI.transform);

        var shopObject = Obj("Shop", 0, -6);
        var shop = shopObject.AddComponent<Shop>();
        shop.shopUI = Ui("ShopPanel");
        string[] items = { "Дробовик", "Винтовка", "Рывок", "Рывок с неуязвимостью", "Лечение" };
        shop.buyButtons = new Button[items.Length];
        shop.priceTexts = new GameObject[items.Length];
        for (int i = 0; i < items.Length; i++)
        {
            int index = i;
            shop.buyButtons[i] = Button("Buy" + i, "Купить", shop.shopUI.transform);
            shop.buyButtons[i].onClick.AddListener(() => shop.TryBuy(index));
            shop.priceTexts[i] = Text("Price" + i, $"{items[i]}: {shop.itemPrices[i]}", shop.shopUI.transform).gameObject;
        }
        shop.Set("popSound", Clip("pop")).Set("successSound", Clip("success"));
        var shopHint = shopObject.AddComponent<HintTrigger>();
        shopHint.player = Player.transform;
        shopHint.hintUI = Hidden(Text("ShopHint", "E — магазин")).gameObject;
        shopHint.showDistance = 4;

        Branch = Obj("Branch", 3, 2).AddComponent<SpriteRenderer>();
        Branch.gameObject.AddComponent<Branch>().player = Player.transform;
        Tree = Obj("Tree", -3, 2).AddComponent<SpriteRenderer>();
        Tree.gameObject.AddComponent<SortingOnLayer>().player = Player.transform;
    }

    private void CreateZones()
    {
        var enemyBullet = BulletPrefab("EnemyBullet", Bullet.Type.Enemy, 6, 1, false);
        BatBullet = BulletPrefab("BatBullet", Bullet.Type.Enemy, 6, 0, true);
        var boomEffect = Prefab(new GameObject("BoomEffect"));
        var melee = EnemyPrefab<MeleeEnemy>("MeleeEnemy", 1.2f, 0.4f, 1.5f, 2, 30);
        melee.Set("timeBetweenAttacks", 2f).Set("attackSpeed", 2f).Set("damage", 1);
        var ranged = Shooter<RangedEnemy>("RangedEnemy", 2f, 2, enemyBullet);
        var bat = Shooter<BatEnemy>("BatEnemy", 2.5f, 2, BatBullet);
        var boom = EnemyPrefab<BoomEnemy>("BoomEnemy", 1f, 0.3f, 2.5f, 1, 20);
        boom.Set("attackRadius", 1.5f).Set("whatIsPlayer", (LayerMask)(1 << PlayerLayer)).Set("damage", 1).Set("boomPrefab", boomEffect);
        Enemy[] enemies = { melee, ranged, bat, boom };
        foreach (var enemy in enemies) Prefab(enemy.gameObject);

        // Caves: melee demons.
        Zone(0, enemies, Wave(2, 0, 0, 0), Wave(3, 0, 0, 0));
        // Flooded plains: shooters and bats, and water that drowns.
        var water = Zone(1, enemies, Wave(0, 1, 1, 0), Wave(0, 2, 1, 0));
        var waterBox = Obj("Water", water.x, water.y + 8).AddComponent<BoxCollider2D>();
        waterBox.size = new Vector2(22, 2);
        waterBox.isTrigger = true;
        waterBox.gameObject.AddComponent<DeadZone>();
        // Sand: boom demons with a melee and a ranged one, and a cactus.
        var sand = Zone(2, enemies, Wave(1, 0, 0, 2), Wave(0, 1, 0, 2));
        var cactus = Obj("Cactus", sand.x + 4, sand.y);
        cactus.AddComponent<BoxCollider2D>().isTrigger = true;
        cactus.AddComponent<Cactus>();
    }

    private Vector2 Zone(int index, Enemy[] enemies, params WaveSpawner.Wave[] waves)
    {
        int keyLevel = index + 1;
        Vector2 centre = ZoneCentres[index];
        var zone = Obj("Zone" + keyLevel, centre.x, centre.y);
        for (int side = -1; side <= 1; side += 2)
        {
            var wall = Obj("Wall", centre.x + 12 * side, centre.y);
            wall.AddComponent<BoxCollider2D>().size = new Vector2(1, 25);
            wall.tag = "Wall";
            wall = Obj("Wall", centre.x, centre.y + 12 * side);
            wall.AddComponent<BoxCollider2D>().size = new Vector2(25, 1);
            wall.tag = "Wall";
        }

        var spawnerObject = Obj("SpawnerLoc" + keyLevel, centre.x, centre.y);
        var spawnPoints = new[] { new Vector2(6, 0), new Vector2(-6, 0), new Vector2(0, 6), new Vector2(0, -6) };
        var points = System.Array.ConvertAll(spawnPoints, p => Obj("SpawnPoint", p.x, p.y, spawnerObject.transform).transform);
        var spawner = Spawners[index] = spawnerObject.AddComponent<WaveSpawner>();
        spawner.callWaveButton = _callWave;
        spawner.clearText = _clearText;
        spawner.Set("waveText", _waveText).Set("enemyCounterText", _enemyCounterText).Set("enemies", enemies)
            .Set("spawnParticle", _spawnEffect).Set("spawnPoints", points).Set("waves", waves)
            .Set("timeBeforeStartWave", 1f).Set("compliteWave", Clip("wave_complete"));
        spawnerObject.SetActive(false);

        Vector2 portalPosition = PortalPositions[index];
        var portal = Obj("Portal" + keyLevel, portalPosition.x, portalPosition.y);
        Teleport(portal.AddComponent<TeleportEnter>(), zone.transform, keyLevel, spawner);
        var hint = portal.AddComponent<HintTriggerTeleport>();
        hint.player = Player.transform;
        hint.hintUI = Hidden(Text("PortalHint" + keyLevel, "Enter — портал")).gameObject;
        hint.keyLVL = keyLevel;
        hint.showDistance = 4;

        // Back to 2 units hub-side of the zone's portal.
        Vector2 back = portalPosition - portalPosition.normalized * 2;
        var returnPoint = Obj("Return" + keyLevel, back.x, back.y);
        var exit = Obj("Exit" + keyLevel, centre.x, centre.y - 5);
        Teleport(exit.AddComponent<TeleportExit>(), returnPoint.transform, keyLevel, spawner);
        return centre;
    }

    private void Teleport<T>(T teleport, Transform destination, int keyLevel, WaveSpawner spawner) where T : MonoBehaviour
    {
        teleport.Set("screenFader", _fader).Set("portalEnter", teleport.transform).Set("portalExit", destination).Set("playerTarget", Player.transform)
            .Set("cameraTarget", _camera).Set("activationDistance", 1.5f).Set("needKeyLvL", keyLevel).Set("player", Player)
            .Set("spawner", spawner).Set("teleportSound", _teleportSound);
    }

    private static WaveSpawner.Wave Wave(params int[] countEnemies) => new() { countEnemies = countEnemies, timeBetweenSpawns = 0.2f };

    private GameObject Gun(string name, GameObject bullet, float cooldown, int bulletCount)
    {
        var gun = Obj(name, 0, 0, Player.transform);
        Obj("weaponSprite", 0.3f, 0, gun.transform).AddComponent<SpriteRenderer>();
        var shootPoint = Obj("shootPoint", 0.6f, 0, gun.transform);
        var weapon = gun.AddComponent<Weapon>();
        weapon.bulletPrefab = bullet;
        weapon.shootPoint = shootPoint.transform;
        weapon.bulletCount = bulletCount;
        weapon.shootCooldown = cooldown;
        weapon.muzzleFlashSprites = new[] { new Sprite { name = "flash" } };
        weapon.muzzleFlashRenderer = Obj("muzzleFlash", 0.1f, 0, shootPoint.transform).AddComponent<SpriteRenderer>();
        gun.SetActive(false);
        return gun;
    }

    private static GameObject BulletPrefab(string name, Bullet.Type type, float speed, int damage, bool isBat)
    {
        var bullet = new GameObject(name) { tag = "Bullet" };
        bullet.AddComponent<SpriteRenderer>();
        var box = bullet.AddComponent<BoxCollider2D>();
        box.size = new Vector2(0.2f, 0.2f);
        box.isTrigger = true;
        bullet.AddComponent<Bullet>().Set("deathTime", 3f).Set("speed", speed).Set("bulletDamage", damage).Set("isBat", isBat).Set("type", type);
        return Prefab(bullet);
    }

    private T EnemyPrefab<T>(string name, float distanceRunToPlayer, float distanceRunOut, float speed, int health, int coins) where T : Enemy, new()
    {
        var enemy = new GameObject(name) { tag = "Enemy" };
        enemy.AddComponent<Rigidbody2D>();
        enemy.AddComponent<BoxCollider2D>();
        enemy.AddComponent<SpriteRenderer>();
        // The Death clip's event calls Enemy.Destroy when the animation ends.
        enemy.AddComponent<Animator>().AddClipEvent("Death", 0.5f, "Destroy");
        return enemy.AddComponent<T>().Set("distanceRunToPlayer", distanceRunToPlayer).Set("distanceRunOut", distanceRunOut)
            .Set("speed", speed).Set("health", health).Set("cntCoins", coins).Set("hitEffect", _hitEffect)
            .Set("hitClip", Clip("enemy_hit")).Set("deathClip", Clip("enemy_death")).Set("attackClip", Clip(name + "_attack"));
    }

    private T Shooter<T>(string name, float speed, int health, GameObject bullet) where T : Enemy, new()
    {
        var enemy = EnemyPrefab<T>(name, 6, 3, speed, health, 30);
        var shootPos = Obj("shootPos", 0.5f, 0, enemy.transform).transform;
        return enemy.Set("timeBetweenAttacks", 5f).Set("shootPos", shootPos).Set("minMagnitude", -20f)
            .Set("maxMagnitude", 20f).Set("bulletPrefab", bullet);
    }

    private static GameObject Prefab(GameObject root) => Engine.Prefab(root);

    private static AudioClip Clip(string name, float length = 0.3f) => new(name, length);

    private static GameObject Obj(string name, float x, float y, Transform parent = null)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    private GameObject Ui(string name, Transform parent = null) => Obj(name, 0, 0, parent ?? Canvas);

    private TextMeshProUGUI Text(string name, string text, Transform parent = null)
    {
        var label = Ui(name, parent).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    private Button Button(string name, string label, Transform parent)
    {
        var button = Ui(name, parent).AddComponent<Button>();
        Text(name + "Text", label, button.transform);
        return Buttons[name] = button;
    }

    private static T Hidden<T>(T component) where T : Component
    {
        component.gameObject.SetActive(false);
        return component;
    }
}
