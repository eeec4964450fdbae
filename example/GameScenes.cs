// Host (stands in for Unity's player): the two scenes, built in code.
using Dalmevan.Sauce.Internal.Ads;
using TORVEVIK.UnityToolkit;
using TORVEVIK.UnityToolkit.ABTests;
using TORVEVIK.UnityToolkit.Localization;
using TORVEVIK.UnityToolkit.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vuforia;
using static Example.Build;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// The game's two scenes, built in code as Unity's player loads them from its scene files:
    /// "Loading" (the splash) and "MainScene" (every controller, the world, the menus, the assets).
    /// </summary>
    public static class GameScenes
    {
        public static void Register()
        {
            // Layer numbers are shared: the ground goes on 8 below, and the ball prefab in Data
            // uses 10.
            LayerMask.SetLayerName(8, "BG");
            LayerMask.SetLayerName(9, "AR");
            // The project's collision matrix: balls pass through each other.
            LayerMask.SetLayerName(10, "Ball");
            Physics.IgnoreLayerCollision(10, 10);
            EngineHost.RegisterScene("Loading", BuildLoading);
            // A fresh MainScene on each load, so no field carries over from an earlier build.
            EngineHost.RegisterScene("MainScene", () => new MainScene().Build());
        }

        public static void BuildLoading()
        {
            Txt("Title", Root("LoadingCanvas", default, true), "Loading...");
            Add<LoadingScene>(Root("Loading"));
            ActivateRoots();
        }
    }

    /// <summary>MainScene: assets and prefabs (under an inactive root), the world, the systems, the UI.</summary>
    public class MainScene
    {
        GameObject prefabRoot;
        Data data;
        Camera cam;
        Transform coreT;
        AppController app;
        CoreController core;
        SavedDataController saved;

        public void Build()
        {
            // The root is made inactive before Data fills it, so every prefab beneath it is
            // inactive in the hierarchy and its components do not run in the scene.
            prefabRoot = new GameObject("Prefabs");
            prefabRoot.SetActive(false);
            data = new Data(prefabRoot.transform);

            // World
            cam = Add<Camera>(Root("Main Camera", new Vector3(0, 3, -6)));
            // The same pose as the AR camera in Data.AR and the throw origin in BuildCore: (0, 3,
            // -6), tilted 8 degrees.
            cam.fieldOfView = 60;
            cam.gameObject.tag = "MainCamera";
            cam.transform.rotation = Quaternion.Euler(8, 0, 0);
            var camAnim = Add<Animator>(cam);
            var light = Add<Light>(Root("Directional Light", new Vector3(0, 10, 0)));
            // Centred at z 8, the depth where every section's target group sits.
            var ground = Root("Ground", new Vector3(0, -0.5f, 8));
            ground.layer = 8;
            Add<MeshRenderer>(ground);
            Add<AmbianceGround>(ground);
            var fall = Root("FallZone", new Vector3(0, -8, 8));
            var fallBox = Add<BoxCollider>(fall);
            fallBox.isTrigger = true;
            // The trigger spans x -50 to 50, y -9 to -7 and z -42 to 58 around (0, -8, 8).
            fallBox.size = new Vector3(100, 2, 100);
            Add<FallZone>(fall);
            // Must run before the systems. ARDirector, the app and InputController take the core
            // field it sets, and would get null otherwise.
            BuildCore(camAnim);

            // Systems
            Add<BannerBackground>(Txt("BannerBackground", Root("BannerCanvas", default, true), "[ad banner]"));
            app = Add<AppController>(Root("AppController"));
            saved = Add<SavedDataController>(Root("SavedData"));
            // One conf serves both platforms.
            var social = Add<SocialController>(Root("Social"), "androidConf", data.social, "iosConf", data.social);
            var days = Add<ConsecutiveDaysOfPlayController>(Root("DaysOfPlay"), "savedDataController", saved);
            var ach = Add<CTAchievementsController>(Root("Achievements"), "appController", app, "daysOfPlayController", days, "def", data.achievements);
            var events = Add<ChallengeEventsController>(Root("ChallengeEvents"), "savedDataController", saved, "metaDef", data.meta);
            var ar = Add<ARDirector>(Root("ARDirector"), "controllerPrefab", data.arController, "core", core,
                "followingCamTransform", cam.transform, "followingCam", cam);
            // The app is wired only once the controllers it refers to exist, including ar, which
            // itself needs core.
            Set(app, "coreGame", core, "savedDataController", saved, "socialController", social, "achievementsController", ach,
                "metaDef", data.meta, "arDirector", ar, "challengeEventsController", events);
            Add<AmbianceController>(Root("Ambiance"), "dirLight", light, "ballMatRef", Mat("Ball"), "extraBallMatRef", Mat("ExtraBall"),
                "canonMatRef", Mat("Canon"), "targetMatRef", Mat("Target"), "targetsMatCount", 4, "targetsMatMinY", 0f, "targetsMatMaxY", 4f,
                "glassTargetMatRef", Mat("Glass"), "groundMatRef", Mat("Ground"), "wallMatRef", Mat("Wall"), "skyMatRef", Mat("Sky"),
                "horizonMatRef", Mat("Horizon"), "specialMatRef", Mat("Special"),
                "specialsMatRef", A(new AmbianceController.SpecialMatDef { id = "water", materialRef = Mat("Water") }),
                "app", app, "spawnCont", Root("AmbianceProps").transform, "arSkin", data.arSkin);
            var creative = Add<CreativeAppController>(Root("CreativeApp"), "app", app);
            Add<ABFeaturesController>(Root("ABFeatures"), "def", data.features);
            var audio = Add<AudioManager>(Root("Audio"));
            Add<AppSettings>(Root("AppSettings"), "savedDataController", saved, "audioManager", audio);
            Add<LocalizationManager>(Root("Localization"));
            Add<SdkManager>(Root("SdkManager"));
            Add<AnalyticsController>(Root("Analytics"), "app", app);
            Add<InputController>(Root("Input"), "core", core);
            Add<UmengAndroidLifeCycleCallBack>(Root("UmengLifeCycle"));

            // Needs app, ar and creative to exist already.
            BuildUI(ar, creative);
            // The last step, after every root and reference is in place.
            ActivateRoots();
        }

        void BuildCore(Animator camAnim)
        {
            var c = Root("Core");
            coreT = c.transform;
            GameObject[] Balls(string name, Object parent)
            {
                var g = new GameObject[3];
                for (int i = 0; i < 3; i++)
                {
                    g[i] = Obj(name + i, parent, new Vector3(i * 0.3f, 0, 0));
                }
                return g;
            }
            var crate = Obj("BallCrate", c, new Vector3(-1.5f, 1, -4));
            var extraCrate = Obj("ExtraCrate", c, new Vector3(1.5f, 1, -4));
            var extraCrateRight = Obj("ExtraCrateRight", c, new Vector3(-1.5f, 1, -3));
            var fire = Obj("FireMode", c, new Vector3(0, 1.5f, -4.5f));
            Add<Animator>(fire);
            Add<ParticleSystem>(Obj("Flames", fire));
            Add<CurrencySpawner>(Obj("CurrencySpawner", c, new Vector3(0, 1, 7)), "minSpeed", 3f, "maxSpeed", 5f, "initDelay", 0.3f,
                "spawnDelay", 0.05f, "randomDeltaMax", new Vector3(0.5f, 0, 0.5f), "randomAddRotMax", new Vector3(10, 10, 0));
            // endSectionFx and endLevelFx share one effect, as do shootFx and shootFx2. ShootFx
            // and CanonBefore sit at the same point, (0, 2, -5).
            core = Add<CoreController>(c, "coreDef", data.core, "instanceCont", Obj("Instances", c).transform,
                "throwOrigin", Obj("ThrowOrigin", c, new Vector3(0, 3, -6)).transform,
                "camAnimator", camAnim, "cam", cam, "canonCont", Obj("CanonCont", c),
                "endSectionFx", data.fxEnd, "endLevelFx", data.fxEnd, "shootFx", data.fxShoot, "shootFx2", data.fxShoot,
                "fxShootCont", Obj("ShootFx", c, new Vector3(0, 2, -5)).transform, "CanonBefore", Obj("CanonBefore", c, new Vector3(0, 2, -5)).transform,
                "ballsInCrate", Obj("BallsInCrate", crate), "ballList", Balls("Ball", crate),
                "rightChestDefault", extraCrate, "extraBallsInCrate", Obj("ExtraBallsInCrate", extraCrate), "extraBallList", Balls("Extra", extraCrate),
                "fireMode", Add<FireMode>(fire),
                "defaultCanonPos", Obj("CanonPos", c, new Vector3(0, 1.5f, -5)).transform,
                "rightCanonPos", Obj("CanonPosRight", c, new Vector3(2, 1.5f, -5)).transform,
                "rightCanonthrowOrigin", Obj("ThrowOriginRight", c, new Vector3(1, 3, -6)).transform,
                "rightCanonExtraChest", extraCrateRight.transform, "rightChestRightCanon", extraCrateRight,
                "extraBallListRightCanon", Balls("ExtraR", extraCrateRight));
        }

        void BuildUI(ARDirector ar, CreativeAppController creative)
        {
            var ui = Root("UI", default, true);
            var root = Add<UIRootController>(ui);
            Add<UIMenusController>(ui);
            T Menu<T>(string name, Object parent, bool active) where T : UIMenuBase
            {
                var g = Ui(name, parent, active);
                Add<Animator>(g);
                return Add<T>(g);
            }
            TextWrapper Tw(string name, Object parent, string text = "") => Add<TextWrapper>(Txt(name, parent, text));
            UIIncrementableCounter Cnt(string name, Object parent) => Add<UIIncrementableCounter>(Txt(name, parent, "0"));
            var hud = Ui("Hud", ui);
            var currency = Ui("Currency", hud);
            Add<UIHud>(hud, "app", app, "currencies", Cnt("Coins", currency), "currencyCont", currency);

            // Main menu and its settings panel
            var mm = Menu<UIMainMenu>("MainMenu", ui, true);
            var settings = Ui("SettingsPanel", mm);
            var skinsBtn = Btn("Skins", mm, mm.OpenSkins);
            var mapBtn = Btn("Map", mm, mm.OpenSagaMenu);
            var lb = Btn("Leaderboard", mm, mm.ShowLeaderboard);
            Btn("Play", mm, mm.StartGame);
            Btn("Settings", mm, mm.ToggleMenu);
            var skinGauge = Ui("Gauge", skinsBtn).AddComponent<Image>();
            // The skins gauge starts empty.
            skinGauge.fillAmount = 0;

            // Core game HUD
            var cg = Menu<UICoreGame>("CoreGame", ui, false);
            var confirm = Menu<UIConfirmPopup>("ConfirmBack", cg, false);
            Txt("Question", confirm, "Quit this level?");
            FireModeButton FireBtn(string name)
            {
                var b = Btn(name, cg);
                var gauge = Ui("Gauge", b).AddComponent<Image>();
                return Add<FireModeButton>(b, "gauge", Add<UIIncrementableGauge>(gauge), "anim", Add<Animator>(b), "button", b,
                    "tuto", Txt("Tuto", b, "Tap to fire!").gameObject, "blockingTuto", Ui("BlockingTuto", cg));
            }
            var back = Btn("Back", cg, cg.QuitGame);
            var bossHp = Ui("BossHp", cg);
            var bossFill = Ui("Fill", bossHp).AddComponent<Image>();
            var sections = Ui("Sections", cg);
            var spawn = Ui("Spawn", cg);
            var mask = Ui("EndGameMask", cg);
            var addBtn = Btn("AddBalls", cg, null, "+2 balls (video)");
            Set(cg, "maxBallCount", Cnt("MaxBalls", cg), "ballCount", Cnt("Balls", cg), "extraBallCount", Cnt("ExtraBalls", cg),
                "unlimitedBalls", Txt("UnlimitedBalls", cg, "Unlimited balls").gameObject, "score", Cnt("Score", cg),
                "ballCountAnimator", Add<Animator>(Ui("BallCountAnim", cg)), "playerLevel", Cnt("Level", cg), "playerLevelNext", Cnt("NextLevel", cg),
                "challengeTitle", Tw("ChallengeTitle", cg), "challengeComplete", Txt("ChallengeComplete", cg, "Complete the challenge").gameObject,
                "bossHP", Add<UIBossHp>(bossHp, "fill", bossFill, "label", Txt("BossLife", bossHp, "")),
                "spawnContainer", spawn.GetComponent<RectTransform>(), "sectionCont", sections.GetComponent<RectTransform>(),
                "sectionSlotPrefab", data.slot, "bossSectionSlotPrefab", data.bossSlot, "bonusSectionSlotPrefab", data.bonusSlot,
                "levelClearedPrefab", LevelCleared("LevelCleared", false), "levelClearedCurrencyPrefab", LevelCleared("LevelClearedCurrency", true),
                "outOfBallsLbl", Txt("OutOfBalls", cg, "Out of balls!").gameObject,
                "bossPrefab", Popup("BossIncoming", "BOSS!"), "bonusStagePrefab", Popup("BonusStage", "BONUS STAGE!"),
                "niceMessages", new[] { "NICE_0", "NICE_1", "NICE_2", "NICE_3" }, "nicePrefab", Popup("Nice", null, true), "levelStartPrefab", Popup("LevelStart", "LEVEL", true),
                "scorePrefab", Popup("ScorePop", "+", true), "poppingScoreDelta", 0.5f,
                "sectionTimer", Tw("SectionTimer", cg), "levelTitle", Tw("LevelTitle", cg), "defaultLevelTitleLoc", "LEVEL_TITLE",
                "backNotif", Ui("Notif", back), "confirmBack", confirm,
                "shootTuto", Txt("ShootTuto", cg, "Tap a target to throw").gameObject, "shootTutoReappearDelay", 3f,
                "machineGunTuto", Txt("MachineGunTuto", cg, "Machine gun! Tap fast").gameObject,
                "endGameTimer", Tw("EndGameTimer", cg), "endGameMask", mask.GetComponent<RectTransform>(), "maskImage", mask.AddComponent<Image>(),
                "maskEndColor", Color.red, "maskStartColor", Color.white, "endGameMaskFullSize", 1000f,
                "fireModeButtonA", FireBtn("FireMode"), "fireModeButtonNoExtra", FireBtn("FireModeNoExtra"),
                "addCountButton", Add<AddCountButton>(addBtn, "button", addBtn));
            // The confirm popup's buttons are set without click actions here.
            Set(confirm, "confirmButton", Btn("Confirm", confirm), "cancelButton", Btn("Cancel", confirm));

            // Game over
            var gameOver = Menu<UIGameOver>("GameOver", ui, false);
            var continueBtn = Btn("Continue", gameOver, gameOver.Continue, "Continue (video)");
            var gauge = Ui("ContinueGauge", continueBtn).AddComponent<Image>();
            Set(gameOver, "scoreCounter", Cnt("Score", gameOver), "levelCounter", Cnt("Level", gameOver), "best", Txt("Best", gameOver, "Best!").gameObject,
                "continueBtn", continueBtn.gameObject, "continueGauge", gauge, "continueBallCount", Cnt("ContinueBalls", continueBtn),
                "continueTimer", Cnt("ContinueTimer", continueBtn), "retryButton", Btn("Retry", gameOver, gameOver.Retry).gameObject, "rewardReasonTxt", "continue");

            // Skins: both panels and the locked-skin popup
            var skins = Menu<UISkinsSelection>("SkinsSelection", ui, false);
            var locked = Menu<UILockedSkin>("LockedSkin", ui, false);
            var buy = Ui("Purchase", locked);
            // One description per achievement type, casting 0 to 7. This relies on
            // CTAchievementType's members running 0 to 7, matching the eight types in Data's
            // achievement list.
            var descs = new object[8];
            for (int i = 0; i < 8; i++)
            {
                // The key is "ACH_" plus the member's name, so renaming a member changes its key.
                descs[i] = new UILockedSkin.DescriptionByAchievementType { type = (CTAchievementType)i, locKey = "ACH_" + (CTAchievementType)i };
            }
            Set(locked, "thumb", Ui("Thumb", locked).AddComponent<Image>(), "caption", Tw("Caption", locked), "ratio", Tw("Ratio", locked),
                "descByType", descs, "achievementCont", Ui("Progress", locked), "purchaseCont", buy, "purchaseCost", Cnt("Cost", buy));
            Btn("Buy", buy, locked.Purchase);
            Btn("Close", locked, locked.Hide);
            // Only the ambiance panel adds a random slot, and neither adds empty slots.
            T Panel<T>(string name, Button tab, Component slot, bool random) where T : UISkinsSubPanelBase
            {
                var g = Ui(name, skins);
                return Add<T>(g, "slotPrefab", slot, "cont", Ui("Slots", g).transform, "lockedSkinPopup", locked,
                    "buttonNotif", Ui("Notif", tab), "buttonAnim", Add<Animator>(tab), "countText", Tw("Count", g),
                    "countLocKey", "SKINS_COUNT", "addRandomSlot", random, "addEmptySlots", 0);
            }
            var canonTab = Btn("CanonsTab", skins);
            var ambTab = Btn("AmbiancesTab", skins);
            var canonPanel = Panel<UICanonSkinsPanel>("CanonPanel", canonTab, data.canonSlot, false);
            var ambPanel = Panel<UIAmbiancesSkinsPanel>("AmbiancePanel", ambTab, data.ambSlot, true);
            // Each tab opens its own panel. The lambdas capture the panels built just above.
            EngineHost.AddPersistentListener(canonTab.onClick, () => skins.OpenPanel(canonPanel));
            EngineHost.AddPersistentListener(ambTab.onClick, () => skins.OpenPanel(ambPanel));
            Btn("Close", skins, skins.Hide);
            Set(skins, "ambianceSkinsButton", ambTab.gameObject);
            var notif = Ui("SkinNotif", ui);
            var canonTitle = Txt("CanonTitle", notif, "New cannon!").gameObject;
            var ambTitle = Txt("AmbianceTitle", notif, "New ambiance!").gameObject;
            // Both titles start hidden.
            canonTitle.SetActive(false);
            ambTitle.SetActive(false);
            Add<UISkinNotif>(notif, "app", app, "canonTitle", canonTitle, "ambianceTitle", ambTitle, "thumb", notif.AddComponent<Image>(), "animator", Add<Animator>(notif));

            // Saga map with the challenge button, and the challenge popup
            var popup = Menu<UIChallengeEventsPopup>("ChallengePopup", ui, false);
            Set(popup, "title", Add<LocalizedText>(Txt("Title", popup, "")), "description", Add<LocalizedText>(Txt("Description", popup, "")),
                "icon", Ui("Icon", popup).AddComponent<Image>(), "playButton", Btn("Play", popup));
            Btn("Close", popup, popup.Hide);
            var map = Menu<UISagaMapMenu>("SagaMap", ui, false);
            var view = Ui("View", map);
            // A 1080 x 1920 view, matching the refWidth of 1080 given to the saga map.
            view.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
            var chBtn = Btn("ChallengeButton", map);
            var chal = Add<UIChallengeEventsButton>(chBtn, "anim", Add<Animator>(chBtn), "timer", Tw("Timer", chBtn), "icon", Ui("Icon", chBtn).AddComponent<Image>(),
                "notif", Ui("Notif", chBtn), "confirmPopup", popup, "tuto", Txt("Tuto", chBtn, "New challenge!").gameObject);
            EngineHost.AddPersistentListener(chBtn.onClick, chal.StartEvent);
            Set(map, "map", Add<UISagaMap>(view, "container", Ui("Container", view).GetComponent<RectTransform>(), "levelsBefore", 2, "levelsAfter", 5,
                "refWidth", 1080f, "container1", Ui("Levels", view).GetComponent<RectTransform>(), "buttonPrefab1", data.levelButton),
                "challengeEventButton", chal);
            Btn("Close", map, map.Hide);
            // Set late because it refers to the skins panel and saga map built above, and to
            // buttons inside the settings panel.
            Set(mm, "version", Tw("Version", mm), "level", Cnt("Level", mm), "bestScore", Cnt("BestScore", mm),
                "noAds", Btn("NoAds", mm, app.PurchasePremium).gameObject, "restorePurchase", Btn("Restore", settings, app.RestorePurchases).gameObject,
                "vibrationToggle", Tog("Vibration", settings, mm.ToggleVibrate), "soundsToggle", Tog("Sound", settings, mm.ToggleAudio),
                "gdprButton", Btn("Gdpr", settings, mm.ShowGdpr).gameObject, "settingsMenuAnim", Add<Animator>(settings),
                "leaderboardButton", lb.gameObject, "skinsSelection", skins, "skinButtonGauge", skinGauge, "skinButtonNotif", Ui("Notif", skinsBtn),
                "sagaMapMenu", map, "sagaMapBtn", mapBtn.gameObject, "sagaMapNotif", Ui("Notif", mapBtn));

            // AR layer and its help popup, banner background
            var arLayer = Ui("ArLayer", ui);
            var arHelp = Menu<UIMenu>("ArHelpPopup", ui, false);
            Txt("Text", arHelp, "Point the camera at a flat surface");
            Btn("Close", arHelp, arHelp.Hide);
            var arl = Add<UIArLayer>(arLayer, "appController", app, "arNotFound", Txt("ArNotFound", arLayer, "Surface lost: move the phone").gameObject,
                "arHelpPopup", arHelp);
            // Made after arl exists, since its click is bound to arl.ArHelp.
            Set(arl, "arHelpButton", Btn("ArHelp", arLayer, arl.ArHelp).gameObject);
            Tog("ArToggle", arLayer, arl.ToggleAr);
            var bbg = Ui("BannerBG", ui);
            Add<UIBannerBG>(bbg, "targetDefault", Ui("Default", bbg).GetComponent<RectTransform>(),
                "targetIphoneX", Ui("IphoneX", bbg).GetComponent<RectTransform>(), "app", app);
            // The root controller is wired once all four menus exist.
            Set(root, "appController", app, "mainMenu", mm, "coreGame", cg, "gameOver", gameOver, "sagaMap", map);
            BuildDebug(ui, creative, sections, spawn);
        }

        void BuildDebug(GameObject ui, CreativeAppController creative, GameObject sections, GameObject spawn)
        {
            var dc = Root("DebugCanvas", default, true);
            // The finger tracking, the debug panel and the search results start inactive, while
            // the toggle button stays visible.
            var finger = Ui("FingerTracking", dc, false);
            Add<DebugFingerTracking>(finger, "rect", Ui("Finger", finger).GetComponent<RectTransform>());
            var panel = Ui("DebugPanel", dc, false);
            var results = Add<UIMenu>(Ui("SearchResults", dc, false));
            var list = Ui("List", results);
            Btn("Close", results, results.Hide);
            var dbg = panel.AddComponent<UIDebug>();
            var toggleBtn = Btn("DebugToggle", dc);
            var toggle = Add<UIDebugToggle>(toggleBtn, "button", toggleBtn, "debugPanel", dbg);
            // These look children up by name: "CanonCont", "BallCrate" and "ExtraCrate" from
            // BuildCore, and "CoreGame/Balls" from BuildUI. Find returns null for a missing name,
            // and reading .gameObject from that throws.
            Set(dbg, "app", app, "canon", coreT.Find("CanonCont").gameObject, "chests", A(coreT.Find("BallCrate").gameObject, coreT.Find("ExtraCrate").gameObject),
                "uiObject", ui, "uiProgressionBar", sections, "uiPopping", spawn, "uiBallCount", ui.transform.Find("CoreGame/Balls").gameObject,
                "fingerTrackingObject", finger, "debugToggle", toggle, "cam", cam, "creativeApp", creative,
                "sectionInput", Ui("SectionInput", panel).AddComponent<InputField>(), "bgHex", Ui("BgHex", panel).AddComponent<InputField>(),
                "bgColorImg", Ui("BgColor", panel).AddComponent<Image>(), "infos", Add<TextWrapper>(Txt("Infos", panel, "")),
                "allAmbiances", data.allAmbiances, "creativeAppOn", Txt("CreativeOn", panel, "Creative: on").gameObject,
                "creativeAppOff", Txt("CreativeOff", panel, "Creative: off").gameObject,
                "searchResultList", list.transform, "searchResultMenu", results, "searchResultButtonPrefab", data.resultButton);
            Btn("Cohorts", panel, dbg.OpenAbCohorts);
            Btn("Ambiances", panel, dbg.OpenAmbiances);
            Btn("BallSkins", panel, dbg.OpenCABalls);
            Btn("BallPrefabs", panel, dbg.OpenCABallsPrefabs);
            Btn("TargetSkins", panel, dbg.OpenCATargetTextures);
            // Passes the shared shoot effect, the same FX the core game uses for shootFx.
            Btn("ShootSound", panel, () => dbg.OpenSfxOverride(data.fxShoot));
            Btn("SearchSection", panel, dbg.SearchSection);
            Btn("UpdateInfo", panel, dbg.UpdateInfo);
            Btn("Rich", panel, app.Rich);
            Btn("Poor", panel, app.Poor);
            Btn("ResetData", panel, app.ResetData);
            Btn("NextLevel", panel, app.DebugNextLevel);
            Btn("UnlockAll", panel, app.UnlockAllAchievements);
            Btn("TestRewarded", panel, app.TestRewarded);
            Btn("DisablePremium", panel, app.DisablePremium);
            Btn("TestBombBall", panel, core.TestNextExploding);
            Btn("TestMachineGun", panel, core.TestMachineGun);
            // These bind app.challengeEventsController's methods when the button is made, so the
            // controller must already be set on app, or the binding throws. The lambda below reads
            // it only on click.
            Btn("EventUndone", panel, app.challengeEventsController.SetCurrentEventUndone);
            Btn("EventResetTimer", panel, app.challengeEventsController.ResetCurrentEventTimer);
            Btn("NextEventIn10s", panel, () => app.challengeEventsController.NextEventIn(10));
            Tog("ShowUI", panel, dbg.ToggleUi, true);
            Tog("ShowProgression", panel, dbg.ToggleUiProgression, true);
            Tog("ShowCanon", panel, dbg.ToggleCanon, true);
            Tog("ShowChests", panel, dbg.ToggleChest, true);
            Tog("ShowPopping", panel, dbg.ToggleuiPopping, true);
            Tog("ShowBallCount", panel, dbg.ToggleuiBallCount, true);
            Tog("ShowDebugToggle", panel, dbg.ToggleToggleVisible, true);
            Tog("FingerTracking", panel, dbg.ToggleFingerTracking);
            Tog("ForceFireMode", panel, dbg.ToggleForceFireMode);
            Tog("CanonCharge", panel, dbg.ToggleCanonCharge);
            Tog("InfiniteBalls", panel, dbg.ToggleCheatInfinite);
            Tog("HideBackground", panel, dbg.ToggleHideBg);
            // Closing only deactivates the panel.
            Btn("Close", panel, () => panel.SetActive(false));
        }

        /// <summary>The level-cleared screen prefab: its buttons bound by persistent calls.</summary>
        UILevelCleared LevelCleared(string name, bool currency)
        {
            var g = Ui(name, prefabRoot);
            var lc = Add<UILevelCleared>(g, "appController", app, "duration", 2f, "animator", Add<Animator>(g));
            Set(lc, "challengeName", Add<TextWrapper>(Txt("ChallengeName", g, "")), "scoreCounter", Add<UIIncrementableCounter>(Txt("Score", g, "0")),
                "newLevelCounter", Add<UIIncrementableCounter>(Txt("NewLevel", g, "0")));
            Btn("Continue", g, lc.Continue);
            // Built twice: once plain, and once with currency true, which also counts the currency
            // won and offers the doubling button.
            if (currency)
            {
                Set(lc, "currencyWon", Add<UIIncrementableCounter>(Txt("CurrencyWon", g, "0")), "doubleCurrencyButton", Btn("Double", g, lc.DoubleDurrency, "x2 (video)").gameObject);
            }
            return lc;
        }

        /// <summary>A popping message prefab: a text, and a counter when asked.</summary>
        Transform Popup(string name, string text, bool counter = false)
        {
            var g = Ui(name, prefabRoot);
            Add<Animator>(g);
            // With no text, the message is an empty TextWrapper. The "Nice" popup is built this
            // way, with its niceMessages keys given beside it.
            if (text == null)
            {
                Add<TextWrapper>(Txt("Message", g, ""));
            }
            else
            {
                Txt("Text", g, text);
            }
            if (counter)
            {
                Add<UIIncrementableCounter>(Txt("Count", g, "0"));
            }
            return g.transform;
        }
    }
}
