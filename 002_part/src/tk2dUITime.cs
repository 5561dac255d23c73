/*
 * Tracks a per-frame delta time that ignores game time scaling. Init seeds it from the real clock,
 * Update must be called once per frame to refresh it, and deltaTime reads the last value.
 */
using UnityEngine;

public static class tk2dUITime
{
    private static float _deltaTime = 1.0f / 60.0f;
    private static double lastRealTime = 0;
    
    public static float deltaTime { get { return _deltaTime; } }
    
    public static void Init()
    {
        lastRealTime = Time.realtimeSinceStartup;
        _deltaTime = Time.maximumDeltaTime;
    }
    
    public static void Update()
    {
        float currentTime = Time.realtimeSinceStartup;
        // A near-zero time scale counts as paused, so wall-clock time since the last call is used,
        // capped at 1/15 s; otherwise dividing undoes the scaling, e.g. 0.008 / 0.5 gives 0.016.
        if (Time.timeScale < 0.001f)
            _deltaTime = Mathf.Min(1.0f / 15.0f, (float)(currentTime - lastRealTime));
        else
            _deltaTime = Time.deltaTime / Time.timeScale;
        lastRealTime = currentTime;
    }
}
