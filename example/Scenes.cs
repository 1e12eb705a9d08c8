/*
 * Registers two scene builders under the names "game" and "prototype" and builds each scene from
 * code. Small helpers create named, tagged, positioned objects and add components through a setup
 * callback. Prefab hands finished objects to EngineHost.Prefab so they can fill the Transform
 * prefab fields. BuildGame wires the sound, palette, sign-in and controller objects to the
 * circles, player, lava, walls, camera and pickup, then calls BuildInterface for the menus.
 * BuildPrototype makes a separate test scene with rings on a spring anchor and a swinging 3D body.
 */
using System;
using Lean;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// Builds the scenes in code, as the engine would load them from scene files, with every field the scripts read.
public static class Scenes {
    public static void Register() {
        EngineHost.Register("game", BuildGame);
        EngineHost.Register("prototype", BuildPrototype);
    }

    /// <summary>
    /// The parent is set before the local position, so x and y are relative to the parent, or world
    /// coordinates when it is null.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, string tag = "Untagged") {
        var go = new GameObject(name) { tag = tag };
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// The setup callback runs right after AddComponent, so field values are in place before the
    /// component is returned.
    /// </summary>
    static T Add<T>(GameObject go, Action<T> setup = null) where T : Component {
        var c = go.AddComponent<T>();
        setup?.Invoke(c);
        return c;
    }

    static GameObject Sprite(string name, Transform parent = null, float x = 0, float y = 0, string tag = "Untagged") {
        var go = Make(name, parent, x, y, tag);
        go.AddComponent<SpriteRenderer>();
        return go;
    }

    /// <summary>
    /// Returns the transform because the controller's prefab fields are all Transforms.
    /// </summary>
    static Transform Prefab(GameObject go) {
        EngineHost.Prefab(go);
        return go.transform;
    }

    static AudioClip Clip(string name, float length = 1) => new AudioClip(name, length);

    /// <summary>
    /// Tag "Rotator", radius 1 and 90 degrees per second; GameController overwrites rotateSpeed on
    /// each copy it spawns.
    /// </summary>
    static GameObject Circle(string name, float x, float y) {
        var go = Sprite(name, null, x, y, "Rotator");
        Add<CircleCollider2D>(go, c => c.radius = 1);
        Add<BlastRotator2D>(go, r => r.rotateSpeed = 90);
        return go;
    }

    /// <summary>
    /// Starts from a plain circle and applies the variant flag (none, halfBad or timed).
    /// DestroyFromPosition is added before the circle becomes a prefab.
    /// </summary>
    static Transform CirclePrefab(string name, Action<BlastRotator2D> setup) {
        var go = Circle(name, 0, 0);
        setup(go.GetComponent<BlastRotator2D>());
        Add<DestroyFromPosition>(go);
        return Prefab(go);
    }

    /// <summary>
    /// Length is the box width. Every blade is 0.3 thick and tagged "Enemy", the tag ResetPalette
    /// looks up to recolor hazards.
    /// </summary>
    static Transform BladePrefab(string name, float length) {
        var go = Sprite(name, null, 0, 0, "Enemy");
        Add<BoxCollider2D>(go, b => b.size = new Vector2(length, 0.3f));
        Add<DestroyFromPosition>(go);
        return Prefab(go);
    }

    static Transform Particles(string name) => Prefab(Add<ParticleSystem>(Make(name)).gameObject);

    /// <summary>
    /// The player sits at y 1.25, just above the radius 1 start circle at the origin, with gravity
    /// scale 0. The trail is a child ParticleSystem, while the circle text is built as a loose
    /// object and then made a prefab.
    /// </summary>
    static PlayerController Player(string name, BlastRotator2D surface) {
        var go = Sprite(name, null, 0, 1.25f);
        Add<CircleCollider2D>(go, c => c.radius = 0.25f);
        Add<Rigidbody2D>(go, rb => rb.gravityScale = 0);
        var trail = Add<ParticleSystem>(Make("Trail", go.transform));
        var circleText = Make("CircleText");
        Add<TextMesh>(circleText);
        return Add<PlayerController>(go, p => {
            p.surface = surface;
            p.blastPower = 10;
            p.trailParticles = trail;
            p.airBlastPrefab = Particles("AirBlast");
            p.deathBlastPrefab = Particles("DeathBlast");
            p.circleTextPrefab = Prefab(circleText);
        });
    }

