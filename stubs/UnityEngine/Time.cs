// Stand-in for UnityEngine.Time (Unity is not available here): the clock that Engine.Frame advances.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float _fDeltaTime)
        {
            frameCount++;
            unscaledDeltaTime = _fDeltaTime;
            // No cap here, unlike Unity, which never lets deltaTime exceed Time.maximumDeltaTime.
            deltaTime = _fDeltaTime * timeScale;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
