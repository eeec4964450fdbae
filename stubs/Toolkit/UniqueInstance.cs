// Stand-in for the studio toolkit's UniqueInstance: one scene-wide instance of a component, reachable through a static Instance.
using UnityEngine;

namespace TORVEVIK.UnityToolkit
{
    /// <summary>
    /// Instance is the last one awoken; asked for before that, it is looked up among the active
    /// objects. A destroyed instance counts as none, so a rebuilt scene gives the new one.
    /// </summary>
    public class UniqueInstance<T> : MonoBehaviour where T : UniqueInstance<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if ((Object)instance == null)
                {
                    instance = Object.FindObjectOfType<T>();
                }
                return instance;
            }
        }

        private void Awake()
        {
            instance = (T)this;
            AwakeInstance();
        }

        /// <summary>
        /// Runs in Awake, once Instance is this.
        /// </summary>
        protected virtual void AwakeInstance()
        {
        }
    }
}
