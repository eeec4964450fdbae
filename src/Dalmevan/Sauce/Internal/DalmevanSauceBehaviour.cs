using System;
using System.Collections;
using UnityEngine;

namespace Dalmevan.Sauce.Internal
{
    /// <summary>
    /// The SDK's hidden runner, kept across scene loads: it runs the SDK's delayed calls and
    /// coroutines. It is created on first need, and again if it was destroyed.
    /// </summary>
    public class DalmevanSauceBehaviour : MonoBehaviour
    {
        private static DalmevanSauceBehaviour _instance;

        public static DalmevanSauceBehaviour Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject runner = new GameObject("DalmevanSauce");
                    runner.hideFlags = HideFlags.HideInHierarchy;
                    DontDestroyOnLoad(runner);
                    _instance = runner.AddComponent<DalmevanSauceBehaviour>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Calls action after delay seconds (a delay of 0 waits for the next frame).
        /// </summary>
        public static void InvokeAfter(Action action, float delay)
        {
            Instance.StartCoroutine(After(action, delay));
        }

        private static IEnumerator After(Action action, float delay)
        {
            yield return new WaitForSeconds(delay);
            action();
        }
    }
}
