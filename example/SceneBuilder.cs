/*
 * Creates every object of the game as a GameObject with its components, fills their fields and
 * hooks buttons to manager methods, so play can run without an editor scene. Characters, screens
 * and widgets are made through small helpers that fix their component sets and defaults. The
 * arena's walls and health kits, the player and the bot template share one bullet template and the
 * AiParent and Bullets parents. Objects that are to be cloned are built with their children and
 * fields, then handed to Engine.KeepOutOfScene at the end.
 */
using System;
using System.IO;
using Panda;
using Pathfinding;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds in code the one scene the editor would hold: managers first (their Awake is read by the
/// others), then the camera, the arena, the screens and the templates (kept out of the scene).
/// </summary>
public static class SceneBuilder
{
    /// <summary>
    /// ColorNames and ColorValues line up by index; Show's ColorName maps a colour back to its
    /// name, and the menu's colour ids follow the same order.
    /// </summary>
    public static readonly string[] ColorNames = { "red", "blue", "green", "yellow", "purple" };
    public static readonly Color[] ColorValues =
    {
        new Color(0.9f, 0.2f, 0.2f), new Color(0.2f, 0.4f, 0.9f), new Color(0.2f, 0.8f, 0.3f),
        new Color(0.95f, 0.85f, 0.2f), new Color(0.6f, 0.3f, 0.8f)
    };

    public static void Build()
    {
        // Managers
        Add<EliteCommanderPass>("EliteCommanderPass");
        var em = Add<EventManager>("EventManager");
        // The SoundManager plays through the AudioSource on its own object.
        var sm = Make("SoundManager", null, typeof(AudioSource), typeof(SoundManager)).GetComponent<SoundManager>();
        sm.audioSource = sm.GetComponent<AudioSource>();
        // InGame and AI swap the clips at index 3 (Fire) and 4 (AIFire); index 2 is never reached.
        var clipTypes = new[] { AudioClipType.Button, AudioClipType.SelectItem, AudioClipType.Button, AudioClipType.Fire, AudioClipType.AIFire };
        // Lines up with clipTypes by index.
        string[] clipNames = { "Click", "SelectItem", "Tap", "Fire", "AIFire" };
        sm.soundClips = new TypedAudioClip[clipTypes.Length];
        for (int i = 0; i < clipTypes.Length; i++)
        {
            // Each clip carries only a name, so it can be told apart by that name.
            sm.soundClips[i] = new TypedAudioClip { type = clipTypes[i], source = Clip(clipNames[i]) };
        }
        var gm = Add<GameManager>("GameManager");
        var server = Add<ServerManager>("ServerManager");
        Add<UIScreenController>("UIScreenController");
        var cps = Add<CommanderPageScreen>("CommanderPageScreen");
        var purchasing = Add<Purchasing>("Purchasing");
        var share = Add<NativeShare>("NativeShare");
        var social = Add<SocialPlatformManager>("SocialPlatformManager");
        var aim = Add<AIManager>("AIManager");
        Add<FPSDisplay>("FPSDisplay");
        // Tagged MainCamera; the same camera is given to NativeShare.
        var cam = Make("MainCamera", null, typeof(Camera), typeof(FollowingCamera));
        cam.tag = "MainCamera";
        share.camera = cam.GetComponent<Camera>();
        var follow = cam.GetComponent<FollowingCamera>();
        // Follows on both axes; its target is the player, set once the player exists.
        follow.follow_x = follow.follow_y = true;

        // Arena: -10..10 on both axes, walled on its four edges
        var arena = Make("Arena", null).transform;
        string[] walls = { "WallTop", "WallBottom", "WallRight", "WallLeft" };
        for (int i = 0; i < 4; i++)
        {
            // Worked through: WallTop at y 10.5, WallBottom at y -10.5, WallRight at x 10.5,
            // WallLeft at x -10.5. Each is 1 thick, so its inner face lies on ±10, the edge of
            // GameManager's default area, and 22 long to close the corners.
            float side = i % 2 == 0 ? 10.5f : -10.5f;
            var w = Make(walls[i], arena, typeof(BoxCollider2D));
            w.tag = "Wall";
            w.transform.position = i < 2 ? new Vector3(0, side, 0) : new Vector3(side, 0, 0);
            w.GetComponent<BoxCollider2D>().size = i < 2 ? new Vector2(22, 1) : new Vector2(1, 22);
        }
        // One kit near each corner, inside the area; GameManager.getClosestHealthKit picks among
        // them.
        Vector3[] kits = { new Vector3(-7, 7, 0), new Vector3(7, -7, 0), new Vector3(7, 7, 0), new Vector3(-7, -7, 0) };
        gm.healthKits = new Transform[kits.Length];
        for (int i = 0; i < kits.Length; i++)
        {
            var k = Make("HealthKit" + (i + 1), arena, typeof(SpriteRenderer), typeof(BoxCollider2D));
            k.tag = "HealthKit";
            k.GetComponent<SpriteRenderer>().sprite = Spr("HealthKit");
            // A trigger 0.5 wide.
            Box(k, 0.5f, true);
            k.transform.position = kits[i];
            gm.healthKits[i] = k.transform;
        }
        // Parents for bullets, characters and targets; AiParent's children are what
        // GameManager.GetNearestEnemy and Show's count go over.
        var bullets = Make("Bullets", null).transform;
        var aiParent = Make("AiParent", null).transform;
        var targets = Make("TargetParent", null).transform;

        // The bullet template is shared by the player and the bots and kept out of the scene at
        // the end.
        var bullet = Make("Bullet", null, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(ParticleSystem), typeof(Bullet));
        bullet.tag = "Bullet";
        Box(bullet, 0.15f, true);
        var bl = bullet.GetComponent<Bullet>();
        bl.ps = bullet.GetComponent<ParticleSystem>();
        bl.spriteRenderer = bullet.GetComponent<SpriteRenderer>();
        bl.spriteRenderer.sprite = Spr("Bullet");

        // The player: the first child of AiParent
        var player = Make("Player", aiParent, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Scores), typeof(Health), typeof(Playerr));
        player.tag = "Player";
        player.GetComponent<Scores>().Id = -1;
        var pl = player.GetComponent<Playerr>();
        // Character returns the gun, which becomes the part that turns.
        pl.rotatable = Character(pl, "Player", bullets);
        pl.bulletPrefab = bullet;
        follow.target = player.transform;

        // The bot template; PandaBehaviour last so that the tree finds the others awake
        var ai = Make("AI", null, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(AIDestinationSetter), typeof(AILerp),
            typeof(Scores), typeof(Health), typeof(AI), typeof(PandaBehaviour));
        ai.tag = "AI";
        var bot = ai.GetComponent<AI>();
        bot.rotatable = Character(bot, "AI", bullets);
        bot.bulletPrefab = bullet;
        // The behaviour tree text is read from AI.BT.txt beside the program; File.ReadAllText
        // throws if it is not there, and Build stops.
        ai.GetComponent<PandaBehaviour>().script = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "AI.BT.txt"));
        var target = Make("Target", null);
        aim.aiPrefab = ai;
        aim.target = target;
        // Twelve bots are asked of AIManager.
        aim.aiCount = 12;
        aim.AiParent = aiParent;
        aim.TargetParent = targets;

        // Screens
        var canvas = Make("Canvas", null).transform;
        var main = MakeScreen("MainScreen", canvas, ScreenType.Main, typeof(MainMenu));
        var menu = main.GetComponent<MainMenu>();
        menu.inputField = Make("NameField", main, typeof(Image), typeof(InputField)).GetComponent<InputField>();
        // Ending an edit of the name saves it, which is what Host's "type" triggers through
        // onEndEdit.
        menu.inputField.onEndEdit.AddListener(s => menu.SavePlayerName());
        // Preview holds the weapon picture; Show prints its size as well.
        menu.colorSelectParent = Make("Preview", main, typeof(Image)).GetComponent<RectTransform>();
        menu.inGameImage = Img("PreviewWeapon", menu.colorSelectParent);
        menu.colorButtonImage = Btn("ColorButton", main, em.OpenSelectableArea).GetComponent<Image>();
        Btn("ColorLeft", main, () => em.ChangeColor(-1));
        Btn("ColorRight", main, () => em.ChangeColor(1));
        var colorArea = Make("ColorArea", main, typeof(Image));
        em.selectableArea = colorArea;
        menu.content = Make("ColorContent", colorArea.transform).transform;
        // The colour list starts closed; ColorButton opens it through
        // EventManager.OpenSelectableArea.
        colorArea.SetActive(false);
        menu.colors = new Colors[ColorValues.Length];
        for (int i = 0; i < ColorValues.Length; i++)
        {
            var c = ColorValues[i];
            // colorId is the index and colorTransparent the same RGB at alpha 0.5.
            menu.colors[i] = new Colors { color = c, colorId = i, colorTransparent = new Color(c.r, c.g, c.b, 0.5f) };
        }
        // Template for one colour choice, silent, with no parent and its selected flag hidden.
        var colorItem = Btn("ColorItem", null, null, false, typeof(ColorObj)).GetComponent<ColorObj>();
        colorItem.button = colorItem.GetComponent<Button>();
        colorItem.itemImage = colorItem.GetComponent<Image>();
        colorItem.selectedFlag = Img("ColorItemFlag", colorItem.transform, null, false);
        menu.colorPrefab = colorItem;

        menu.currentWeaponImage = Btn("CurrentWeapon", main, em.OpenWeaponArea).GetComponent<Image>();
        menu.weaponArea = Make("WeaponArea", main, typeof(Image)).GetComponent<RectTransform>();
        // Show lists this as WeaponArea@-750,90.
        menu.weaponArea.anchoredPosition = new Vector2(-750, 90);
        menu.contentWeapon = Make("WeaponContent", menu.weaponArea).transform;
        var weaponItem = Btn("WeaponItem", null, null, false, typeof(WeaponObj)).GetComponent<WeaponObj>();
        weaponItem.buton = weaponItem.GetComponent<Button>();
        weaponItem.gunSprite = Img("WeaponItemGun", weaponItem.transform);
        weaponItem.nameText = Txt("WeaponItemName", weaponItem.transform, "");
        weaponItem.selectedFlag = Img("WeaponItemFlag", weaponItem.transform, null, false);
        // A hidden Button child of each weapon item; when shown, Host's Press sends the pointer to
        // it, not to the item.
        weaponItem.LockedGun = Btn("Lock", weaponItem.transform, null);
        weaponItem.LockedGun.gameObject.SetActive(false);
        menu.weaponObjPrefab = weaponItem;
        string[] gn = { "Pistol", "Rifle", "Shotgun", "MachineGun", "Sniper" };
        // Stats line up by index, e.g. index 2, Shotgun: weight 55, damage 60, range 40, rate 12,
        // accuracy 40, 6 bullets.
        int[] weight = { 20, 45, 55, 70, 60 }, damage = { 20, 25, 60, 15, 90 }, range = { 56, 72, 40, 64, 96 };
        int[] rate = { 25, 40, 12, 80, 8 }, accuracy = { 60, 75, 40, 50, 95 }, count = { 12, 30, 6, 50, 5 };
        menu.guns = new Guns[gn.Length];
        for (int i = 0; i < gn.Length; i++)
        {
            // Asset names come from the gun name: Rifle gives sprites "Rifle" and "RifleInGame"
            // and clip "RifleShot".
            menu.guns[i] = new Guns
            {
                name = gn[i], id = i, weight = weight[i], damage = damage[i], range = range[i], fireRate = rate[i],
                accuracy = accuracy[i], bulletCount = count[i], gunSprite = Spr(gn[i]),
                gunSpriteInGame = Spr(gn[i] + "InGame"), fireSound = Clip(gn[i] + "Shot")
            };
        }
        // Sliders run 0..100 and sit in menu.sliders in this order: Weight, Accuracy, Damage,
        // Range, FireRate.
        string[] attributes = { "Weight", "Accuracy", "Damage", "Range", "FireRate" };
        menu.sliders = new Slider[attributes.Length];
        for (int i = 0; i < attributes.Length; i++)
        {
            menu.sliders[i] = Sld(attributes[i], main, 100);
        }
        // Armor runs 0..3 in whole steps, and each change calls MainMenu.OnArmorChange.
        menu.armorSlider = Sld("ArmorSlider", main, 3);
        menu.armorSlider.wholeNumbers = true;
        menu.armorSlider.onValueChanged.AddListener(v => menu.OnArmorChange());
        menu.ArmorArea = Make("ArmorArea", main).GetComponent<RectTransform>();
        for (int i = 0; i < 4; i++)
        {
            // Armor0..Armor3; Armor2, for one, gets armor 2 × ArmorObj.ArmorConstant.
            var armor = Btn("Armor" + i, menu.ArmorArea, null, true, typeof(ArmorObj)).GetComponent<ArmorObj>();
            armor.buton = armor.GetComponent<Button>();
            armor.ColorIm = armor.GetComponent<Image>();
            armor.selectedFlag = Img("Armor" + i + "Flag", armor.transform, null, false);
            armor.id = i;
            armor.armor = i * ArmorObj.ArmorConstant;
        }
        var commander = Btn("CommanderButton", main, em.OpenCommanderPage);
        menu.commanderButton = commander.gameObject;
        // One button serves both the menu (its object) and ServerManager (its transform).
        server.commanderButton = commander.transform;
        menu.BadgeImage = Img("MenuBadge", main, null, false);
        string[] servers = { "ServerStandart", "ServerOnlyPistol", "ServerOnlyShotgun", "ServerOnlySniper" };
        UnityAction[] serverActions = { server.Standart, server.OnlyPistol, server.OnlyShotgun, server.OnlySniper };
        server.flags = new GameObject[servers.Length];
        for (int i = 0; i < servers.Length; i++)
        {
            // Each server button gets a flag child; only the first, ServerStandart, starts shown,
            // and server.flags keeps the order of serverActions.
            server.flags[i] = Img(servers[i] + "Flag", Btn(servers[i], main, serverActions[i]).transform, null, i == 0).gameObject;
        }
        // Normal starts selected, its flag shown; DeathMatch's flag starts hidden.
        server.gameModeFlags = new[]
        {
            Img("ModeNormalFlag", Btn("ModeNormal", main, server.SelectGameModeNormal).transform).gameObject,
            Img("ModeDeathMatchFlag", Btn("ModeDeathMatch", main, server.SelectGameModeDeathMatch).transform, null, false).gameObject
        };
        // Play starts a match through AIManager.StartGameEvent.
        Btn("Play", main, aim.StartGameEvent).GetComponent<UIButton>().notifyButtonOnStart = true;
        Btn("PirateWar", main, menu.PirateWar);

        // Game: the HUD
        var game = MakeScreen("GameScreen", canvas, ScreenType.Game, typeof(InGame));
        var hud = game.GetComponent<InGame>();
        hud.AIParent = aiParent;
        hud.LeaderBoardObj = Make("LeaderBoard", game);
        hud.leaderBoardsItems = new LeaderBoardItem[5];
        // Five rows, Row1..Row5, with order 0..4 and their badges hidden.
        for (int i = 0; i < 5; i++)
        {
            string row = "Row" + (i + 1);
            var item = Make(row, hud.LeaderBoardObj.transform, typeof(LeaderBoardItem)).GetComponent<LeaderBoardItem>();
            item.order = i;
            item.nameText = Txt(row + "Name", item.transform, "");
            item.killText = Txt(row + "Kills", item.transform, "");
            item.badge = Img(row + "Badge", item.transform, null, false);
            hud.leaderBoardsItems[i] = item;
        }
        hud.DeathMatchPanel = Make("DeathMatchPanel", game);
        hud.survivorText = Txt("Survivors", hud.DeathMatchPanel.transform, "0");
        // Both reload bars run 0..1.
        hud.fireSlider1 = Sld("ReloadLeft", game, 1);
        hud.fireSlider2 = Sld("ReloadRight", game, 1);
        hud.gunSprite = Img("HudGun", game);
        hud.bulletCount = Txt("MagSize", game, "0");
        hud.currentBulletCount = Txt("Ammo", game, "0");
        hud.KillText = Txt("Kills", game, "0");
        hud.SurvivalText = Txt("Survival", game, "0s");
        var victory = Txt("Victory", game, "Victory!");
        hud.victoryText = victory.gameObject;
        hud.victoryObj = victory.GetComponent<RectTransform>();
        // The victory text exists from the start but stays hidden.
        victory.gameObject.SetActive(false);
        // A kill feed template with a CanvasGroup, kept out of the scene.
        var feed = Make("KillFeedItem", null, typeof(Text), typeof(CanvasGroup));
        hud.notifyPrefab = feed.GetComponent<RectTransform>();
        // Joystick: 200x200 with its pivot at the bottom-right corner (as Joystick.OnDrag expects),
        // so its centre is the screen point (200, 200); the knob is its first child.
        var joy = Make("Joystick", game, typeof(Image), typeof(Joystick));
        var joyRect = joy.GetComponent<RectTransform>();
        joyRect.sizeDelta = new Vector2(200, 200);
        // With the bottom-right corner at (300, 100) and a size of 200, the centre is (300 - 100,
        // 100 + 100) = (200, 200).
        joyRect.position = new Vector3(300, 100, 0);
        // The knob is made first, so it is the joystick's first child.
        Img("Knob", joy.transform);
        pl.joystick = joy.GetComponent<Joystick>();
        pl.joystick.isSameTimeButton = true;
        pl.fireButton = Make("FireButton", game, typeof(Image), typeof(FireButton)).GetComponent<FireButton>();

        // GameOver
        var over = MakeScreen("GameOverScreen", canvas, ScreenType.GameOver);
        // The screenshot image on the GameOver screen belongs to NativeShare.
        share.gameOverScreenShare = Img("Screenshot", over);
        Btn("Share", over, social.ShareScreenShot);
        Btn("Tweet", over, social.ShareTwitter);
        Btn("Menu", over, em.BackToMenu);

        // CommanderPage
        var page = MakeScreen("CommanderPage", canvas, ScreenType.CommanderPage);
        // Buy asks Purchasing for "elite_commander_pass"; BuyBadge is the image on it that the
        // badges show on.
        var buy = Btn("Buy", page, () => purchasing.BuyProduct("elite_commander_pass"));
        purchasing.commanderBuyButton = buy.gameObject;
        var buyBadge = Img("BuyBadge", buy.transform);
        Btn("Back", page, em.BackToMenu);
        string[] badges = { "Bronze", "Silver", "Gold", "Diamond" };
        cps.badges = new Sprite[badges.Length];
        cps.badgeObjs = new BadgeObj[badges.Length];
        for (int i = 0; i < badges.Length; i++)
        {
            cps.badges[i] = Spr("Badge" + badges[i]);
            var b = Btn("Badge" + i, page, null, false, typeof(BadgeObj)).GetComponent<BadgeObj>();
            b.GetComponent<Image>().sprite = cps.badges[i];
            b.buton = b.GetComponent<Button>();
            b.selectedFlag = Img("Badge" + i + "Flag", b.transform, null, false);
            b.id = i;
            // Setting a component's name renames its object, so these buttons are found as
            // "Bronze" to "Diamond", while their flags keep "Badge0Flag" and on.
            b.name = badges[i];
            b.BuyButtonBadgeImage = buyBadge;
            // cps.badges and the BadgeObj ids share the index, so
            // CommanderPageScreen.GetPlayerBadge's badges[Id] is the saved badge's sprite.
            cps.badgeObjs[i] = b;
        }

        // No UIScreen on it, so when shown its text appears among Show's "other texts".
        var loading = Make("LoadingScreen", canvas);
        Txt("LoadingText", loading.transform, "Loading...");
        loading.SetActive(false);
        aim.loadingScreen = loading;

        foreach (var template in new[] { bullet, ai, target, colorItem.gameObject, weaponItem.gameObject, feed })
        {
            // Templates are passed on only after all their children and fields are set.
            Engine.KeepOutOfScene(template);
        }
    }

    // A person's parts: body, collider 0.6, name and badge over it, and a turning gun whose fire
    // position lies 0.5 ahead, outside the collider. Returns the turning part.
    static Transform Character(Person p, string prefix, Transform bulletParent)
    {
        p.health = p.GetComponent<Health>();
        p.scores = p.GetComponent<Scores>();
        p.body = p.GetComponent<SpriteRenderer>();
        p.body.sprite = Spr(prefix + "Body");
        p.bulletParent = bulletParent;
        // A solid, non-trigger collider 0.6 wide.
        Box(p.gameObject, 0.6f, false);
        p.nameText = Txt(prefix + "Name", p.transform, "");
        p.nameText.transform.localPosition = new Vector3(0, 0.6f, 0);
        p.badgeImage = Img(prefix + "Badge", p.transform, null, false);
        // Name 0.6 above the centre, badge 0.9 above, badge hidden.
        p.badgeImage.transform.localPosition = new Vector3(0, 0.9f, 0);
        var gun = Make(prefix + "Gun", p.transform, typeof(SpriteRenderer)).transform;
        p.gunFirePosition = Make(prefix + "FirePosition", gun).transform;
        // 0.5 along the gun's x lies past the collider's half-width of 0.3.
        p.gunFirePosition.localPosition = new Vector3(0.5f, 0, 0);
        return gun;
    }

    static GameObject Make(string name, Transform parent, params Type[] types)
    {
        // Components are added in the order of types, which is how PandaBehaviour ends up last on
        // the bot.
        var go = new GameObject(name, types);
        if (parent != null)
        {
            go.transform.SetParent(parent);
        }
        return go;
    }

    static T Add<T>(string name) where T : Component
    {
        return Make(name, null, typeof(T)).GetComponent<T>();
    }

    static Transform MakeScreen(string name, Transform parent, ScreenType type, params Type[] more)
    {
        // Animator and UIScreen come first, then any extras; the screen type and animator are set
        // on the UIScreen.
        var types = new Type[more.Length + 2];
        types[0] = typeof(Animator);
        types[1] = typeof(UIScreen);
        more.CopyTo(types, 2);
        var s = Make(name, parent, types).GetComponent<UIScreen>();
        s.screen = type;
        s.anim = s.GetComponent<Animator>();
        return s.transform;
    }

    static Button Btn(string name, Transform parent, UnityAction onClick, bool sound = true, params Type[] more)
    {
        // Image, Button and UIButton come first, then extras; with no onClick the button has no
        // listener.
        var types = new Type[more.Length + 3];
        types[0] = typeof(Image);
        types[1] = typeof(Button);
        types[2] = typeof(UIButton);
        more.CopyTo(types, 3);
        var b = Make(name, parent, types).GetComponent<Button>();
        b.GetComponent<UIButton>().buttonSound = sound;
        if (onClick != null)
        {
            b.onClick.AddListener(onClick);
        }
        return b;
    }

    static Text Txt(string name, Transform parent, string text)
    {
        var t = Make(name, parent, typeof(Text)).GetComponent<Text>();
        t.text = text;
        return t;
    }

    static Image Img(string name, Transform parent, Sprite sprite = null, bool active = true)
    {
        var i = Make(name, parent, typeof(Image)).GetComponent<Image>();
        i.sprite = sprite;
        // The active flag is how selected-flags and badges start hidden.
        i.gameObject.SetActive(active);
        return i;
    }

    static Slider Sld(string name, Transform parent, float max)
    {
        var s = Make(name, parent, typeof(Slider)).GetComponent<Slider>();
        // The range starts at 0; the caller gives the top.
        s.minValue = 0;
        s.maxValue = max;
        return s;
    }

    static void Box(GameObject go, float size, bool trigger)
    {
        var c = go.GetComponent<BoxCollider2D>();
        c.size = new Vector2(size, size);
        c.isTrigger = trigger;
    }

    static Sprite Spr(string name)
    {
        // A sprite with only a name, the name Show prints.
        return new Sprite { name = name };
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }
}
