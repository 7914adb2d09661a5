// Stand-in for the Unity engine: game time, advanced by the host one fixed step at a time.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }

        public static float fixedDeltaTime => 0.02f;

        /// <summary>
        /// The loop runs one fixed step per frame, so a frame lasts one fixed step.
        /// </summary>
        public static float deltaTime => fixedDeltaTime;
    }
}