    static void BuildGame() {
        var sfxObject = Make("SFXManager");
        Add<AudioSource>(sfxObject);
        // Each named source is a child of the SFXManager object and holds one clip.
        AudioSource Source(string name, AudioClip clip) => Add<AudioSource>(Make(name, sfxObject.transform), s => s.clip = clip);
        var sfx = Add<SFXManager>(sfxObject, s => {
            s.diamondGetSFX = new[] { Clip("diamond1"), Clip("diamond2"), Clip("diamond3") };
            s.blastSFX = new[] { Clip("blast1"), Clip("blast2") };
            s.airBlastSFX = new[] { Clip("airBlast") };
            s.blastVoiceSFX = new[] { Clip("blastVoice") };
            s.impactVoiceSFX = new[] { Clip("impactVoice") };
            s.landRotatorSFX = Clip("landCircle");
            s.landRotatorOldSFX = Clip("landOldCircle");
            s.dieLavaSFX = Clip("dieLava");
            s.dieBladeSFX = Clip("dieBlade");
            s.dieExplodeSFX = Clip("dieExplode");
            s.wallImpactSFX = Clip("wallImpact");
            s.emptyBlastSFX = Clip("emptyBlast");
            s.interfaceClickSFX = Clip("click");
            s.interfaceTweenInSFX = Clip("tweenIn");
            s.interfaceTweenOutSFX = Clip("tweenOut");
            // The fuse clip is 5.5 long, the same as BlastRotator2D's default fuseTime.
            s.fallWarningSource = Source("FallWarning", Clip("fallWarning", 3));
            s.timedRotatorSource = Source("TimedCircleFuse", Clip("fuseTicking", 5.5f));
            s.titleVoiceSource = Source("TitleVoice", Clip("titleVoice"));
            s.musicSource = Source("Music", Clip("music", 60));
        });

        // Only a palette with cost 0 starts unlocked, so of the three below only Classic does;
        // each gets a player sprite named after it.
        ColorPallete Palette(string name, int cost, Color main, Color background, Color highlight, Color hazard, Color misc) => new ColorPallete {
            name = name, cost = cost, unlocked = cost == 0, mainColor = main, backgroundColor = background, highlightColor = highlight,
            hazardColor = hazard, miscColor = misc, playerSprite = new Sprite(name + "Player")
        };
        var palette = Add<PaletteManager>(Make("PaletteManager"), p => {
            p.curPallete = new ColorPallete();
            p.palletes = new[] {
                Palette("Classic", 0, Color.white, Color.black, Color.white, Color.red, new Color(0, 1, 1)),
                Palette("Ocean", 200, Color.blue, new Color(0, 0, 0.2f), Color.white, new Color(1, 0.5f, 0), Color.green),
                Palette("Sunset", 100, new Color(1, 0.6f, 0), new Color(0.3f, 0, 0.2f), Color.white, Color.red, new Color(1, 1, 0)),
            };
        });

        var gpg = Add<GooglePlayGamesManager>(Make("GPGManager"));
        // Every public string field is set to its own name, so each leaderboard, achievement or
        // event id equals its field name.
        foreach (var field in typeof(GooglePlayGamesManager).GetFields())
            if (field.FieldType == typeof(string)) field.SetValue(gpg, field.Name);

        var start = Circle("StartCircle", 0, 0).GetComponent<BlastRotator2D>();
        var player = Player("Player", start);
        var lava = Sprite("Lava", null, 0, -4);
        // Walls at x -4.5 and 4.5 are 100000 high, so they span any height a run reaches.
        Add<BoxCollider2D>(Make("LeftWall", null, -4.5f, 0, "Wall"), b => b.size = new Vector2(1, 100000));
        Add<BoxCollider2D>(Make("RightWall", null, 4.5f, 0, "Wall"), b => b.size = new Vector2(1, 100000));

        var cameraObject = Make("Main Camera", null, 0, 4);
        Add<Camera>(cameraObject);
        // The camera follows the first player, starting at y 4 with yFloor 4.
        Add<GameCamera>(cameraObject, c => { c.target = player.transform; c.yFloor = 4; });

        // The diamond root holds the trigger collider, with Gem and Twinkle sprites below it;
        // Paint tints both through GetComponentsInChildren.
        var diamond = Make("Diamond", null, 0, 0, "Pickup");
        Add<CircleCollider2D>(diamond, c => { c.radius = 0.2f; c.isTrigger = true; });
        var gem = Sprite("Gem", diamond.transform);
        var twinkle = Sprite("Twinkle", gem.transform);
        Add<CoinTwinkle>(diamond, c => c.twinkle = twinkle.transform);
        Add<DestroyFromPosition>(diamond);

        Add<GameController>(Make("GameController"), g => {
            g.sfxManager = sfx;
            g.gpgManager = gpg;
            g.palette = palette;
            // An empty setup gives the plain circle.
            g.rotatorPrefab = CirclePrefab("Circle", r => { });
            g.rotatorPrefabHalf = CirclePrefab("HalfBadCircle", r => r.halfBad = true);
            g.rotatorPrefabTimed = CirclePrefab("TimedCircle", r => r.timed = true);
            g.enemyPrefab = BladePrefab("Blade", 1.5f);
            g.enemyStationaryPrefab = BladePrefab("CircleBlade", 0.8f);
            g.coinPrefab = Prefab(diamond);
            // A second player with no surface serves as the respawn prefab; Respawn sets its
            // surface.
            g.playerPrefab = Prefab(Player("Player", null).gameObject);
            // With rotationSpeedRange (0, 0), spawned speeds come only from height;
            // verticalRange.x 3.5 is the base gap between circles.
            g.horizontalRange = new Vector2(-2, 2);
            g.verticalRange = new Vector2(3.5f, 5);
            g.rotationSpeedRange = new Vector2(0, 0);
            g.lava = lava.transform;
            // The lava is kept 8 below whatever y UpdateLavaPosition is given.
            g.lavaDistance = 8;
        });
        Make("LeanTouch").AddComponent<LeanTouch>();
        BuildInterface();
    }

