/*
 * Checks Firebase dependencies when the object starts and logs an error if they are unavailable,
 * and keeps a counter for a method that throws test exceptions.
 */
using System;
using Firebase;
using UnityEngine;

public class CrashlyticsInit : MonoBehaviour
{
    int updatesBeforeException;
    // Start is called before the first frame update
    void Start()
    {
        // The continuation runs only when the asynchronous check completes, so Start carries on
        // and sets LogLevel without waiting for it.
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(
            task =>
            {
                var dependencyStatus = task.Result;
                if (dependencyStatus == DependencyStatus.Available)
                {
                    var app = FirebaseApp.DefaultInstance;
                }
                else
                {
                    // Firebase Unity SDK is not safe to use here.
                    Debug.LogError(
                        $"Could not resolve all Firebase dependencies: {dependencyStatus}");
                }
            });
        Firebase.FirebaseApp.LogLevel = Firebase.LogLevel.Debug;

        updatesBeforeException = 0;

    }

    // Test logs unhandled exception
    void throwExceptionEvery60Updates()
    {
        // Starting from 0, the first call throws and resets the counter to 60; the next 60 calls
        // only count down, so throws come on calls 1, 62, 123 and so on.
        if (updatesBeforeException > 0)
        {
            updatesBeforeException--;
            return;
        }
        updatesBeforeException = 60;
        throw new Exception("test exception please ignore");
    }
}
