// Stand-in for the Firebase Unity SDK's app core (Firebase is not on this machine): the app, its
// dependency check (always Available, as an already-completed task) and the editor URL setting.
using System;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableOther }

    public enum LogLevel { Debug, Info }

    public sealed class AppOptions
    {
        public string ApiKey { get; set; }
        public string AppId { get; set; }
        public string ProjectId { get; set; }
    }

    public class FirebaseException : Exception
    {
        public FirebaseException(int errorCode, string message) : base(message) { ErrorCode = errorCode; }
        public int ErrorCode { get; private set; }
    }

    public sealed class FirebaseApp
    {
        static readonly FirebaseApp instance = new FirebaseApp();
        FirebaseApp() { }

        public static FirebaseApp DefaultInstance { get { return instance; } }
        public static LogLevel LogLevel { get; set; } = LogLevel.Info;

        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.Unity.Editor
{
    public static class FirebaseEditorExtensions
    {
        // The in-memory database has no server address; the URL is accepted and not used.
        public static void SetEditorDatabaseUrl(this FirebaseApp app, string databaseUrl) { }
    }
}
