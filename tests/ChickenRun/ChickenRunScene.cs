/*
 * Builds by hand the objects, components and inspector links that the Chicken Run play scene's
 * scripts look for, so that test classes derived from this one can call Build and then step
 * frames. Build seeds game data and loads the scene, creates the named roots, attaches scripts and
 * wires their fields, and registers prefabs through EngineHost.PutResource so Resources.Load finds
 * them. Only after that does it switch the roots on, so every script wakes with its references
 * already set. Until, Drive and Tap then let a test step the engine, steer the jump key from
 * raycasts, and press quest-dialog buttons, while Steps records the jump and landing messages.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The play scene "Chicken Run" as its scripts find it (by name, path and inspector field), entered at a level with
/// 1000 coins after the level before; Build steps until the quest dialog is up and ready.
/// </summary>
public abstract class ChickenRunScene : GameTest
{
    protected ChickenRun Main;
    protected GameLogic Logic;
    protected QuestDialogs Quest;
    protected PlatformerController Chicken;
    protected PlatformGenerator Course;
    protected TypogenicText2D Lives;
    protected GameObject PauseDialog;

    protected void Build(int level)
    {
        // Set before the scene loads and before any root is switched on, so scripts that read it
        // when they wake see this level.
        LevelConfigManager.sPlayingLevelIndex = level;
        GameData.GetInstance().SetInt("coin", 1000);
        // Reached from the map, so the level before is complete, and with it the abilities it unlocks.
        GameData.GetInstance().SetInt("level_complete", level - 1);
        SceneManager.LoadScene("Chicken Run");
        // One blank texture and two materials serve every texture and material field below;
        // loading by type gives placeholders when no file exists.
        Texture2D tex = Resources.Load<Texture2D>("Chicken Run/blank");
        Material surface = Resources.Load<Material>("Chicken Run/surface"), ground = Resources.Load<Material>("Chicken Run/base");

        // Each root stays off until the SetActive loop at the end of Build, so adding components
        // here does not wake scripts whose fields are still unset.
        GameObject levels = Inactive("Game Level Manager"), coins = Inactive("Coins"), container = Inactive("Game Item Container");
        GameObject screen = Inactive("Screen Item"), canvas = Inactive("Screen Item Canvas"), camera = Inactive("Main Camera");
        GameObject course = Inactive("Platforms"), character = Inactive("Character"), main = Inactive("Main");
        GameObject bar = Inactive("Coin Bar"), logic = Inactive("Game Logic"), quest = Inactive("Quest Dialog");
        GameLevelManager levelManager = levels.AddComponent<GameLevelManager>();
        GameSettingManager settings = levels.AddComponent<GameSettingManager>();
        settings.gameLevelManager = levelManager;
        logic.AddComponent<Timer>();
        logic.AddComponent<AudioSource>();
        logic.AddComponent<AudioController>();
        Logic = logic.AddComponent<GameLogic>();
        Course = course.AddComponent<PlatformGenerator>();
        LevelAttributes attributes = course.AddComponent<LevelAttributes>();
        PlatformItemGenerator items = course.AddComponent<PlatformItemGenerator>();

        GameObject info = Child(screen, "Match Info");
        info.AddComponent<Timer>();
        MatchInfo matchInfo = info.AddComponent<MatchInfo>();
        matchInfo.gameLogic = Logic;
        matchInfo.lifeIcon = new[] { tex };
        // Ten digit textures, all the same blank one: ConvertAll maps each of the ten zeros to
        // tex.
        matchInfo.digit = Array.ConvertAll(new int[10], i => tex);
        matchInfo.warning = tex;
        matchInfo.texItem = new[] { tex, tex };
        Child(screen, "Screen Effect").AddComponent<ScreenEffect>();

        GameObject hud = Ui(canvas, "Match Info New");
        MatchInfoNew matchInfoNew = hud.AddComponent<MatchInfoNew>();
        matchInfoNew.gameLogic = Logic;
        // The nested path Info/Tips/LifeTips/Count is kept in Lives so tests can read the lives
        // count shown.
        Lives = Text(Ui(Ui(Ui(hud, "Info"), "Tips"), "LifeTips"), "Count");
        foreach (string name in new[] { "DeathPosition", "CurrentProgress", "Warning", "ChickenIcon", "MatchProgress" })
            Ui(hud, name);
        Ui(Ui(hud, "RocketProgress"), "energy");
        Text(Ui(hud, "CoinTips"), "Count");
        Text(Ui(hud, "TimeTips"), "Count");

        GameObject background = Child(camera, "Background Manager");
        foreach (string name in new[] { "Sky", "Sun" })
            Child(background, name).AddComponent<MeshRenderer>();
        for (int m = 1; m <= 2; m++)
        {
            GameObject mountain = Child(background, "Mountain " + m);
            for (int p = 1; p <= 3; p++)
                Child(mountain, "Part " + p).AddComponent<MeshRenderer>();
        }
        BackgroundManager backgroundManager = background.AddComponent<BackgroundManager>();
        backgroundManager.themes = new[] { new BackgroundTheme { floatingIdx = -1 } };
        backgroundManager.texSun = backgroundManager.texCloud = new[] { tex };
        backgroundManager.cloudPrefab = Prefab("Cloud");
        backgroundManager.cloudPrefab.AddComponent<MeshRenderer>();
        backgroundManager.mtlPlatformSurface = surface;
        backgroundManager.mtlPlatformBase = ground;

        character.tag = "Player";
        character.AddComponent<CharacterController>();
        character.AddComponent<Timer>();
        character.AddComponent<CameraTargetAttributes>();
        character.AddComponent<PlatformerPlayerAnimation>();
        character.AddComponent<Steps>();
        Child(character, "Models");
        GameObject effect = Child(character, "Effect");
        foreach (string name in new[] { "Trail", "In Air", "Platform Dust", "Speed Line", "Power Up", "Power Up Start", "Booster" })
            Child(effect, name).AddComponent<ParticleEmitter>();
        foreach (string name in new[] { "Sub 1", "Sub 2" })
            Child(effect.transform.Find("Power Up Start").gameObject, name).AddComponent<ParticleEmitter>();
        Chicken = character.AddComponent<PlatformerController>();
        Chicken.movement = new PlatformerControllerMovement();
        Chicken.gameLogic = Logic;
        Chicken.platformGenerator = Course;
        Chicken.matchInfo = matchInfo;
        Chicken.matchInfoNew = matchInfoNew;

        Course.gameLogic = items.gameLogic = Logic;
        Course.gameLevelManager = levelManager;
        Course.levelAttributes = attributes;
        Course.platformItemGenerator = items;
        Course.characterPosition = character.transform;
        // Index 0 is left null; indexes 1 to 3 are flat, falling and rising tiles with a rise of
        // 0, -2 and 2 over a 6-unit advance.
        Course.platformTypePrefabs = new[] { null, Tile("Flat", 0), Tile("Slope Down", -2), Tile("Slope Up", 2) };
        Course.platformContainerPrefabs = Prefab("Platform");
        Course.coinPrefabs = Prefab("Coin");
        GameObject coinBody = Child(Course.coinPrefabs, "Body");
        coinBody.AddComponent<Coin>();
        coinBody.AddComponent<BoxCollider>().isTrigger = true;
        attributes.platformGenerator = Course;
        items.boosterPrefab = Prefab("Booster");
        items.boosterPrefab.AddComponent<PlatformItemInfo>();
        // The booster's trigger box is 2 high and centred 1 up, so it spans y from 0 to 2 above
        // the prefab's origin.
        BoxCollider booster = items.boosterPrefab.AddComponent<BoxCollider>();
        booster.isTrigger = true;
        booster.center = new Vector3(0, 1, 0);
        booster.size = new Vector3(1, 2, 1);

        // A full path is given, so Prefab registers it under that path as is instead of under
        // "Chicken Run/".
        GameObject prop = Prefab("UIRes/ChickenRun/Dialog/QuestDialog/prop");
        prop.AddComponent<Image>();
        Text(prop, "title");
        Child(Child(prop, "CheckBox"), "Check");
        GameObject tips = Child(prop, "Tips");
        Child(tips, "Coin");
        Text(tips, "Price");
        Quest = quest.AddComponent<QuestDialogs>();
        GameObject body = Child(quest, "body");
        Child(body, "GameProps");
        Text(Child(Child(body, "StarsCondition"), "ThreeStars"), "condition_text");

        PauseDialog = Inactive("Game Pause Dialog");
        PauseDialog.AddComponent<GamePauseDialog>().gameLogic = Logic;
        GameObject complete = Inactive("Complete Dialog");
        CompleteDialog completeDialog = complete.AddComponent<CompleteDialog>();
        completeDialog.gameLogic = Logic;
        completeDialog.gameLevelManager = levelManager;
        foreach (string name in new[] { "CompleteScoreData", "CompleteTimeData", "CompleteDialogTitle" })
        {
            GameObject data = Child(complete, name);
            Text(data, "Best");
            Text(data, "This");
        }
        GameObject stars = Child(complete, "CompleteStars");
        GameObject particles = Child(Child(Child(Child(Child(complete, "body"), "ParticleCamera"), "Canvas"), "GameCompleteParticles"), "particle_star");
        for (int i = 0; i < 3; i++)
        {
            GameObject star = Child(stars, "Star");
            Child(star, "Off");
            Child(star, "On");
            Child(particles, "Particle");
        }
        GameObject rewards = Child(Child(complete, "CompleteReward"), "Content");
        foreach (string name in new[] { "RewardCoins", "RewardGems", "RewardDiamon" })
        {
            GameObject reward = Child(rewards, name);
            Ui(reward, "Icon").AddComponent<Image>();
            Text(reward, "Count");
        }
        Child(complete, "NewBest");
        Child(complete, "tv_icon");
        GameObject fail = Prefab("Fail Dialog");
        fail.AddComponent<FailDialog>();
        Child(Child(Child(fail, "body"), "content"), "icon").AddComponent<Image>();
        GameObject saveMe = Prefab("Game Over Dialog");
        saveMe.AddComponent<GameOverDialog>().timeText = Text(saveMe, "Time").gameObject;
        Child(Child(Child(saveMe, "body"), "TopProgress"), "Progress").AddComponent<Image>();

        main.AddComponent<DialogManager>().m_dialogs = new[] { quest, PauseDialog, complete };
        DialogManagerNew dialogs = main.AddComponent<DialogManagerNew>();
        dialogs.m_DialogCanvas = Child(main, "Dialog Canvas");
        Main = main.AddComponent<ChickenRun>();
        Main.mDialogManager = dialogs;
        Main.mtlPlatformSurface = surface;
        Main.mtlPlatformBase = ground;
        // Eight slots, of which only 0, the game-over index and the fail index are filled; the
        // others stay null.
        Main.dialogs = new GameObject[8];
        Main.dialogs[0] = quest;
        Main.dialogs[ChickenRun.GAME_OVER_DIALOG_INDEX] = saveMe;
        Main.dialogs[ChickenRun.FAIL_DIALOG_INDEX] = fail;
        bar.AddComponent<StatusBar>();

        GameObject homeEnd = Prefab("Home End");
        homeEnd.AddComponent<HomeEnd>();
        Logic.gameItemPrefabs = new[] { homeEnd };
        Logic.gameLevelManager = levelManager;
        Logic.gameSettingManager = settings;
        Logic.levelAttributes = attributes;
        Logic.character = character;
        Logic.platformGenerator = Course;
        Logic.platformItemGenerator = items;
        // The code's home point (3,1) lies below the course, where the code counts a fall at once: the scene's lies on the start.
        Logic.characterHomePoint = Logic.characterRenewPoint;
        // The start ground, from behind the renew point to the course's start, where the generated platforms begin.
        BoxCollider start = new GameObject("Start").AddComponent<BoxCollider>();
        // Centre x minus 20 with width 40 spans x from platformStartPoint.x - 40 to
        // platformStartPoint.x; centre y minus 1 with height 2 puts the top face level with
        // platformStartPoint.y, so the ground meets the first generated platform.
        start.center = new Vector3(Logic.platformStartPoint.x - 20, Logic.platformStartPoint.y - 1, 0);
        start.size = new Vector3(40, 2, 6);

        // The quest, pause and complete dialogs are not in this list, so they stay off here.
        foreach (GameObject root in new[] { levels, coins, container, screen, canvas, camera, course, character, main, bar, logic })
            root.SetActive(true);
        // Steps two frames so the newly active scripts run their start-up before the test goes on.
        Frames(2);
    }

    protected static GameObject Prefab(string path)
    {
        // The name is the last path segment, and a bare name is registered under "Chicken Run/",
        // so Prefab("Coin") answers Resources.Load("Chicken Run/Coin").
        GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
        EngineHost.PutResource(path.Contains("/") ? path : "Chicken Run/" + path, go);
        return go;
    }

    /// <summary>A platform tile ends at its position, one advance (6 across, rise up or down) after where it begins;
    /// its box is 2 deep under the surface between the two.</summary>
    static GameObject Tile(string name, float rise)
    {
        GameObject tile = Prefab(name);
        // For rise 2 the length is √(36 + 4) ≈ 6.32 and the tilt is atan2(2, 6) ≈ 18.4°; a flat
        // tile gives 6 and 0°.
        float length = (float)Math.Sqrt(36 + rise * rise);
        tile.transform.localEulerAngles = new Vector3(0, 0, (float)Math.Atan2(rise, 6) * Mathf.Rad2Deg);
        BoxCollider box = tile.AddComponent<BoxCollider>();
        // The centre is half a length back along the tilted local x and 1 below, so the box runs
        // from where the tile begins to its position, with its top on the surface.
        box.center = new Vector3(-length / 2, -1, 0);
        box.size = new Vector3(length, 2, 6);
        return tile;
    }

    protected static GameObject Ui(GameObject parent, string name)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        // With worldPositionStays false the new RectTransform keeps its local zero position under
        // the parent.
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    protected static TypogenicText2D Text(GameObject parent, string name)
    {
        return Ui(parent, name).AddComponent<TypogenicText2D>();
    }

    protected void Tap(string button)
    {
        // The button is told apart only by the new object's name.
        Quest.OnClick(new GameObject(button));
    }

    protected static GameObject Shown(string dialog)
    {
        return GameObject.Find(dialog + "(Clone)");
    }

    /// <summary>Steps frames (at most 40 s) until done, running each before every frame.</summary>
    protected static void Until(Func<bool> done, Action each = null)
    {
        // 1200 frames is the 40-second cap at 1/30 s a frame. each runs before the step, so a key
        // it sets applies to the frame being stepped, and the final assert fails the test if done
        // never turns true.
        for (int i = 0; i < 1200 && !done(); i++)
        {
            each?.Invoke();
            EngineHost.Step();
        }
        Assert.True(done());
    }

    /// <summary>
    /// Flips on every frame the falling test holds, so the key goes down and up in turn and every
    /// second frame is a fresh press.
    /// </summary>
    bool mRepress;

    /// <summary>The jump key as a player works it: held from before a gap until there is ground ahead again, and
    /// pressed anew while falling where no ground lies ahead below.</summary>
    protected void Drive()
    {
        Vector3 p = Chicken.transform.position;
        // The ray is cast from 2 ahead and 3 above the chicken; missing ground there means a gap
        // ahead, so jump is held.
        bool jump = !Ground(p.x + 2, p.y + 3);
        // Falling with no ground below a point 2 ahead and 1 under the chicken: jump alternates so
        // that GetKeyDown sees a new press every other frame.
        if (!Chicken.IsGrounded() && Chicken.GetVelocity().y < 0 && !Ground(p.x + 2, p.y - 1))
            jump = mRepress = !mRepress;
        EngineHost.SetKey(KeyCode.Space, jump);
    }

    static bool Ground(float x, float y)
    {
        // The hit itself is discarded; only whether the downward ray strikes anything counts.
        return Physics.Raycast(new Ray { origin = new Vector3(x, y, 0), direction = new Vector3(0, -1, 0) }, out RaycastHit hit);
    }

    /// <summary>The jumps (J) and landings (L) that the character's messages tell, in order.</summary>
    protected class Steps : MonoBehaviour
    {
        /// <summary>
        /// Letters are appended in call order, so "JLJL" is two jumps, each followed by a landing.
        /// </summary>
        public string told = "";
        public void DidJump() { told += "J"; }
        public void DidLand() { told += "L"; }
    }
}
