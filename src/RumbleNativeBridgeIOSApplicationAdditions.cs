/*
 * Background-task hooks that do nothing here: BeginBackgroundTask returns 0 and EndBackgroundTask
 * ignores its ID.
 */
using System.Collections.Generic;
using UnityEngine;

public class RumbleNativeBridgeIOSApplicationAdditions : MonoBehaviour {
    static HashSet<long> backgroundTasks = new HashSet<long>();
    public static long BeginBackgroundTask() {
        return 0L;
    }
    public static void EndBackgroundTask(long taskID) {
    }
}
