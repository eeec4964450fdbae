// Stand-in for the Tenjin attribution SDK (BaseTenjin, AndroidTenjin): init is printed, nothing is sent.
using UnityEngine;

public abstract class BaseTenjin : MonoBehaviour
{
    public abstract void Init(string apiKey);

    public abstract void Init(string apiKey, string sharedSecret);
}

public class AndroidTenjin : BaseTenjin
{
    public override void Init(string apiKey)
    {
        Debug.Log("[Tenjin] init apiKey=" + apiKey);
    }

    public override void Init(string apiKey, string sharedSecret)
    {
        Debug.Log("[Tenjin] init apiKey=" + apiKey + " with shared secret");
    }
}
