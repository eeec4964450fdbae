// Stand-in for Vuforia's runtime (VuforiaRuntime, VuforiaRuntimeUtilities): init only flips its state.
using UnityEngine;

namespace Vuforia
{
    public enum FusionProviderType
    {
        VUFORIA_VISION_ONLY,
        VUFORIA_SENSOR_FUSION,
        PLATFORM_SENSOR_FUSION,
    }

    public class VuforiaRuntime
    {
        public enum InitState
        {
            NOT_INITIALIZED,
            INITIALIZED,
        }

        public static readonly VuforiaRuntime Instance = new VuforiaRuntime();

        public InitState InitializationState { get; private set; }

        public void InitVuforia()
        {
            InitializationState = InitState.INITIALIZED;
            Debug.Log("[Vuforia] initialized");
        }
    }

    public static class VuforiaRuntimeUtilities
    {
        /// <summary>
        /// No device sensors or platform AR here: tracking comes from the camera image only.
        /// </summary>
        public static FusionProviderType GetActiveFusionProvider()
        {
            return FusionProviderType.VUFORIA_VISION_ONLY;
        }
    }
}
