/*
 * Measures UTC time elapsed since the tracker's Awake; GooglePlaySaveWrapper records it as a
 * save's played time.
 */
using System;
using UnityEngine;

public class PlayTimeTracker : MonoBehaviour
{
    private static DateTime _startTime;

    public static TimeSpan TotalSessionPlayTime
    {
        get { return DateTime.UtcNow - _startTime; }
    }

    void Awake()
    {
        _startTime = DateTime.UtcNow;
    }
}
