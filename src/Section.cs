/*
 * A level section that drives its target groups, moving platforms and optional boss. Setup must
 * run first, since it caches the TargetsGroup children that Warmup, Activate and IsEnded iterate;
 * before Setup that array is null. A section with a boss ends when the boss is defeated, otherwise
 * when every target group reports ended.
 */
using UnityEngine;

public class Section : MonoBehaviour
{
    [SerializeField]
    public int ballCount;
    [SerializeField]
    public float durationMax = -1;
    [SerializeField]
    public bool winOnTimeout;
    [SerializeField]
    public bool autoFire;
    [SerializeField]
    public float addPostDelay;

    private TargetsGroup[] targetsGroup;

    public Boss Boss { get; private set; }

    void Awake()
    {
        Boss = null;
    }

    public void Setup(CoreDef coreDef)
    {
        // Passing true includes inactive children, so groups on disabled objects are set up too.
        targetsGroup = GetComponentsInChildren<TargetsGroup>(true);
        foreach (var group in targetsGroup)
        {
            group.Setup(coreDef);
        }

        // Only the first active Boss found in this object or its children is used.
        Boss = this.GetComponentInChildren<Boss>();
        if(Boss != null)
        {
            Boss.Setup();
        }
    }

    public void Warmup()
    {
        foreach (var group in targetsGroup)
        {
            group.Warmup();
        }
    }

    public void Activate()
    {
        // Platforms are looked up here, inactive ones included, rather than cached in Setup.
        MovingPlatforme[] platforms = GetComponentsInChildren<MovingPlatforme>(true);
        foreach (var plat in platforms)
        {
            plat.Activate();
        }

        foreach (var group in targetsGroup)
        {
            group.Activate();
        }
    }

    public bool IsEnded()
    {
        // With a boss present, target groups are not consulted at all.
        if(Boss != null)
        {
            return Boss.IsDefeated();
        }
        else
        {
            foreach (var group in targetsGroup)
            {
                if (!group.IsEnded())
                {
                    return false;
                }
            }
            // With no target groups the loop is skipped and the section counts as ended.
            return true;
        }
    }

    public void End()
    {
        if (Boss != null)
        {
            // Only the boss is killed; target groups are left as they are.
            Boss.Kill();
        }
    }

    [ContextMenu("TEST")]
    public void Test()
    {
        // Editor helper that hands this section to the first CoreController found in the scene;
        // does nothing without one.
        CoreController controller = GameObject.FindObjectOfType<CoreController>();
        if (controller)
        {
            controller.TestSection(this);
        }
    }
}
