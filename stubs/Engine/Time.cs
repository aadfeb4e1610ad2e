// Stand-in for UnityEngine.Time: game time advanced by the frame driver (Engine.Frame).
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = Engine.FrameLength;
        public static float fixedDeltaTime { get; set; } = Engine.FrameLength;
        public static float timeScale { get; set; } = 1f;

        internal static void Reset()
        {
            time = 0f;
            deltaTime = Engine.FrameLength;
            fixedDeltaTime = Engine.FrameLength;
            timeScale = 1f;
        }
    }
}
