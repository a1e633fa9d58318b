// Stand-in for the Firebase Unity SDK's Auth (Firebase is not on this machine): anonymous and
// email/password accounts kept in memory for the run; every call returns an already-completed task,
// faulted with a FirebaseException (ErrorCode = AuthError) when the real service would refuse.
// Sending the verification e-mail marks the account verified, as if its link were followed at once.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase.Auth
{
    public enum AuthError { None, Failure, InvalidEmail, WeakPassword, EmailAlreadyInUse, UserNotFound, WrongPassword, CredentialAlreadyInUse }

    public interface IUserInfo
    {
        string DisplayName { get; }
        string Email { get; }
        Uri PhotoUrl { get; }
        string ProviderId { get; }
        string UserId { get; }
    }

    public sealed class UserProfile
    {
        public string DisplayName { get; set; }
        public Uri PhotoUrl { get; set; }
    }

    public class Credential
    {
        internal string Email, Password;
    }

    public static class EmailAuthProvider
    {
        public static Credential GetCredential(string email, string password)
        {
            return new Credential { Email = email, Password = password };
        }
    }

    public sealed class FirebaseUser : IUserInfo
    {
        sealed class PasswordInfo : IUserInfo
        {
            public string DisplayName { get; set; }
            public string Email { get; set; }
            public Uri PhotoUrl { get; set; }
            public string ProviderId { get { return "password"; } }
            public string UserId { get; set; }
        }

        internal string Password;
        internal FirebaseUser(string userId) { UserId = userId; }

        public string UserId { get; private set; }
        public string DisplayName { get; private set; }
        public string Email { get; internal set; }
        public Uri PhotoUrl { get; private set; }
        public string ProviderId { get { return "firebase"; } }
        public bool IsAnonymous { get { return Email == null; } }
        public bool IsEmailVerified { get; private set; }
        public IEnumerable<IUserInfo> ProviderData
        {
            get
            {
                if (IsAnonymous) return new IUserInfo[0];
                return new IUserInfo[] { new PasswordInfo { DisplayName = DisplayName, Email = Email, PhotoUrl = PhotoUrl, UserId = Email } };
            }
        }

        public Task UpdateUserProfileAsync(UserProfile profile)
        {
            if (profile.DisplayName != null) DisplayName = profile.DisplayName;
            if (profile.PhotoUrl != null) PhotoUrl = profile.PhotoUrl;
            return Task.CompletedTask;
        }

        public Task SendEmailVerificationAsync()
        {
            if (IsAnonymous) return FirebaseAuth.Fail(AuthError.Failure, "The user has no e-mail address.");
            IsEmailVerified = true;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Gives "token-" followed by the user id, a fixed string with no expiry that forceRefresh
        /// does not change; the SDK returns a signed ID token that it renews.
        /// </summary>
        public Task<string> TokenAsync(bool forceRefresh)
        {
            return Task.FromResult("token-" + UserId);
        }

        /// <summary>
        /// Does nothing here, because accounts live only in this process; the SDK fetches the
        /// account's current state from the server.
        /// </summary>
        public Task ReloadAsync() { return Task.CompletedTask; }

        public Task<FirebaseUser> LinkWithCredentialAsync(Credential credential)
        {
            return FirebaseAuth.DefaultInstance.Link(this, credential);
        }
    }

    public sealed class FirebaseAuth
    {
        static readonly FirebaseAuth instance = new FirebaseAuth();
        readonly object gate = new object();
        readonly Dictionary<string, FirebaseUser> byEmail = new Dictionary<string, FirebaseUser>();
        FirebaseUser current;

        FirebaseAuth() { }

        public static FirebaseAuth DefaultInstance { get { return instance; } }

        public FirebaseUser CurrentUser { get { lock (gate) return current; } }

        public Task<FirebaseUser> SignInAnonymouslyAsync()
        {
            lock (gate)
            {
                if (current == null || !current.IsAnonymous) current = new FirebaseUser(NewUid());
                return Task.FromResult(current);
            }
        }

        public Task<FirebaseUser> CreateUserWithEmailAndPasswordAsync(string email, string password)
        {
            lock (gate)
            {
                Task<FirebaseUser> refused = Check(email, password);
                if (refused != null) return refused;
                if (byEmail.ContainsKey(email)) return Fail<FirebaseUser>(AuthError.EmailAlreadyInUse, "The email address is already in use by another account.");
                current = new FirebaseUser(NewUid()) { Email = email, Password = password };
                byEmail[email] = current;
                return Task.FromResult(current);
            }
        }

        public Task<FirebaseUser> SignInWithEmailAndPasswordAsync(string email, string password)
        {
            lock (gate)
            {
                FirebaseUser user;
                if (email == null || !byEmail.TryGetValue(email, out user)) return Fail<FirebaseUser>(AuthError.UserNotFound, "There is no user record corresponding to this identifier.");
                if (user.Password != password) return Fail<FirebaseUser>(AuthError.WrongPassword, "The password is invalid.");
                current = user;
                return Task.FromResult(user);
            }
        }

        public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
        {
            return SignInWithEmailAndPasswordAsync(credential.Email, credential.Password);
        }

        public void SignOut()
        {
            lock (gate) current = null;
        }

        internal Task<FirebaseUser> Link(FirebaseUser user, Credential credential)
        {
            lock (gate)
            {
                Task<FirebaseUser> refused = Check(credential.Email, credential.Password);
                if (refused != null) return refused;
                if (!user.IsAnonymous) return Fail<FirebaseUser>(AuthError.Failure, "The user already has an e-mail account.");
                if (byEmail.ContainsKey(credential.Email)) return Fail<FirebaseUser>(AuthError.CredentialAlreadyInUse, "This credential is already associated with a different user account.");
                user.Email = credential.Email;
                user.Password = credential.Password;
                byEmail[credential.Email] = user;
                return Task.FromResult(user);
            }
        }

        static Task<FirebaseUser> Check(string email, string password)
        {
            int at = email == null ? -1 : email.IndexOf('@');
            if (at <= 0 || email.IndexOf('.', at) < 0) return Fail<FirebaseUser>(AuthError.InvalidEmail, "The email address is badly formatted.");
            if (password == null || password.Length < 6) return Fail<FirebaseUser>(AuthError.WeakPassword, "The password must be 6 characters long or more.");
            return null;
        }

        internal static Task Fail(AuthError error, string message)
        {
            return Task.FromException(new FirebaseException((int)error, message));
        }

        static Task<T> Fail<T>(AuthError error, string message)
        {
            return Task.FromException<T>(new FirebaseException((int)error, message));
        }

        static string NewUid()
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            var c = new char[28];
            for (int i = 0; i < c.Length; i++) c[i] = chars[Random.Shared.Next(chars.Length)];
            return new string(c);
        }
    }
}
