using UnityEngine;

/// <summary>
/// Plays animation clips at their normal speed whatever Time.timeScale is.
/// </summary>
public static class TimeScaleIndependentAnimator
{
    /// <summary>
    /// Starts the clip from its beginning, its speed set against the time scale so it runs in
    /// real time.
    /// </summary>
    public static void PlayOnce(AnimationState state)
    {
        state.time = 0f;
        state.speed = 1f / Mathf.Max(Time.timeScale, 0.01f);
        state.enabled = true;
    }
}
