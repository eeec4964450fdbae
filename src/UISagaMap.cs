/*
 * Builds a level map inside a scaled container. Setup stores the AppController. Refresh rescales
 * the content to the parent width, works out how many map zones cover the player's level plus
 * levelsAfter, and rebuilds one numbered level button per slot. GotoToButton moves the container
 * so that a chosen button in allButtons lines up with the parent. Refresh reads the controller, so
 * it must not run before Setup.
 */
using TORVEVIK.UnityToolkit;
using System.Collections.Generic;
using UnityEngine;

public class UISagaMap : MonoBehaviour
{
    [SerializeField] private RectTransform container = null;
    [SerializeField] private int levelsBefore;
    [SerializeField] private int levelsAfter;
    [SerializeField] private float gotoDeltaY = 0f;
    [SerializeField] private UISagaMapButton buttonPrefab = null;
    [SerializeField] private RectTransform clouds = null;
    [SerializeField] private Vector2 topCloudsAnchor;
    [SerializeField] private float refWidth;
    [SerializeField] private float marginTop = 0f;

    [SerializeField] private RectTransform container1;
    [SerializeField] private UILevelButton buttonPrefab1;

    AppController app;
    List<UISagaMapButton> allButtons = new List<UISagaMapButton>();

    int lastLevel = -1;

    void Start()
    {
    }

    public void Setup(AppController app)
    {
        this.app = app;

        // The level the map was set up at; Refresh records the level it shows.
        lastLevel = app.GetPlayerLevel();
    }

    [ContextMenu("Refresh")]
    public void Refresh()
    {
        MatchWidth();

        int currentMapZone = 0;
        int currentLevel = app.GetPlayerLevel();
        int goalLevel = currentLevel + levelsAfter;

        int zoneLevel = 0;
        // Walks mapZones cyclically until the summed levelCount passes the goal. With counts 10
        // and 15, level 12 and levelsAfter 5 give a goal of 17, and the loop stops after two zones
        // at 25. mapZones must be non-empty and hold positive counts for the loop to end.
        while(zoneLevel <= goalLevel)
        {
            SagaMapZoneDef zone = app.metaDef.mapZones[currentMapZone % app.metaDef.mapZones.Count];

            zoneLevel += zone.levelCount;
            currentMapZone++;
        }

        // Purge all previous levels
        Cleanup();

        // Create new ones
        for (int i = 0; i < currentMapZone * 10; i++)
        {
            // Ten buttons are made per counted zone, numbered from 1, and the first currentLevel
            // of them are flagged. The example above gives 20 buttons with the first 12 flagged.
            var btn = Instantiate(buttonPrefab1, container1);
            btn.SetInfo(i + 1, i < currentLevel);
        }

        lastLevel = currentLevel;

        // Forces a layout pass now, so the new buttons have valid positions in the same frame.
        Canvas.ForceUpdateCanvases();
    }


    public void GotoToButton(int index)
    {
        UISagaMapButton button = allButtons.Find(b => b.LevelIndex == index);

        if(button != null)
        {

            Vector3 oldPos = container.position;

            // Moves the container by the button's offset so the button lands on the parent's y,
            // then nudges it by gotoDeltaY. A button 200 above the container, with the parent at
            // 0, puts the container at -200.
            float deltaY = button.transform.position.y - container.position.y;
            oldPos.y = container.parent.position.y - deltaY;
            container.position = oldPos;
            container.localPosition += new Vector3(0f, gotoDeltaY, 0f);
        }
    }


    UISagaMapZone CreateZone(SagaMapZoneDef zone, int startLevelIdx, ref float currentY)
    {
        UISagaMapZone mapZone = Instantiate(zone.prefab, container);
        mapZone.transform.SetAsFirstSibling();
        mapZone.Setup(zone, startLevelIdx);

        RectTransform rt = mapZone.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(0f, currentY);

        currentY += rt.sizeDelta.y;

        return mapZone;
    }

    void CreateZoneLevels(UISagaMapZone zone, bool showTransition)
    {
        for(int i = 0; i < zone.Def.levelCount; i++)
        {
            UISagaMapButton button = zone.CreateButton(app, buttonPrefab, i, showTransition, container);
            allButtons.Add(button);
        }
    }

    void CreateClouds()
    {
        RectTransform spawnedClouds = Instantiate(clouds, container);
        spawnedClouds.pivot = new Vector2(0.5f, 1f);
        spawnedClouds.anchorMin = new Vector2(0.5f, 0f);
        spawnedClouds.anchorMax = new Vector2(0.5f, 0f);

        RectTransform spawnedClouds2 = Instantiate(clouds, container);
        spawnedClouds2.pivot = new Vector2(0.5f, 0f);
        spawnedClouds2.anchorMin = new Vector2(0.5f, 1f);
        spawnedClouds2.anchorMax = new Vector2(0.5f, 1f);
        spawnedClouds2.anchoredPosition = topCloudsAnchor;
    }

    void Cleanup()
    {
        foreach (Transform child in container1)
        {
            // Destroy takes effect at the end of the frame, so the old children stay in container1
            // until then.
            Destroy(child.gameObject);
        }

        allButtons.Clear();
    }

    void MatchWidth()
    {
        float currentWidth = ((RectTransform)container.parent).rect.width;
        // The scale is parent width over refWidth: a 540-wide parent with refWidth 1080 gives 0.5.
        // refWidth must be nonzero.
        float ratio = currentWidth / refWidth;
        container.transform.localScale = new Vector3(ratio, ratio, 1f);
    }

    #region Debug

    [ContextMenu("Refresh")]
    public void DebugRefresh()
    {
        Refresh();
    }

    [ContextMenu("GOTO 0")]
    public void GoTo0()
    {
        GotoToButton(0);
    }

    [ContextMenu("GOTO 50")]
    public void GoTo50()
    {
        GotoToButton(50);
    }

    [ContextMenu("GOTO 99")]
    public void GoTo99()
    {
        GotoToButton(99);
    }
    #endregion
}
