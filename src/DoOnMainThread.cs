/*
 * Runs work queued from any thread on the main thread: every Update empties
 * ExecuteOnMainThread in order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DoOnMainThread : MonoBehaviour {

    public readonly static Queue<Action> ExecuteOnMainThread = new Queue<Action>();

    void Update()
    {
        while (ExecuteOnMainThread.Count > 0)
        {
            ExecuteOnMainThread.Dequeue().Invoke();
        }
    }
}