    static void BuildInterface() {
        var canvas = Make("Canvas").transform;
        var ui = Add<MainInterface>(Make("Interface"));
        // Menus start inactive, so Click and PrintTexts ignore them until something activates
        // them.
        Transform Menu(string name) {
            var menu = Make(name, canvas);
            menu.SetActive(false);
            return menu.transform;
        }
        Text Label(Transform parent, string name, string text = "") => Add<Text>(Make(name, parent), t => t.text = text);
        Image Picture(Transform parent, string name) => Add<Image>(Make(name, parent));
        // A button is an Image with a Button plus a child Text of the same name. Clicking a name
        // therefore finds the button, and label changes print under that name.
        Transform Press(Transform menu, string name, string label, UnityAction click) {
            var button = Picture(menu, name).gameObject;
            Add<Button>(button, b => b.onClick.AddListener(click));
            Label(button.transform, name, label);
            return button.transform;
        }

        // HideImage is made first and left active; Program.Press checks it to decide whether a
        // press counts as on the UI.
        ui.hideImage = Picture(canvas, "HideImage");
        ui.startMenu = Menu("StartMenu");
        ui.titleImage = Picture(ui.startMenu, "TitleImage").transform;
        ui.titleImage2 = Label(ui.startMenu, "TitleText2", "TITLE").transform;
        ui.startButton = Press(ui.startMenu, "StartButton", "Start", ui.ClickedStart);
        ui.shopButton = Press(ui.startMenu, "ShopButton", "Shop", ui.ClickedShop);
        ui.optionsButton = Press(ui.startMenu, "OptionsButton", "Options", ui.ClickedOptions);
        ui.gpgButton = Press(ui.startMenu, "SignInButton", "Sign-in", ui.ClickedGPGButton);
        ui.leaderboardsButton = Press(ui.startMenu, "LeaderboardsButton", "Leaderboards", ui.ClickedLeaderboardsButton);
        ui.acheivementButton = Press(ui.startMenu, "AchievementsButton", "Achievements", ui.ClickedAcheivementsButton);
        // Both the start and end menus hold a BestScoreText, so printed lines with that name can
        // come from either.
        ui.bestScoreStartText = Label(ui.startMenu, "BestScoreText");

        ui.pauseMenu = Menu("PauseMenu");
        ui.resumeButton = Press(ui.pauseMenu, "ResumeButton", "Resume", ui.ClickedResume);
        ui.menuButtonFromPause = Press(ui.pauseMenu, "MenuButton", "Menu", ui.ClickedMenuFromPause);
        ui.muteButtonFromPause = Press(ui.pauseMenu, "PauseMuteButton", "Mute", ui.ClickedMuteFromPause);

        ui.endMenu = Menu("EndMenu");
        ui.endScoreText = Label(ui.endMenu, "ScoreText");
        ui.endBestScoreText = Label(ui.endMenu, "BestScoreText");
        ui.newBestText = Label(ui.endMenu, "NewBestText", "NEW BEST");
        ui.diamondsEarnedText = Label(ui.endMenu, "DiamondsEarnedText");
        ui.continueFrame = Picture(ui.endMenu, "ContinueFrame").transform;
        ui.continueFrameTimer = Picture(ui.continueFrame, "ContinueTimer").transform;
        ui.continueButton = Press(ui.endMenu, "ContinueButton", "Continue: 100 diamonds", ui.ClickedContinue);
        ui.continueAdButton = Press(ui.endMenu, "ContinueAdButton", "Continue: watch an ad", ui.ClickedContinueAd);
        ui.restartButton = Press(ui.endMenu, "RestartButton", "Restart", ui.ClickedRestart);
        ui.rateButton = Press(ui.endMenu, "RateButton", "Rate", ui.ClickedRateButton);
        ui.doubleDiamondsButton = Press(ui.endMenu, "DoubleDiamondsButton", "Double diamonds: watch an ad", ui.ClickedDiamondAdButton);

        ui.inGameMenu = Menu("InGameMenu");
        Picture(ui.inGameMenu, "DiamondImage");
        ui.coinsText = Label(ui.inGameMenu, "DiamondsText");
        ui.pauseButton = Press(ui.inGameMenu, "PauseButton", "Pause", ui.ClickedPause);
        // TutorialText hangs directly under the canvas, outside every menu, so it isn't hidden
        // with them.
        ui.tutorialText = Label(canvas, "TutorialText");

        ui.shopMenu = Menu("ShopMenu");
        ui.shopFrame = Picture(ui.shopMenu, "ShopFrame");
        ui.shopImage = Picture(ui.shopMenu, "ShopPlayerImage");
        ui.lockImage = Picture(ui.shopMenu, "LockImage").transform;
        ui.shopText = Label(ui.shopMenu, "ShopText");
        ui.shopUnlockedText = Label(ui.shopMenu, "UnlockedText");
        ui.prevButton = Press(ui.shopMenu, "PrevButton", "<", ui.ClickedShopPrevButton);
        ui.nextButton = Press(ui.shopMenu, "NextButton", ">", ui.ClickedShopNextButton);
        // buyButton is kept as a Button, while the other buttons are kept as Transforms.
        ui.buyButton = Press(ui.shopMenu, "BuyButton", "", ui.ClickedShopBuyButton).GetComponent<Button>();
        ui.shopBackButton = Press(ui.shopMenu, "ShopBackButton", "Back", ui.ClickedBackFromShop);

        ui.optionsMenu = Menu("OptionsMenu");
        ui.optionsMuteButton = Press(ui.optionsMenu, "OptionsMuteButton", "Mute", ui.ClickedMuteFromOptions);
        ui.optionsPrivacyButton = Press(ui.optionsMenu, "PrivacyButton", "Privacy", ui.ClickedPrivacyFromOptions);
        ui.optionsBackButton = Press(ui.optionsMenu, "OptionsBackButton", "Back", ui.ClickedBackFromOptions);

        ui.gpgMenu = Menu("SignInMenu");
        ui.gpgMenuLogo = Picture(ui.gpgMenu, "SignInLogo").transform;
        ui.gpgTitleText = Label(ui.gpgMenu, "SignInTitleText");
        ui.gpgDescText = Label(ui.gpgMenu, "SignInText");
        ui.gpgLoginOutButton = Press(ui.gpgMenu, "SignInOutButton", "Sign In", ui.ClickedLoginOut);
        ui.gpgBackButton = Press(ui.gpgMenu, "SignInBackButton", "Back", ui.ClickedBackFromGPGMenu);

        ui.quitMenu = Menu("QuitMenu");
        ui.quitText = Label(ui.quitMenu, "QuitText");
        ui.quitYesButton = Press(ui.quitMenu, "QuitYesButton", "Yes", ui.ClickedQuitYesButton);
        ui.quitNoButton = Press(ui.quitMenu, "QuitNoButton", "No", ui.ClickedQuitNoButton);
    }

