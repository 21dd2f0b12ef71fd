/*
 * Clears a TrailRenderer by zeroing its time for one frame and then restoring it. The coroutine
 * runs on the passed MonoBehaviour.
 */
using UnityEngine;
using System.Collections;

public static class TrailRendererExtensions
{
    public static void Reset(this TrailRenderer trail, MonoBehaviour instance)
    {
        instance.StartCoroutine(ResetTrail(trail));
    }

    private static IEnumerator ResetTrail(TrailRenderer trail)
    {
        float trailTime = trail.time;
        trail.time = 0;
        
        yield return 0;

        trail.time = trailTime;

    }
}
