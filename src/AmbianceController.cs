/*
 * Owns runtime copies of the scene materials and recolors them when a level starts, a boss section
 * starts or a skin is forced. AwakeInstance copies the reference materials and subscribes to the
 * core game events, and OnLevelChanged then picks an ambiance from a pool and hands it to
 * SetAmbiance. SetAmbiance writes every color, texture and light, swaps the decoration prefabs,
 * and records LastAmbiance, which boss sections and ForceTargetSkin later reapply. The forced skin
 * properties persist across ambiance changes and take priority over the ambiance's own values.
 * Renderers elsewhere fetch these materials at their own Start, so they need this instance awake
 * first.
 */
using TORVEVIK.UnityToolkit;
using TORVEVIK.UnityToolkit.Pooling;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AmbianceController : UniqueInstance<AmbianceController>
{
    /// <summary>
    /// Pairs an id with the reference material that GetSpecialMat copies for it; ambiances refer to
    /// it by the same id.
    /// </summary>
    [Serializable]
    public class SpecialMatDef
    {
        public string id;
        public Material materialRef;
    }

    [SerializeField]
    private Light dirLight;

    [SerializeField]
    private Material ballMatRef, extraBallMatRef;

    [SerializeField]
    private Material canonMatRef;

    [SerializeField]
    private Material targetMatRef;

    /// <summary>
    /// Sets how many target material copies exist, which is also the number of gradient steps.
    /// </summary>
    [SerializeField]
    private int targetsMatCount;

    /// <summary>
    /// Sets the height range that GetTargetMat maps onto the target materials; heights outside it
    /// clamp to the first or last material.
    /// </summary>
    [SerializeField]
    private float targetsMatMinY, targetsMatMaxY;

    [SerializeField]
    private Material glassTargetMatRef;

    [SerializeField]
    private Material groundMatRef;

    [SerializeField]
    private Material wallMatRef;

    [SerializeField]
    private Material skyMatRef;

    [SerializeField]
    private Material horizonMatRef;

    [SerializeField]
    private Material specialMatRef;

    [SerializeField]
    private List<SpecialMatDef> specialsMatRef;

    public Material BallMat { get; private set; }
    public Material ExtraBallMat { get; private set; }

    public Material CanonMat { get; private set; }

    public Material[] TargetsMat { get; private set; }

    public Material GlassTargetsMat { get; private set; }

    public Material GroundMat { get; private set; }

    public Material WallMat { get; private set; }

    public Material SkyMat { get; private set; }

    public Material HorizonMat { get; private set; }

    public Dictionary<string, Material> SpecialMats { get; private set; }

    [SerializeField]
    private AppController app;

    public AmbianceDef LastAmbiance { get; private set; }

    [Space]
    [SerializeField]
    private Transform spawnCont;

    public CanonSkinDef ForcedCanonSkin { get; private set; }

    public AmbianceSkinDef ForcedAmbianceSkin { get; private set; }

    [SerializeField]
    private AmbianceSkinDef arSkin;
    public ForcedBallSkin ForcedBallSkin { get; private set; }
    public ForcedTargetSkin ForcedTargetSkin { get; private set; }

    public bool IsAr { get; private set; }

    public AmbianceDef forcedAmbiance;

    /// <summary>
    /// Stays null until UpdateRandomAmbiancePool is called, and is the fallback list when neither
    /// AR nor a forced ambiance skin is active.
    /// </summary>
    private List<AmbianceDef> randomAmbiancesPool;

    /// <summary>
    /// Copies each reference material, so the color and texture writes in SetAmbiance change these
    /// instances rather than the referenced assets.
    /// </summary>
    protected override void AwakeInstance()
    {
        ForcedCanonSkin = null;
        ForcedAmbianceSkin = null;
        ForcedBallSkin = null;
        ForcedTargetSkin = null;

        IsAr = false;

        BallMat = new Material(ballMatRef);
        ExtraBallMat = new Material(extraBallMatRef);
        CanonMat = new Material(canonMatRef);
        GlassTargetsMat = new Material(glassTargetMatRef);
        WallMat = new Material(wallMatRef);

        GenerateTargetMat();

        // The sky is not copied: SetAmbiance's sky colors are written straight onto the referenced
        // material, which is also set as the skybox.
        SkyMat = skyMatRef;
        RenderSettings.skybox = SkyMat;

        GroundMat = new Material(groundMatRef);
        HorizonMat = new Material(horizonMatRef);

        // Every level start picks a new ambiance, and every section start can switch to the boss
        // variant.
        app.coreGame.onLevelStarted.AddListener(OnLevelChanged);
        app.coreGame.onSectionStarted.AddListener(OnSectionStarted);

        // A duplicate id in the list replaces the earlier entry, so the later definition wins.
        SpecialMats = new Dictionary<string, Material>();
        foreach (var item in specialsMatRef)
        {
            Material mat = new Material(item.materialRef);
            mat.name += "_" + item.id;
            SpecialMats[item.id] = mat;
        }
    }

    private void Start()
    {
    }

    void GenerateTargetMat()
    {
        TargetsMat = new Material[targetsMatCount];
        for (int i = 0; i < targetsMatCount; i++)
        {
            TargetsMat[i] = new Material(targetMatRef);
            TargetsMat[i].name += "_" + i;
        }
    }

    /// <summary>
    /// Returns null both before AwakeInstance has built the dictionary and for an id that was never
    /// defined; callers treat null as "log and skip".
    /// </summary>
    public Material GetSpecialMat(string id)
    {
        if (SpecialMats == null)
        {
            return null;
        }

        if (!SpecialMats.ContainsKey(id))
        {
            return null;
        }

        return SpecialMats[id];
    }

    /// <summary>
    /// Normalises y into the height range and scales it by count minus one, so the top of the range
    /// gets the last material. With min 0, max 10 and a count of 5, y = 5 gives 0.5 × 4 = 2, y = 12
    /// clamps to index 4 and y = -3 to index 0.
    /// </summary>
    public Material GetTargetMat(float y)
    {
        int idx = (int)(Mathf.Clamp01((y - targetsMatMinY) / (targetsMatMaxY - targetsMatMinY)) * (targetsMatCount - 1));
        return TargetsMat[idx];
    }

    public void OnLevelChanged()
    {
        UpdateAmbiance(app.GetPlayerLevel());
    }

    /// <summary>
    /// Needs a level to have started already so that LastAmbiance is set. The boss variant then
    /// becomes LastAmbiance itself.
    /// </summary>
    public void OnSectionStarted()
    {
        if (app.coreGame.IsBigBoss())
        {
            SetAmbiance(LastAmbiance.bossVariant);
        }
    }

    /// <summary>
    /// The order of the checks sets the priority: the AR list first, then a forced ambiance skin,
    /// then the random pool.
    /// </summary>
    private List<AmbianceDef> GetAmbiancesPool()
    {
        if (IsAr)
        {
            return arSkin.ambiancesList;
        }

        if (ForcedAmbianceSkin != null)
        {
            Debug.Log("ForcedAmbianceSkin");
            return ForcedAmbianceSkin.ambiancesList;
        }

        Debug.Log("randomAmbiancesPool");
        return randomAmbiancesPool;
    }

    /// <summary>
    /// Picks uniformly: Random.Range with ints excludes the upper bound, so the index runs from 0
    /// to Count - 1. The chosen pool must be non-empty, and the random pool must have been supplied
    /// through UpdateRandomAmbiancePool unless AR or a forced skin provides the list.
    /// </summary>
    public void UpdateAmbiance(int level)
    {
        var listToUse = GetAmbiancesPool();

        int randInd = UnityEngine.Random.Range(0, listToUse.Count);
        AmbianceDef def = listToUse[randInd];

        SetAmbiance(def);
    }

    /// <summary>
    /// Passing null only clears forcedAmbiance and leaves the current look in place.
    /// </summary>
    public void TryAmbiance(AmbianceDef ambianceDef)
    {
        forcedAmbiance = ambianceDef;

        if (forcedAmbiance != null)
        {
            SetAmbiance(ambianceDef);
        }
    }

    public void Update()
    {
    }

    /// <summary>
    /// Applies the skins first, then the colors, sky, lighting and special materials, and only then
    /// swaps prefabs and records LastAmbiance as its final step.
    /// </summary>
    void SetAmbiance(AmbianceDef def)
    {
        if (ForcedCanonSkin != null)
        {
            ApplyCanonSkin(ForcedCanonSkin);
        }
        else
        {
            ApplyCanonSkin(def.defaultCanonSkin);
        }


        // Samples the gradient at i / count, so t never reaches 1: with 4 materials it takes 0,
        // 0.25, 0.5 and 0.75.
        for (int i = 0; i < targetsMatCount; i++)
        {
            float t = (float)i / (float)targetsMatCount;

            Gradient g = ForcedTargetSkin != null ? ForcedTargetSkin.colorGradient : def.targetsColorGradient;

            TargetsMat[i].color = g.Evaluate(t);
            if (ForcedTargetSkin != null)
            {
                TargetsMat[i].mainTexture = ForcedTargetSkin.texture;
                TargetsMat[i].SetTexture("_EmissionMap", ForcedTargetSkin.emissionTexture);
            }
            else
            {
                // Restores the reference textures, so clearing a forced target skin brings back
                // the default look at the next SetAmbiance.
                TargetsMat[i].mainTexture = this.targetMatRef.mainTexture;
                TargetsMat[i].SetTexture("_EmissionMap", this.targetMatRef.GetTexture("_EmissionMap"));
            }

        }

        GlassTargetsMat.color = def.glassTargetsColor;
        GroundMat.color = def.groundColor;
        WallMat.color = def.wallColor;
        HorizonMat.color = def.horizonColor;

        // SkyBox
        SkyMat.SetColor("_SkyColor1", def.skyColor1);
        SkyMat.SetColor("_SkyColor2", def.skyColor2);
        SkyMat.SetColor("_SkyColor3", def.skyColor3);

        // Lighting
        dirLight.color = def.dirLightColor;
        RenderSettings.ambientLight = def.ambiantColor;

        foreach (SpecialColorDef sc in def.specialColors)
        {
            Material mat = GetSpecialMat(sc.id);

            if (mat != null)
            {
                mat.color = sc.color;

                // Materials whose shader has a _TintColor property get the color there as well as
                // on the main color.
                if (mat.HasProperty("_TintColor"))
                {
                    mat.SetColor("_TintColor", sc.color);
                }

                if (sc.texture != null)
                {
                    mat.mainTexture = sc.texture;
                }
                else
                {
                    // si la texture n'est pas précisée on prend la texture par défaut de reference dans l'ambiance controller
                    var specialMatDef = specialsMatRef.Find(d => d.id == sc.id);
                    if (specialMatDef != null)
                    {
                        mat.mainTexture = specialMatDef.materialRef.mainTexture;
                    }
                }
            }
            else
            {
                Debug.LogErrorFormat("Ambiance {0} is trying to set undefined special material {1}. Please check ambiance or define it in AmbianceController ", def.name, sc.id);
            }
        }

        // Destroy is deferred to the end of the frame, so the old prefabs and the new ones coexist
        // until then.
        Cleanup();

        foreach (var prefab in def.prefabs)
        {
            // Spawns each prefab under spawnCont, which is the container the next Cleanup empties.
            var obj = PoolsManager.InstantiatePrefab(prefab, spawnCont, Vector3.zero, default(Quaternion), false);
            obj.gameObject.SetActive(true);
        }

        LastAmbiance = def;

    }

    /// <summary>
    /// Both the cannon skin and any forced ball skin feed the ball material, and the ball texture
    /// doubles as its emission map. skinDef must not be null, since its fields are read before
    /// anything else.
    /// </summary>
    private void ApplyCanonSkin(CanonSkinDef skinDef)
    {
        CanonMat.mainTexture = skinDef.canonTexture;
        CanonMat.color = skinDef.canonColor;

        BallMat.color = ForcedBallSkin != null ? ForcedBallSkin.ballsColor : skinDef.ballsColor;
        BallMat.mainTexture = ForcedBallSkin != null ? ForcedBallSkin.ballsTexture : skinDef.ballsTexture;
        BallMat.SetTexture("_EmissionMap", ForcedBallSkin != null ? ForcedBallSkin.ballsTexture : skinDef.ballsTexture);
    }

    /// <summary>
    /// Remembered, so later SetAmbiance calls keep this cannon skin instead of the ambiance's
    /// default.
    /// </summary>
    public void ForceCanonSkin(CanonSkinDef skinDef)
    {
        ForcedCanonSkin = skinDef;
        ApplyCanonSkin(skinDef);
    }

    /// <summary>
    /// Triggers an immediate re-pick from the new skin's list, using the same path a level start
    /// takes.
    /// </summary>
    public void ForceAmbiancesSkin(AmbianceSkinDef skinDef)
    {
        Debug.Log("ForceAmbiancesSkin");
        ForcedAmbianceSkin = skinDef;
        OnLevelChanged();
    }

    /// <summary>
    /// Reapplies through ForcedCanonSkin, so a cannon skin must already have been forced for this
    /// to run.
    /// </summary>
    public void ForceBallSkin(ForcedBallSkin ballSkin)
    {
        ForcedBallSkin = ballSkin;
        ApplyCanonSkin(ForcedCanonSkin);
    }

    /// <summary>
    /// Redraws the whole last ambiance so the target materials pick up the new gradient and
    /// textures; an ambiance must already have been applied.
    /// </summary>
    public void ForceTargetSkin(ForcedTargetSkin targetSkin)
    {
        ForcedTargetSkin = targetSkin;
        SetAmbiance(LastAmbiance);
    }


    /// <summary>
    /// Stores the list reference itself, so later changes the caller makes to that list show up in
    /// future picks.
    /// </summary>
    public void UpdateRandomAmbiancePool(List<AmbianceDef> ambiances)
    {
        randomAmbiancesPool = ambiances;
    }

    /// <summary>
    /// Drops the forced ambiance skin and re-picks from the random pool; the pool is only used if
    /// AR is off.
    /// </summary>
    public void ForceRandomAmbiancePool()
    {
        ForcedAmbianceSkin = null;
        OnLevelChanged();
    }

    /// <summary>
    /// Toggling AR re-picks immediately, and while AR is on it overrides any forced ambiance skin.
    /// </summary>
    public void SetAr(bool ar)
    {
        IsAr = ar;
        OnLevelChanged();
    }

    /// <summary>
    /// Destroys every child of spawnCont, including objects that SetAmbiance did not spawn.
    /// </summary>
    public void Cleanup()
    {
        foreach (Transform item in spawnCont)
        {
            Destroy(item.gameObject);
        }
    }
}
