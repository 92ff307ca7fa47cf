// Stand-in for Unity's UnityEngine.Time (engine not available here): follows the frames that EngineLoop runs.
namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }

		internal static void Advance(float frameTime)
		{
			unscaledDeltaTime = frameTime;
			deltaTime = frameTime * timeScale;
			time += deltaTime;
			// This steps by frame time, unlike Unity's realtimeSinceStartup, which follows the
			// wall clock.
			realtimeSinceStartup += frameTime;
			frameCount++;
		}

		internal static void Reset()
		{
			timeScale = 1f;
			deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0f;
			frameCount = 0;
		}
	}
}
