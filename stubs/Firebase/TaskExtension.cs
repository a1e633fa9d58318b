// Stand-in for the Firebase Unity SDK's task extension (Firebase is not on this machine):
// ContinueWithOnMainThread runs the continuation on the main thread, in the frame after the task
// ends; the task it returns ends with the continuation (faulted if the continuation throws).
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Extensions
{
    public static class TaskExtension
    {
        public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation)
        {
            var done = new TaskCompletionSource<bool>();
            task.ContinueWith(t => Engine.Post(() =>
            {
                try { continuation(t); done.SetResult(true); }
                catch (Exception e) { done.SetException(e); }
            }));
            return done.Task;
        }
    }
}
