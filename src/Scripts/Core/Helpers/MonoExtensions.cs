using System;
using System.Collections;
using UnityEngine;

public static class MonoExtensions
{
    // Runs the action after delaySeconds, or on the next frame when no delay is given.
    public static Coroutine CallActionDelayed(this MonoBehaviour monoBehaviour, Action action, float delaySeconds = 0f)
    {
        return monoBehaviour.StartCoroutine(DelayedAction(action, delaySeconds));
    }

    public static void StopDelayedActions(this MonoBehaviour monoBehaviour)
    {
        monoBehaviour.StopAllCoroutines();
    }

    private static IEnumerator DelayedAction(Action action, float delaySeconds)
    {
        if (delaySeconds > 0f)
        {
            yield return new WaitForSeconds(delaySeconds);
        }
        else
        {
            yield return null;
        }
        action();
    }
}
