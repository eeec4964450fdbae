// Host (stands in for Unity's player): the project's assets, made in code with blank placeholders for art.
using System.Collections.Generic;
using TORVEVIK.UnityToolkit;
using TORVEVIK.UnityToolkit.ABTests;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using static Example.Build;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// The project's assets: data assets made in code, prefabs kept under the inactive prefab root,
    /// blank placeholders (a name only) for art. The least that reaches every job of the game.
    /// </summary>
    public class Data
    {
        public CoreDef core;
        public MetaDef meta;
        public SocialPlatformConf social;
        public CTAchievementsDef achievements;
        public ABFeaturesDef features;
        public ARController arController;
        public AmbianceSkinDef arSkin;
        public AmbiancesDef allAmbiances;
        public FX fxEnd, fxShoot, fxHit, fxBoom;
        public UISectionSlot slot, bossSlot, bonusSlot;
        public UICanonSkinSlot canonSlot;
        public UIAmbiancesSkinSlot ambSlot;
        public UILevelButton levelButton;
        public Button resultButton;
        readonly Transform prefabRoot;
        ExplosionDef ballBoom, bombBoom, pickupBoom, bossBoom;

        public Data(Transform prefabs)
        {
            // Set first, because every Obj placed under the prefab root, from Fx onward, reads
            // this field.
            prefabRoot = prefabs;
            fxEnd = Fx("FX_SectionEnd");
            fxShoot = Fx("FX_Shoot");
            fxHit = Fx("FX_Hit");
            // fxBoom has to exist before the Boom calls below. Boom reads the field when it builds
            // each ExplosionDef, so moving this line after them would leave their explosionFx
            // null.
            fxBoom = Fx("FX_Explosion");
            // The four explosion defs must come before whatever takes them: bombBoom before the
            // bombs, bossBoom before Boss, pickupBoom before Pickup, and ballBoom before Ball.
            ballBoom = Boom("BallExplosion", 3, 8, 3);
            bombBoom = Boom("BombExplosion", 3, 10, 2.5f);
            pickupBoom = Boom("PickupExplosion", 2, 3, 0);
            bossBoom = Boom("BossDeath", 4, 6, 0);

            // Sections: basic, boss (a Boss and a Wall), big boss, bonus chest, timed
            var stack = Sec("Basic_Stack", 5);
            for (int i = 0; i < 3; i++)
            {
                // x = -1.3, 0, 1.3: three glasses 1.3 apart, centred on the group.
                Target<HitTarget>(Group(stack), "Glass" + i, new Vector3(i * 1.3f - 1.3f, 1, 0));
            }
            var tower = Sec("Basic_Tower", 6);
            for (int i = 0; i < 3; i++)
            {
                // Stacked at y 0.5, 1.6 and 2.7; each is breakable and needs two hits.
                Target<HitTarget>(Group(tower), "Block" + i, new Vector3(0, i * 1.1f + 0.5f, 0), true, 2);
            }
            var bombs = Sec("Basic_Bombs", 4);
            Set(Target<Bomb>(Group(bombs), "Bomb0", new Vector3(-0.8f, 0.5f, 0)), "explosionDef", bombBoom, "explosionFx", fxBoom);
            Set(Target<Bomb>(Group(bombs), "Bomb1", new Vector3(0.8f, 0.5f, 0)), "explosionDef", bombBoom, "explosionFx", fxBoom);
            // Not breakable, so it gets no shard.
            Target<HitTarget>(Group(bombs), "Crate", new Vector3(0, 1.6f, 0), false);
            var boss = Boss("Boss_Golem", 3, 2);
            var bigBoss = Boss("BigBoss_Titan", 5, 2.5f);
            // Unlike the basic sections, the bonus and timed sections set a duration (8 and 12).
            // Only the bonus is won on timeout.
            var bonus = Sec("Bonus_Chest", -1, 8, true);
            // The chest sits 1 unit behind the locks within the group, and low at y 0.3.
            var chest = Obj("Chest", Group(bonus), new Vector3(0, 0.3f, 1));
            Add<CurrencyChest>(chest, "animator", Add<Animator>(chest));
            for (int i = 0; i < 3; i++)
            {
                Target<HitTarget>(Group(bonus), "Lock" + i, new Vector3(i * 1.3f - 1.3f, 1.8f, 0));
            }
            var timed = Sec("Timed_Rush", -1, 12);
            for (int i = 0; i < 4; i++)
            {
                // x = -1.8, -0.6, 0.6, 1.8; y alternates 1, 2, 1, 2 through i % 2.
                Target<HitTarget>(Group(timed), "Glass" + i, new Vector3(i * 1.2f - 1.8f, 1 + (i % 2), 0));
            }

            var ball = Ball("Ball", 0.25f);
            var coin = Obj("Coin", prefabRoot);
            Add<MeshRenderer>(coin);
            // Level(3, stack, bombs) is a three-section level with stack and bombs forced; the
            // other levels force none. fireModeHarder needs 10 to unlock, against 5 for the
            // default.
            core = So<CoreDef>("CoreGameDef", "levelSectionCount", 3, "bonusEveryXLevel", 2, "bigBossEveryXLevel", 3,
                "lastBallDelay", 3f, "delayPreSection", 1f, "delayPostSection", 1f, "delayPostLevel", 1.5f, "delayPostBoss", 1.5f,
                "throwedObjPrefab", ball, "bombBallSpawnChanceDefault", 0f, "bombBallPickup", Pickup("Pickup_BombBall", -2.5f),
                "machineGunPickup", Pickup("Pickup_MachineGun", 2.5f), "machineGunBallCount", 5, "machingGunBallDelay", 0.15f,
                "machingGunRandMin", new Vector2(-0.02f, -0.02f), "machingGunRandMax", new Vector2(0.02f, 0.02f),
                "fireModeDefault", new FireModeDef { fireModeUnlockScore = 5, fireModeExtraBallScore = 1, fireModeTargetScore = 1 },
                "fireModeHarder", new FireModeDef { fireModeUnlockScore = 10, fireModeExtraBallScore = 1, fireModeTargetScore = 1 },
                "throwSpeed", 30f, "ballDeltaRot", new Vector3(-4, 0, 0), "extraBallDeltaRot", new Vector3(0, 4, 0),
                "continueBallCount", 3, "continueDuration", 5f, "videoAddBallCount", 2,
                "currencyPrefab", Add<Currency>(coin, "body", Add<Rigidbody>(coin)), "winLevelCurrenciesCount", 5, "winEventCurrenciesCount", 20,
                "defaultLevels", A(Level(3, stack, bombs), Level(3), Level(3)), "newFirstLevels", A(Level(2, stack), Level(3)),
                "basicSections", A(Pool(stack), Pool(tower), Pool(bombs)), "bossSections", A(Pool(boss)), "bigBossSections", A(Pool(bigBoss)),
                "bonus_Chest_Sections", A(Pool(bonus)), "groupEntryDuration", 0.25f,
                "targetScore", 10, "pickupScoreLevelMul", 10, "pickupScoreBase", 20, "extraBallScoreLevelMul", 5);

            // Skins, ambiances (each with its boss variant), map zones
            var classic = CSkin("Canon_Classic", "", 0);
            // unlockAchievementId must equal an id in the achievements list below: "balls_20"
            // here, "level_2" for the night skin. Skins without an achievement get an empty
            // string.
            var gold = CSkin("Canon_Gold", "balls_20", 0);
            var ruby = CSkin("Canon_Ruby", "", 50);
            // Day is free. Night unlocks with "level_2". Candy sells for 40 and defaults to the
            // ruby cannon.
            var day = ASkin("Amb_Day", "", 0, Amb("Day", classic, Color.cyan));
            var night = ASkin("Amb_Night", "level_2", 0, Amb("Night", classic, Color.blue));
            var candy = ASkin("Amb_Candy", "", 40, Amb("Candy", ruby, Color.magenta));
            // The AR ambiance is kept for arSkin and the AR controller only, not for the skin
            // lists.
            var arAmb = Amb("AR", classic, Color.clear);
            arSkin = ASkin("Amb_AR", "", 0, arAmb);
            var ambs = new List<AmbianceDef>();
            // ASkin wraps a single ambiance, so index 0 is its only entry. The list ends with six
            // defs: base and boss for day, night and candy. The AR ambiance is left out.
            foreach (var s in new[] { day, night, candy })
            {
                ambs.Add(s.ambiancesList[0]);
                ambs.Add(s.ambiancesList[0].bossVariant);
            }
            allAmbiances = So<AmbiancesDef>("AllAmbiances", "ambiances", ambs);

            var timedType = new MetaDef.ChallengeTypeDef { type = ChallengeType.TIMED, titleLocKey = "CH_TIMED", descLocKey = "CH_TIMED_DESC", icon = Spr("IconTimed") };
            var bossType = new MetaDef.ChallengeTypeDef { type = ChallengeType.BOSS, titleLocKey = "CH_BOSS", descLocKey = "CH_BOSS_DESC", icon = Spr("IconBoss") };
            var creative = So<CreativeAppDef>("CreativeAppDef", "ballsPrefabs", A(Ball("BigBall", 0.5f)),
                "ballSkins", A(new ForcedBallSkin { name = "RedBalls", ballsColor = Color.red, ballsTexture = Tex("RedBalls") }),
                "targetsSkins", A(new ForcedTargetSkin { name = "Stripes", colorGradient = Grad(Color.yellow, Color.black), texture = Tex("Stripes"), emissionTexture = Tex("StripesGlow") }),
                "sfxList", A(AudioClip.Create("Boing", 4410, 1, 44100, false)), "creativesSection", A(Pool(timed)));
            // canonSkinsLess drops the gold cannon. The map zones cover 1 + 2 + 2 = 5 levels.
            meta = So<MetaDef>("MetaDef", "canonSkins", A(classic, gold, ruby), "canonSkinsLess", A(classic, ruby), "ambiancesSkins", A(day, night, candy),
                "onboardingMapButtonMinLevel", 1, "mapZones", A(Zone(1, day), Zone(2, night), Zone(2, candy)),
                "onboardingChallengeButtonMinLevel", 1,
                "allChallenges", A(So<ChallengeDef>("Challenge_Rush", "displayName", "Rush", "sections", A(timed), "type", ChallengeType.TIMED),
                    So<ChallengeDef>("Challenge_Boss", "displayName", "Boss fight", "sections", A(stack, boss), "type", ChallengeType.BOSS)),
                "challengeEventDurationSeconds", 3600, "challengeTypesDef", A(timedType, bossType),
                "premiumIapId", "com.game.ballthrow.premium", "iosIntersitialAtLaunchAdUnit", "ios-launch-interstitial", "creativeAppDef", creative);

            // Achievements (one per type), social conf, A/B features
            achievements = So<CTAchievementsDef>("Achievements", "achievements", A(Ach("games_3", CTAchievementType.TOTAL_GAME_COUNT, 3),
                Ach("balls_20", CTAchievementType.TOTAL_BALLS_LAUNCHED, 20), Ach("extra_5", CTAchievementType.TOTAL_EXTRA_BALLS_LAUNCHED, 5),
                Ach("continue_1", CTAchievementType.SECOND_CHANCES_USED, 1), Ach("score_500", CTAchievementType.BEST_SCORE, 500),
                Ach("level_2", CTAchievementType.BEST_LEVEL, 2), Ach("days_2", CTAchievementType.CONSECUTIVE_DAYS_OF_PLAY, 2),
                Ach("challenges_3", CTAchievementType.CHALLENGE_EVENT_COUNT, 3)));
            social = So<SocialPlatformConf>("social_conf", "leaderboards", A(new LeaderboardConf { appId = LeaderboardAppId.DEFAULT, plateformId = "CgkI_best_score" }));
            // Cohorts are the tests DalmevanSettings lists as running; "Old_Skins" is a stopped one.
            const string ads = "Ads_30_30_3", saga = "Saga_Map", events = "Challenges_Events", variant = "Currencies_Double";
            // FEAT_LESS_SKINS is the only feature flipped by two cohorts, variant and the stopped
            // "Old_Skins". FEAT_SAGA_MAP flips for both saga and events.
            features = So<ABFeaturesDef>("ABFeaturesDef", "features", A(
                Feat(ABFeatures.FEAT_FIRE_MODE_BUTTON, true), Feat(ABFeatures.FEAT_FIRE_MODE_NO_RESET, false, variant),
                Feat(ABFeatures.FEAT_FIRE_HARDER, false, variant), Feat(ABFeatures.FEAT_EXTRA_BALLS, true, variant),
                Feat(ABFeatures.FEAT_LEVEL_DONE_TO_MAIN, false, ads), Feat(ABFeatures.FEAT_BONUS, true),
                Feat(ABFeatures.FEAT_BONUS_TINF, false, variant), Feat(ABFeatures.FEAT_BONUS_BINF, false, variant),
                Feat(ABFeatures.FEAT_FIRE_BALL_SLOW_CHANCE_100_BOSS, true), Feat(ABFeatures.FEAT_MACHINE_GUN_CHANCE_100_BOSS, true),
                Feat(ABFeatures.FEAT_CANON_RIGHT, false, variant), Feat(ABFeatures.FEAT_CURRENCIES, true),
                Feat(ABFeatures.FEAT_CURRENCIES_DOUBLE, true), Feat(ABFeatures.FEAT_SKINS_PURCHASE, true),
                Feat(ABFeatures.FEAT_LESS_SKINS, false, variant, "Old_Skins"), Feat(ABFeatures.FEAT_REPLAY_SAME_LEVELS, true),
                Feat(ABFeatures.FEAT_SAGA_MAP, false, saga, events), Feat(ABFeatures.FEAT_SAGA_MAP_COME_BACK_MAP_CHANGE, false, saga),
                Feat(ABFeatures.FEAT_SAGA_MAP_COME_BACK_ALWAYS, false, events), Feat(ABFeatures.FEAT_CHALLENGES_EVENTS, true),
                Feat(ABFeatures.FEAT_CHALLENGES_EVENTS_LATER, true, events), Feat(ABFeatures.FEAT_ONBOARDING, true, variant),
                Feat(ABFeatures.FEAT_NEW_FIRST_LEVELS, false, variant), Feat(ABFeatures.FEAT_IS_AT_LAUNCH, false, ads),
                Feat(ABFeatures.FEAT_ADS_30_30_3, false, ads)));

            // UI prefabs
            slot = Slot("SectionSlot");
            bossSlot = Slot("BossSlot");
            bonusSlot = Slot("BonusSlot");
            canonSlot = SkinSlot<UICanonSkinSlot>("CanonSlot");
            ambSlot = SkinSlot<UIAmbiancesSkinSlot>("AmbianceSlot");
            var lvl = Ui("LevelButton", prefabRoot);
            levelButton = Add<UILevelButton>(lvl, "Lv", Txt("Lv", lvl, ""), "select", Txt("Finished", lvl, "done").gameObject, "bg", lvl.AddComponent<Image>());
            resultButton = Btn("Result", prefabRoot, null, "");
            arController = AR(arAmb);
        }

        FX Fx(string name)
        {
            var g = Obj(name, prefabRoot);
            var src = Add<AudioSource>(g);
            // 4410 mono samples at 44100 Hz make a 0.1 s clip for each effect.
            src.clip = AudioClip.Create(name, 4410, 1, 44100, false);
            return Add<FX>(g, "soundFx", src);
        }

        ExplosionDef Boom(string name, float radius, float force, float bombRadius) => So<ExplosionDef>(name, "explosionFx", fxBoom,
            "explosionRadius", radius, "explosionForce", force, "explosionDy", 0.5f, "addTorque", new Vector3(1, 0, 0),
            "explosionReduceWithDist", true, "triggerBombRadius", bombRadius, "triggerBombDelay", 0.2f);

        Section Sec(string name, int balls, float duration = -1, bool winOnTimeout = false)
        {
            // The targets group sits 8 units ahead of the section, so target positions are local
            // to it. Group() finds it by the name "Group", so renaming it makes Group() return
            // null.
            var s = Add<Section>(Obj(name, prefabRoot), "ballCount", balls, "durationMax", duration, "winOnTimeout", winOnTimeout);
            Add<TargetsGroup>(Obj("Group", s, new Vector3(0, 0, 8)));
            return s;
        }

        /// <summary>
        /// Transform.Find matches the child name exactly and returns null when there is none.
        /// </summary>
        static Transform Group(Section s) => s.transform.Find("Group");

        T Target<T>(Transform parent, string name, Vector3 pos, bool breakable = true, int hits = 1, bool canMove = true, float size = 1) where T : HitTarget
        {
            var g = Obj(name, parent, pos);
            g.transform.localScale = Vector3.one * size;
            var body = Add<Rigidbody>(g);
            // The collider is a unit box in local space, so it grows with localScale. A boss head
            // of size 3 gets a 3-unit box.
            Add<BoxCollider>(g).size = Vector3.one;
            // Only breakable targets get a shard, which starts hidden. The crate and the boss
            // heads get none.
            if (breakable)
            {
                Shard(g, new Vector3(0, 0.2f, 0));
            }
            return Add<T>(g, "body", body, "renderer", Add<MeshRenderer>(g), "breakable", breakable, "hitCount", hits, "canMove", canMove, "hitFx", fxHit);
        }

        void Shard(GameObject parent, Vector3 pos)
        {
            var g = Obj("Shard", parent, pos);
            g.transform.localScale = Vector3.one * 0.4f;
            Add<Rigidbody>(g);
            Add<BoxCollider>(g);
            Add<BrokenElem>(g, "startVisible", false, "removeCollider", true);
        }

        Section Boss(string name, int life, float size)
        {
            var s = Sec(name, 6);
            var boss = Obj("Boss", Group(s), new Vector3(0, 1, 0));
            // The head hangs under the Boss object rather than the group. It is neither breakable
            // nor movable and needs life hits: 3 for the Golem, 5 for the Titan.
            Target<HitTarget>(boss.transform, "Head", new Vector3(0, 0.3f, 0), false, life, false, size);
            // The wall sits 1.5 units nearer the camera than the boss and 0.8 lower, with one
            // shard on either side of its main mesh.
            var wall = Obj("Wall", boss, new Vector3(0, -0.8f, -1.5f));
            var main = Obj("Main", wall);
            Add<MeshRenderer>(main);
            Shard(wall, new Vector3(-0.5f, 0, 0));
            Shard(wall, new Vector3(0.5f, 0, 0));
            Add<Wall>(wall, "main", main);
            Add<Boss>(boss, "deathExplosion", bossBoom);
            return s;
        }

        BombBallPickup Pickup(string name, float x)
        {
            var g = Obj(name, prefabRoot, new Vector3(x, 4, 8));
            Add<SphereCollider>(g).radius = 0.5f;
            var ps = Add<ParticleSystem>(Obj("Sparks", g));
            // The pickup drifts between its start and a point at 0.8 x and 0.3 higher. For x =
            // -2.5 that is from (-2.5, 4, 8) to (-2, 4.3, 8).
            Add<MovingPickup>(g, "maxSpeed", 0.3f, "smoothTime", 1f, "ySinusFreq", 2f, "ySinusAmple", 0.1f,
                "positions", A(new Vector3(x, 4, 8), new Vector3(x * 0.8f, 4.3f, 8)));
            return Add<BombBallPickup>(g, "breakable", true, "hitCount", 1, "renderer", Add<MeshRenderer>(g), "pickupFx", fxHit,
                "anim", Add<Animator>(g), "systems", A(ps), "pickupExplosion", pickupBoom);
        }

        ThrowedObject Ball(string name, float radius)
        {
            var g = Obj(name, prefabRoot);
            // Layer 10 is the one GameScenes.Register names "Ball" and sets to ignore collisions
            // with itself, so balls pass through each other. The two numbers must stay in step.
            g.layer = 10;
            var body = Add<Rigidbody>(g);
            Add<SphereCollider>(g).radius = radius;
            Add<MeshRenderer>(g);
            Add<AmbianceBallMat>(g);
            return Add<ThrowedObject>(g, "body", body, "extraTrail", Obj("Trail", g), "anglularVeolcityMin", new Vector3(-5, -5, -5),
                "anglularVeolcityMax", new Vector3(5, 5, 5), "explosionDef", ballBoom, "hitFx", fxHit);
        }

        /// <summary>
        /// forced is copied into a new list, which is empty when no sections are given.
        /// </summary>
        static LevelDef Level(int count, params Section[] forced) => new LevelDef { sectionCount = count, forcedSections = new List<Section>(forced) };

        /// <summary>
        /// Every pool entry has weight 1, so the sections in a pool weigh equally.
        /// </summary>
        static SectionPoolElem Pool(Section s) => new SectionPoolElem { element = s, weight = 1 };

        CanonSkinDef CSkin(string name, string achievement, int cost)
        {
            var g = Obj(name, prefabRoot);
            var pivot = Obj("Pivot", g);
            Add<MeshRenderer>(pivot);
            Add<AmbianceCanon>(pivot);
            var prefab = Add<Canon>(g, "anim", Add<Animator>(g), "rotationRoot", pivot.transform);
            return So<CanonSkinDef>(name, "prefab", prefab, "unlockAchievementId", achievement, "purchaseCost", cost, "thumbnail", Spr(name),
                "canonColor", Color.gray, "canonTexture", Tex(name), "ballsColor", Color.white, "ballsTexture", Tex(name + "Balls"));
        }

        static AmbianceSkinDef ASkin(string name, string achievement, int cost, AmbianceDef ambiance) => So<AmbianceSkinDef>(name,
            "ambiancesList", A(ambiance), "unlockAchievementId", achievement, "purchaseCost", cost, "thumbnail", Spr(name));

        static Gradient Grad(Color a, Color b)
        {
            var g = new Gradient();
            // A single alpha key of 1 at time 0 keeps the gradient opaque throughout, while the
            // colour runs from a to b.
            g.SetKeys(new[] { new GradientColorKey(a, 0), new GradientColorKey(b, 1) }, new[] { new GradientAlphaKey(1, 0) });
            return g;
        }

        AmbianceDef Amb(string name, CanonSkinDef canon, Color sky)
        {
            // A local builder that is called twice, so the base and boss ambiances are separate
            // assets with the same colours.
            AmbianceDef Def(string n) => So<AmbianceDef>(n, "defaultCanonSkin", canon, "targetsColorGradient", Grad(sky, Color.white),
                "glassTargetsColor", sky, "groundColor", Color.green, "wallColor", Color.gray, "horizonColor", sky, "dirLightColor", Color.white,
                "ambiantColor", Color.gray, "skyColor1", sky, "skyColor2", sky, "skyColor3", Color.white,
                "specialColors", A(new SpecialColorDef { id = "water", color = sky }), "prefabs", A(Prop()));
            var boss = Def(name + "_Boss");
            // The boss variant points at itself, so asking a boss ambiance for its variant returns
            // it unchanged. It differs from the base only in skyColor1.
            Set(boss, "bossVariant", boss, "skyColor1", Color.red);
            return Set(Def(name), "bossVariant", boss);
        }

        Transform prop;

        Transform Prop()
        {
            // Built once and then cached. Every AmbianceDef made by Amb, base and boss alike, gets
            // this same Pond prefab: eight calls, one object.
            if (prop == null)
            {
                var g = Obj("Pond", prefabRoot, new Vector3(4, 0, 12));
                Add<MeshRenderer>(g);
                Add<AmbianceSpecialColor>(g, "id", "water");
                prop = g.transform;
            }
            return prop;
        }

        static SagaMapZoneDef Zone(int levels, AmbianceSkinDef skin) => new SagaMapZoneDef { levelCount = levels, ambianceSkin = skin };

        static CTAchievementDef Ach(string id, CTAchievementType type, int target) => new CTAchievementDef { id = id, conditionType = type, targetCount = target };

        /// <summary>A feature on or off by default; each cohort given turns it the other way.</summary>
        static ABFeature Feat(string key, bool active, params string[] cohorts)
        {
            var f = new ABFeature { key = key, active = active };
            foreach (var c in cohorts)
            {
                f.modifierCohort.Add(new ABCohortModifier { cohort = c, active = !active });
            }
            return f;
        }

        UISectionSlot Slot(string name)
        {
            var g = Ui(name, prefabRoot);
            return Add<UISectionSlot>(g, "image", g.AddComponent<Image>(), "notDoneColor", Color.gray, "doingColor", Color.yellow, "doneColor", Color.green);
        }

        T SkinSlot<T>(string name) where T : UISkinSlotBase
        {
            var g = Ui(name, prefabRoot);
            g.AddComponent<Button>();
            return Add<T>(g, "thumbnails", A(Ui("Thumb", g).AddComponent<Image>()), "animator", Add<Animator>(g),
                "gauge", Ui("Gauge", g).GetComponent<RectTransform>(), "notif", Ui("New", g));
        }

        /// <summary>The AR session prefab: its camera posed as the game camera, the plane finder at ground height.</summary>
        ARController AR(AmbianceDef arAmb)
        {
            var g = Obj("ARController", prefabRoot);
            // Posed like the main camera in MainScene: at (0, 3, -6), tilted 8 degrees down.
            var arCam = Add<Camera>(Obj("ARCamera", g, new Vector3(0, 3, -6)));
            arCam.transform.localRotation = Quaternion.Euler(8, 0, 0);
            Add<BackgroundPlaneBehaviour>(Obj("BackgroundPlane", arCam));
            var finder = Add<PlaneFinderBehaviour>(Obj("PlaneFinder", g));
            finder.PlaneIndicator = Obj("PlaneIndicator", finder);
            var content = Add<ContentPositioningBehaviour>(Obj("ContentPositioning", g));
            content.AnchorStage = Add<AnchorBehaviour>(Obj("AnchorStage", g));
            var arc = Add<ARController>(g, "arCam", arCam, "contentPos", content, "planeFinder", finder,
                "camFollower", Add<ARCamFollower>(g, "arCam", arCam, "cameraScale", 1f), "anchor", content.AnchorStage, "arAmbiance", arAmb);
            // A hit test on a found plane places the content, and once the content is placed the
            // ARController hears of it.
            EngineHost.AddPersistentListener(finder.OnInteractiveHitTest, content.PositionContentAtPlaneAnchor);
            EngineHost.AddPersistentListener(content.OnContentPlaced, arc.OnContentPlaced);
            return arc;
        }
    }
}