    static void BuildPrototype() {
        // This scene's camera sits at y 3.
        Add<Camera>(Make("Main Camera", null, 0, 3));
        var player = Sprite("Player2D", null, 0, 1.5f);
        var body = Add<Rigidbody2D>(player);
        Add<CircleCollider2D>(player, c => c.radius = 0.25f);
        var rope = Add<LineRenderer>(player, l => l.enabled = false);
        var anchor = Add<SpringJoint2D>(Make("Anchor"));
        Add<Player2D>(player, p => p.anchor = anchor);
        // Each row is an x, y pair for one ring; the four rows give Ring1 to Ring4, rising from y
        // 0 to 7.5.
        float[,] rings = { { 0, 0 }, { 1.5f, 2.5f }, { -1, 5 }, { 0.5f, 7.5f } };
        for (int i = 0; i < rings.GetLength(0); i++) {
            var ring = Sprite("Ring" + (i + 1), null, rings[i, 0], rings[i, 1], "Rotator");
            Add<CircleCollider2D>(ring, c => { c.radius = 0.5f; c.isTrigger = true; });
            // Every ring shares the one anchor joint, the rope line and the player.
            Add<Rotator2D>(ring, r => { r.joint = anchor; r.line = rope; r.player = player.transform; });
            var number = Make("Number" + (i + 1), ring.transform);
            Add<TextMesh>(number);
            // Each ring's number text starts with its MeshRenderer disabled.
            Add<MeshRenderer>(number, m => m.enabled = false);
        }
        Add<CircleCollider2D>(Sprite("Pickup", null, 1, 1.5f, "Pickup"), c => { c.radius = 0.2f; c.isTrigger = true; });
        Add<BoxCollider2D>(Sprite("Blade", null, 3, -1, "Enemy"), b => b.size = new Vector2(1.5f, 0.3f));

        // The pivot floats without gravity. The body one unit below it hangs from it through a
        // ConfigurableJoint, and Player is given both.
        var pivot = Add<Rigidbody>(Make("Pivot", null, 6, 3), r => r.useGravity = false);
        var swing = Make("Body", null, 6, 2);
        Add<Rigidbody>(swing);
        var joint = Add<ConfigurableJoint>(swing, j => j.connectedBody = pivot);
        Add<Player>(swing, p => { p.joint = joint; p.connection = pivot; });
        // A standalone spinner at the pivot's position turns at 90.
        Add<Rotator>(Sprite("Spinner", null, 6, 3), r => r.rotateSpeed = 90);
    }
}
