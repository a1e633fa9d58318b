/*
 * Connects the game to Firebase Auth and the Realtime Database. Each time a Menu scene loads, it
 * signs in anonymously, fetches version info, waits for a signed-in user, then writes the player's
 * profile and uploads queued matches. Both leaderboards are built from many single-row queries,
 * each ordered by "rank" and limited to one child. Their ValueChanged events fill ListLeaderTop
 * and ListLeaderMy slot by slot, and the filled rows are then re-sorted locally by chips. The
 * my-rank board is rebuilt whenever the player's own rank node changes: older scroll coroutines
 * are stopped through shared flags and a new window is loaded around the new rank. Loading a Play
 * scene detaches every row handler and clears both lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Firebase;
using Firebase.Auth;
using Firebase.Unity.Editor;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using Firebase.Database;
using Firebase.Extensions;
using UnityEngine.Purchasing;

public class FirebaseManager : Singleton<FirebaseManager> {

  /// <summary>
  /// Default FirebaseAuth instance, set in InitializeFirebase. Most methods below dereference it
  /// without a null check, so InitializeFirebase must have run first.
  /// </summary>
  protected Firebase.Auth.FirebaseAuth auth;
  private Firebase.Auth.FirebaseAuth otherAuth;
  private Firebase.AppOptions otherAuthOptions = new Firebase.AppOptions {
    ApiKey = "",
    AppId = "",
    ProjectId = "",

  };
  protected Dictionary<string, Firebase.Auth.FirebaseUser> userByAuth = new Dictionary<string, Firebase.Auth.FirebaseUser>();
  protected string displayName = "";
  /// <summary>
  /// Rolling in-memory log written only by DebugLog. It is guarded by logLock because DebugLog is
  /// called from ContinueWith continuations, which need not run on the Unity main thread.
  /// </summary>
  private string logText = "";
  private readonly object logLock = new object();
  private const int kMaxLogSize = 16382;
  /// <summary>
  /// First rank of the 100-rank page that holds the player's rank, such as 201 for rank 250; -1
  /// until MyRankChange sees a rank.
  /// </summary>
  public int MyRankStart
  {
    get
    {
      return myRankStart;
    }
  }
  /// <summary>
  /// Index r-1 holds the row for rank r. SetLeaderFromSnap indexes up to [NumberLeader - 1] and
  /// also the slot after the current one, so each list needs at least NumberLeader entries.
  /// </summary>
  [NonSerialized]
  public List<LeaderBoard> ListLeaderTop = new List<LeaderBoard>();
  [NonSerialized]
  public List<LeaderBoard> ListLeaderMy = new List<LeaderBoard>();

  private int myRankStart = -1;
  private bool fetchingToken = false;
  private Firebase.DependencyStatus dependencyStatus = Firebase.DependencyStatus.UnavailableOther;
  private DatabaseReference db;

  /// <summary>
  /// Page size of the my-rank window and the upper bound on the rank positions that either list
  /// accepts.
  /// </summary>
  private const int NumberLeader = 100;

  /// <summary>
  /// Set by the UI through the ContinueLoad* methods. A scroll coroutine waits on its flag and
  /// clears it at every tenth rank, so rows arrive in chunks of ten per request.
  /// </summary>
  private ObscuredBool continueLoadTopRank_Last = false;
  private ObscuredBool continueLoadMyRank_Last = false;
  private ObscuredBool continueLoadTopRank_First = false;
  private ObscuredBool continueLoadMyRank_First = false;



  /// <summary>
  /// forceBreak* make a running my-rank scroll coroutine exit at its next wake-up;
  /// runningCoroutine* record that it has started. loading*Around stays true while the first window
  /// is loading and turns the ContinueLoad* setters into no-ops.
  /// </summary>
  ObscuredBool forceBreakOldMyFirst = false;
  ObscuredBool forceBreakOldMyLast = false;
  ObscuredBool runningCoroutineMyFirst = false;
  ObscuredBool runningCoroutineMyLast = false;
  ObscuredBool forceBreakOldTop = false;
  ObscuredBool loadingMyRankAround = true;
  ObscuredBool loadingTopRankAround = true;
  /// <summary>
  /// The player's own leaders/&lt;uniqueId&gt;/rank node. It is hooked to MyRankChange once and
  /// stays hooked across scenes.
  /// </summary>
  private DatabaseReference refMyRank;
  /// <summary>
  /// Every live row query is kept here so its handler can be detached again on a rank change or
  /// when a Play scene loads.
  /// </summary>
  List<Query> myRankRef = new List<Query>();
  List<Query> topRankRef = new List<Query>();
  /// <summary>
  /// -1 until the first rank event arrives. Because -1 &lt;= NumberLeader, an unknown rank is
  /// treated as being inside the top 100.
  /// </summary>
  int rankOfMy = -1;
  bool[] OnlineRank = {true, true}; // B0 : MyLeader, B1: TopLeader
  /// <summary>
  /// LeaderRankCount counts rows newly placed since the last reset. MaxLeaderRankCount is the
  /// number of rows expected; when the count reaches it, the first load is treated as finished.
  /// </summary>
  [NonSerialized]
  public int[] LeaderRankCount = new int[2];
  [NonSerialized]
  public int[] MaxLeaderRankCount = new int[2];

  int rankStart;

  private ObscuredInt avatar = 0;
  private ObscuredString username = "";

  /// <summary>
  /// Device identifier used as the key under users/ and leaders/; it is assigned in
  /// InitializeFirebase.
  /// </summary>
  private ObscuredString uniqueId = "";

  /// <summary>
  /// Nothing else starts here: everything follows from OnLoadNewLevel, and DontDestroyOnLoad keeps
  /// this object and its listeners alive across scene loads.
  /// </summary>
  public void Awake() {
    SceneManager.sceneLoaded += OnLoadNewLevel;
    DontDestroyOnLoad(this);
  }
  /// <summary>
  /// Sign-in and the version fetch are only started, so the coroutine polls each frame until a
  /// current user exists before any database write that needs it.
  /// </summary>
  IEnumerator CheckAndFixDependencis() {
    InitializeFirebase();
    CheckUpdateVersion();
    yield return new WaitUntil(() => auth != null && auth.CurrentUser != null);
    UserSetData();
    SaveMatch();
  }
  /// <summary>
  /// uniqueId is assigned before sign-in starts because HandleSigninResult builds its users/ path
  /// from it.
  /// </summary>
  private void InitializeFirebase() {
    FirebaseEditorExtensions.SetEditorDatabaseUrl(FirebaseApp.DefaultInstance, "https://game-leaderboard.example/");

    DebugLog("Setting up Firebase Auth");
    auth = Firebase.Auth.FirebaseAuth.DefaultInstance;
    uniqueId = DeviceUniqueIdentifier.Id;
    SigninAnonymouslyAsync();
  }

  IEnumerator WaitUntilDependencyAvailable() {
    yield return new WaitUntil (()=> this.dependencyStatus == Firebase.DependencyStatus.Available);
  }

  /// <summary>
  /// Creates the email account, copies the stored player name into its profile and reports success.
  /// It then sends a verification email, signs out and falls back to anonymous sign-in, so the new
  /// account is not left signed in. Canceled and faulted tasks both call fail with no detail, and
  /// both callbacks run inside the continuation.
  /// </summary>
  public Task CreateAccountEmail(string email, string password, System.Action success = null, System.Action fail = null)
  {
    return auth.CreateUserWithEmailAndPasswordAsync(email, password).ContinueWith(task => {
      if (task.IsCanceled) {

        if (fail != null)
          fail();
        return;
      }
      if (task.IsFaulted) {
        if (fail != null)
          fail();
        return;
      }
      FirebaseUser user = task.Result;
      UserProfile info = new UserProfile { DisplayName = ZPlayerPrefs.GetString("playerName")};
      // The profile update and the verification email are started without checking their results.
      user.UpdateUserProfileAsync(info);
      if (success != null)
        success();
      user.SendEmailVerificationAsync().ContinueWith((Task sendTask) => {
      });
      // Signing in anonymously again leaves a current user, which the Menu setup coroutine waits
      // for.
      auth.SignOut();
      SigninAnonymouslyAsync();

    }
          );
  }

  // Example code for signing in with an email and password.
  public Task SigninAsync(string email, string password, System.Action success = null, System.Action fail = null)
  {
    // The link attempt runs on its own beside the sign-in below, and its result is only logged by
    // HandleLinkCredential.
    DebugLog(String.Format("Attempting to sign in as {0}...", email));
    LinkWithCredential(email, password);
    return auth.SignInWithEmailAndPasswordAsync(email, password).ContinueWith(task => {
      // HandleSigninResult runs for every outcome, so a successful sign-in writes its database
      // entries even when the email is not yet verified.
      HandleSigninResult(task);

      if (task.IsCanceled) {
        if (fail != null)
          fail();
        return;
      }
      if (task.IsFaulted) {
        if (fail != null)
          fail();
        return;
      }
      FirebaseUser user = task.Result;

      // Only a verified email counts as success; its Firebase user id is then stored locally under
      // "fireBaseId".
      if (user.IsEmailVerified) {
        if (success != null)
          success();
        ZPlayerPrefs.SetString("fireBaseId", user.UserId);
        ZPlayerPrefs.Save();
        UserProfile info = new UserProfile { DisplayName = ZPlayerPrefs.GetString("playerName")};
        user.UpdateUserProfileAsync(info);
        Debug.LogFormat("Firebase user created successfully: {0} ({1})",
        user.DisplayName, user.UserId);
      } else {
        // An unverified sign-in resends verification, reverts to anonymous and reports failure.
        user.SendEmailVerificationAsync().ContinueWith((Task sendTask) => {
        });
        auth.SignOut();
        SigninAnonymouslyAsync();
        if (fail != null)
          fail();
      }

    }
          );

  }
  /// <summary>
  /// Signs in with an email credential like SigninAsync, but without callbacks or a verification
  /// check; only HandleSigninResult reacts.
  /// </summary>
  public Task SigninWithCredentialAsync(string email, string password)
  {
    DebugLog(String.Format("Attempting to sign in as {0}...", email));
    // Call the function defined above to build an email / password credential
    Firebase.Auth.Credential EmailCredential = Firebase.Auth.EmailAuthProvider.GetCredential(email, password);
    return auth.SignInWithCredentialAsync(EmailCredential).ContinueWith(HandleSigninResult);
  }

  public Task SigninAnonymouslyAsync()
  {
    DebugLog("Attempting to sign anonymously...");

    return auth.SignInAnonymouslyAsync().ContinueWith(HandleSigninResult);
  }



  // Track ID token changes.
  void IdTokenChanged(object sender, System.EventArgs eventArgs)
  {
    Firebase.Auth.FirebaseAuth senderAuth = sender as Firebase.Auth.FirebaseAuth;
    if (senderAuth == auth && senderAuth.CurrentUser != null && !fetchingToken)
    {
      senderAuth.CurrentUser.TokenAsync(false).ContinueWith(
        task => DebugLog(String.Format("Token[0:8] = {0}", task.Result.Substring(0, 8))));
    }
  }

  // Display user information.
  void DisplayDetailedUserInfo(Firebase.Auth.FirebaseUser user, int indentLevel)
  {
    DisplayUserInfo(user, indentLevel);
    DebugLog("  Anonymous: " + user.IsAnonymous);
    DebugLog("  Email Verified: " + user.IsEmailVerified);
    // The list is built only to count providers; the loop below reads ProviderData directly.
    var providerDataList = new List<Firebase.Auth.IUserInfo>(user.ProviderData);
    var numberOfProviders = providerDataList.Count;
    if (numberOfProviders > 0)
    {
      DebugLog("  Provider Data:");
      foreach (var providerData in user.ProviderData)
      {
        DisplayUserInfo(providerData, indentLevel + 1);
      }
    }
  }

  // Display user information.
  void DisplayUserInfo(Firebase.Auth.IUserInfo userInfo, int indentLevel)
  {
    // Two spaces per level, so level 2 gives a 4-space indent.
    string indent = new String(' ', indentLevel * 2);

    var userProperties = new Dictionary<string, string> {
      {"Display Name", userInfo.DisplayName},
      {"Email", userInfo.Email},
      {"Photo URL", userInfo.PhotoUrl != null ? userInfo.PhotoUrl.ToString() : null},
      {"Provider ID", userInfo.ProviderId},
      {"User ID", userInfo.UserId}
    };
    foreach (var property in userProperties)
    {
      // Empty fields such as a null PhotoUrl are skipped instead of being logged blank.
      if (!String.IsNullOrEmpty(property.Value))
      {
        DebugLog(String.Format("{0}{1}: {2}", indent, property.Key, property.Value));
      }
    }
  }

  // Return true if the task completed successfully, otherwise log the reason for failure.
  bool LogTaskCompletion(Task task, string operation) {
    bool complete = false;
    if (task.IsCanceled) {
      DebugLog(operation + " canceled.");
    }
    else if (task.IsFaulted) {
      DebugLog(operation + " encounted an error.");
      // Flatten unwraps nested AggregateExceptions. A FirebaseException's code is shown as an
      // AuthError name, even for non-sign-in operations such as a reload.
      foreach (Exception exception in task.Exception.Flatten().InnerExceptions) {
        string authErrorCode = "";
        Firebase.FirebaseException firebaseEx = exception as Firebase.FirebaseException;
        if (firebaseEx != null) {
          authErrorCode = String.Format("AuthError.{0}: ",
          ((Firebase.Auth.AuthError)firebaseEx.ErrorCode).ToString());
        }
        DebugLog(authErrorCode + exception.ToString());
      }
    }
    else if (task.IsCompleted) {
      DebugLog(operation + " completed");
      complete = true;
    }
    return complete;
  }

  /// <summary>
  /// After a successful sign-in, a non-anonymous account's email is stored under users/&lt;device
  /// uniqueId&gt;, then UniqueIDReset ties the device id to the account.
  /// </summary>
  private void HandleSigninResult(Task<FirebaseUser> authTask) {
    if(LogTaskCompletion(authTask, "Sign-in")) {
      DatabaseReference refUsers = FirebaseDatabase.DefaultInstance.GetReference("users/" + (string)uniqueId);
      if (auth != null && !auth.CurrentUser.IsAnonymous)
        refUsers.Child("email").SetValueAsync(auth.CurrentUser.Email);
      UniqueIDReset();
    }
  }
  /// <summary>
  /// Clears the cached PlayerPrefs leader entries of both boards and writes a fresh profile;
  /// GameSpark2Firebase calls it when the user record has no name.
  /// </summary>
  private void InitFirst() {

    DeleteOldLeader(TypeLeader.MyRank);
    DeleteOldLeader(TypeLeader.Top);
    UserSetData();
  }
  /// <summary>
  /// Writes name, avatar, status and chips to leaders/&lt;uniqueId&gt;, then writes the same
  /// dictionary with a nested location map to users/&lt;uniqueId&gt;.
  /// </summary>
  private void UserSetData() {
    DatabaseReference userRef = FirebaseDatabase.DefaultInstance.GetReference("users/" + (string)uniqueId);
    DatabaseReference ladderRef = FirebaseDatabase.DefaultInstance.GetReference("leaders/" + (string)uniqueId);

    // This uses Unity's own device identifier, which is separate from uniqueId.
    userRef.Child("currentDevice").SetValueAsync(SystemInfo.deviceUniqueIdentifier);

    Dictionary<string, object> ladderData = new Dictionary<string, object>();

    ladderData["name"] = ZPlayerPrefs.GetString("playerName");
    ladderData["avatar"] = ZPlayerPrefs.GetInt("idAvatar");
    ladderData["status"] = ZPlayerPrefs.GetString("status");
    ladderData["chip"] = ZPlayerPrefs.GetLong("playerXu");
    ladderRef.UpdateChildrenAsync(ladderData).ContinueWith(snap => {
    });

    Dictionary<string, object> locationData = new Dictionary<string, object>();
    locationData["country"] = ZPlayerPrefs.GetString("country");
    locationData["flag"] = ZPlayerPrefs.GetString("flag");
    locationData["city"] = ZPlayerPrefs.GetString("city");
    ladderData["location"] = locationData;
    userRef.UpdateChildrenAsync(ladderData);
  }
  /// <summary>
  /// For email accounts whose users/&lt;Firebase uid&gt; record has no uniqueId yet, it looks for
  /// any user record that already carries this device's uniqueId. It writes the id under the
  /// account only when no such record exists.
  /// </summary>
  private void UniqueIDReset() {
    if (auth.CurrentUser.IsAnonymous == false) {
      DatabaseReference refUniqueID = FirebaseDatabase.DefaultInstance.GetReference("users/" + auth.CurrentUser.UserId).Child("uniqueId");

      refUniqueID.GetValueAsync().ContinueWith(snapShot => {
        if (!snapShot.Result.Exists) {
          // LimitToFirst(1) is enough because only the existence of a match decides the branch.
          Query userQuery = FirebaseDatabase.DefaultInstance.GetReference("users").OrderByChild("uniqueId").EqualTo((string)uniqueId).LimitToFirst(1);
          userQuery.GetValueAsync().ContinueWith(snap => {
            if (snap.Result.Exists) {
              DatabaseReference refEmailOld = snap.Result.Reference.Parent.Child("email");
              refEmailOld.GetValueAsync().ContinueWith(emailSnap => {
              });
            }
            else {
              refUniqueID.SetValueAsync((string)uniqueId);
            }
          });
        }
      });
    }
  }
  /// <summary>
  /// Attaches an email credential to whichever user is signed in, which may be the anonymous one;
  /// it returns early, with a log line, when nobody is signed in.
  /// </summary>
  private void LinkWithCredential(string email, string password) {
    if (auth.CurrentUser == null) {
      DebugLog("Not signed in, unable to link credential to user.");
      return;
    }
    DebugLog("Attempting to link credential to user...");
    Firebase.Auth.Credential cred =
    Firebase.Auth.EmailAuthProvider.GetCredential(email, password);
    auth.CurrentUser.LinkWithCredentialAsync(cred).ContinueWith(HandleLinkCredential);

  }
  public void ReloadUser() {
    if (auth.CurrentUser == null) {
      DebugLog("Not signed in, unable to reload user.");
      return;
    }
    DebugLog("Reload User Data");
    auth.CurrentUser.ReloadAsync().ContinueWith(HandleReloadUser);
  }
  private void HandleReloadUser(Task authTask) {
    if (LogTaskCompletion(authTask, "Reload"))
    {
      DisplayDetailedUserInfo(auth.CurrentUser, 1);
    }
  }

  private void GetUserInfo() {
    if (auth.CurrentUser == null) {
      DebugLog("Not signed in, unable to get info.");
      return;
    }
    DebugLog("Current user info:");
    DisplayDetailedUserInfo(auth.CurrentUser, 1);
  }

  /// <summary>
  /// fetchingToken is raised before the request and cleared in the handler whatever the outcome,
  /// which keeps IdTokenChanged from logging in between.
  /// </summary>
  public void GetUserToken() {
    if (auth.CurrentUser == null) {
      DebugLog("Not signed in, unable to get token.");
      return;
    }
    DebugLog("Fetching user token");
    fetchingToken = true;
    auth.CurrentUser.TokenAsync(false).ContinueWith(HandleGetUserToken);
  }

  private void HandleGetUserToken(Task<string> authTask) {
    fetchingToken = false;
    if (LogTaskCompletion(authTask, "User token fetch")){
      DebugLog("Token fetched");
    }
  }

  void HandleLinkCredential(Task<FirebaseUser> authTask) {
    if (LogTaskCompletion(authTask, "Link Credential")) {
      DisplayDetailedUserInfo(auth.CurrentUser, 1);
    }
  }
  /// <summary>
  /// Applies the display name only after a successful creation. Otherwise it returns an already
  /// completed task, so callers always have something to await.
  /// </summary>
  private Task HandleCreateUserAsync(Task<FirebaseUser> authTask, string newDisplayName = null) {
    if (LogTaskCompletion(authTask, "User Creation")) {
      if (auth.CurrentUser != null){
        DebugLog(String.Format("User Info: {0}  {1}", auth.CurrentUser.Email, auth.CurrentUser.ProviderId));

        return UpdateUserProfileAsync(newDisplayName: newDisplayName);
      }
    }
    return Task.FromResult(0);
  }
  public Task UpdateUserProfileAsync(string newDisplayName = null) {
    if (auth.CurrentUser == null) {
      DebugLog("Not signed in, unable to update user profile");
      return Task.FromResult(0);
    }
    // A null argument keeps the previous name: calling with "A" and then with null sends "A" both
    // times.
    displayName = newDisplayName ?? displayName;
    DebugLog("Updating user profile");

    // PhotoUrl is passed back unchanged so that the profile update does not drop it.
    return auth.CurrentUser.UpdateUserProfileAsync(new UserProfile {
      DisplayName = displayName,
      PhotoUrl = auth.CurrentUser.PhotoUrl,
    }).ContinueWith(HandleUpdateUserProfile);
  }
  void HandleUpdateUserProfile(Task authTask) {
    if (LogTaskCompletion(authTask, "User profile")) {
      DisplayDetailedUserInfo(auth.CurrentUser, 1);
    }
  }

  /// <summary>
  /// Runs only in build index 1. Queries left from an earlier visit are reattached and the scroll
  /// is set up one second later. Otherwise a window starting at rank 0 is built, with its end
  /// chosen as traced below.
  /// </summary>
  public void StartListenerLeaderboardTop() {
    if (SceneManager.GetActiveScene().buildIndex != 1)
      return;

    if (topRankRef.Count > 0) {
      // resume
      for (int i = 0; i < topRankRef.Count; i++) {
        topRankRef[i].ValueChanged += GetTopLeaderboardHandle;
      }
      LeaderManager.Instance.TurnOnline(TypeLeader.Top);
      Invoke("SetOnTopScrollLoadRank", 1f);
      return;
    }
    int rStart = 0;
    int rEnd = 10;

    // rankOfMy 12 gives rEnd 17; 98 gives 100 because 103 is not below 100; 250 keeps 10; an
    // unknown -1 gives 4.
    if (rankOfMy <= NumberLeader) {
      if (rankOfMy + 5 < NumberLeader)
        rEnd = rankOfMy + 5;
      else
        rEnd = NumberLeader;
    }

    // The first coroutine loads the window at once. The second extends it from rEnd toward
    // NumberLeader only when the UI asks.
    StartCoroutine(ListenerTop(rStart, rEnd));
    StartCoroutine(ListenerTopRank_ScrollLast(rStart, rEnd));
  }
  /// <summary>
  /// Hooks the rank node once, and its first event builds the window through MyRankChange. On a
  /// return visit the stored row queries are reattached instead.
  /// </summary>
  public void GetMyRankLeaderboard() {


    if (SceneManager.GetActiveScene().buildIndex != 1) {
      return;
    }

    if (refMyRank == null) {
      refMyRank = FirebaseDatabase.DefaultInstance
      .GetReference("leaders/" + (string)uniqueId).Child("rank");
      refMyRank.ValueChanged += MyRankChange;
    }
    if (myRankRef.Count > 0) {
      // resume

      for (int i = 0; i < myRankRef.Count; i++) {
        myRankRef[i].ValueChanged += GetMyLeaderboardHandle;
      }
      LeaderManager.Instance.TurnOnline(TypeLeader.MyRank);

      Invoke("SetOnMyScrollLoadRank", 1f);

    }
  }
  /// <summary>
  /// Ignored during the first load, so a scroll before the window is complete cannot start
  /// extending it; SetOnTopScrollLoadRank and SetOnMyScrollLoadRank clear the loading flags.
  /// </summary>
  public void ContinueLoadTopRank_Last(bool b) {

    if (loadingTopRankAround)
      return;
    continueLoadTopRank_Last = b;
  }
  public void ContinueLoadTopRank_First(bool b) {

    if (loadingTopRankAround)
      return;
    continueLoadTopRank_First = b;
  }
  public void ContinueLoadMyRank_First(bool b) {
    if (loadingMyRankAround)
      return;
    continueLoadMyRank_First = b;
  }
  public void ContinueLoadMyRank_Last(bool b) {
    if (loadingMyRankAround)
      return;
    continueLoadMyRank_Last = b;
  }

  IEnumerator ListenerTop(int startLoad, int endLoad) {
    // A window from 0 to 17 expects 17 rows before the first load counts as finished.
    MaxLeaderRankCount[(int)TypeLeader.Top] = endLoad - startLoad;
    LeaderRankCount[(int)TypeLeader.Top] = 0;

    OnlineRank[(int)TypeLeader.Top] = true;
    for (int i = startLoad; i < endLoad; i++) {
      // StartAt(i, "rank") with LimitToFirst(1) returns the first leader whose rank is i or more,
      // so each query follows one position.
      Query leaderQuery = FirebaseDatabase.DefaultInstance
      .GetReference("leaders")
      .OrderByChild("rank")
      .StartAt(i, "rank")
      .LimitToFirst(1);

      leaderQuery.ValueChanged += GetTopLeaderboardHandle;
      topRankRef.Add(leaderQuery);


      // The pause spreads the query registrations out instead of opening them all in one frame.
      yield return new WaitForSeconds(Const.ThoiGianChoLoad1Leader);
    }


  }
  /// <summary>
  /// Adds one rank at a time from endLoad up to 99. At each multiple of 10 it clears the request
  /// flag and repositions the scroll, so with endLoad 17, ranks 17 to 19 can load on one request
  /// and 20 waits for the next.
  /// </summary>
  protected IEnumerator ListenerTopRank_ScrollLast(int startLoad, int endLoad) {
    for (int i = endLoad; i < NumberLeader; i++) {

      // Reset
      if (i % 10 == 0) {
        continueLoadTopRank_Last = false;
        LeaderManager.Instance.SetUpRankScroll(i, MaxLeaderRankCount[(int)TypeLeader.Top], TypeLeader.Top);
      }


      // wait To Scroll
      yield return new WaitForSeconds(Const.ThoiGianChoLoad1Leader);
      // Also pauses while a scene other than build index 1 is active.
      yield return new WaitUntil(() => continueLoadTopRank_Last && SceneManager.GetActiveScene().buildIndex == 1);


      // update MaxLeaderRankCount
      if (MaxLeaderRankCount[(int)TypeLeader.Top] < NumberLeader) {
        // The expected total grows by one for each extra row, capped at NumberLeader.
        MaxLeaderRankCount[(int)TypeLeader.Top]++;
      }
      // Start actucal load one leader
      Query leaderQuery = FirebaseDatabase.DefaultInstance
      .GetReference("leaders")
      .OrderByChild("rank")
      .StartAt(i, "rank")
      .LimitToFirst(1);
      leaderQuery.ValueChanged += GetTopLeaderboardHandle;
      topRankRef.Add(leaderQuery);
      OnlineRank[(int)TypeLeader.Top] = true;
    }
  }
  // Receive realtime changes to the value at the reference,
  // and display it in the log.
  void GetTopLeaderboardHandle(object sender, ValueChangedEventArgs e) {
    
    // Errors and events that arrive outside build index 1 are dropped.
    if (e.DatabaseError != null)
      return;
    if (SceneManager.GetActiveScene().buildIndex != 1)
      return;
    

    Debug.Log("Received values for top leaders: " + e.Snapshot.GetRawJsonValue() + " - " + ListLeaderTop.Count);
    if (e.Snapshot != null && e.Snapshot.ChildrenCount > 0) {
     
      foreach (var childSnapshot in e.Snapshot.Children) {
        // A child with no chip value ends handling of the whole event, not just that child.
        if (childSnapshot.Child("chip") == null || childSnapshot.Child("chip").Value == null)
          return;

        if (childSnapshot.Child("rank").Exists) {
          // Get rank from snap
          int rank = int.Parse(childSnapshot.Child("rank").Value.ToString());
          
          // For the top board, the stored rank is used directly as the list position.
          SetLeaderFromSnap(ListLeaderTop, childSnapshot, rank, TypeLeader.Top);

          LeaderManager.Instance.TurnOnline(TypeLeader.Top);
        }
      }
    }
   
  }
  // Nguoi choi so hang bi thay doi -> thay doi xep hang My Rank
  protected void MyRankChange(object sender, ValueChangedEventArgs e) {

    if (SceneManager.GetActiveScene().buildIndex != 1)
      return;
    DataSnapshot dts = e.Snapshot;

    if (dts == null || !dts.Exists)
      return;

    // An event repeating the known rank changes nothing.
    if (rankOfMy == int.Parse(dts.Value.ToString()))
      return;

	rankStart = (int.Parse(dts.Value.ToString()) - 1) / NumberLeader * NumberLeader + 1;

    rankOfMy = int.Parse(dts.Value.ToString());
    

    OnlineRank[(int)TypeLeader.MyRank] = true;

    if (SceneManager.GetActiveScene().buildIndex != 1)
      return;
    // Older scroll coroutines cannot be stopped directly, so the flags make them exit at their
    // next wake-up.
    if (myRankRef.Count > 0) {
      if (runningCoroutineMyFirst) {
        forceBreakOldMyFirst = true;
      }
      if (runningCoroutineMyLast) {
        forceBreakOldMyLast = true;
      }
    }
    // Handlers of the old window are detached before the list is cleared, so late events from it
    // stop writing rows.
    for (int i = 0; i < myRankRef.Count; i++) {
      myRankRef[i].ValueChanged -= GetMyLeaderboardHandle;
    }
    myRankRef.Clear();

    // Set before the new queries start, because GetMyLeaderboardHandle turns ranks into positions
    // relative to this value.
    myRankStart = rankStart;

    LeaderManager.Instance.ClearOfflineLeader(TypeLeader.MyRank);

    LeaderManager.Instance.SetupMyRankRange();

    // Five ranks each side of the player, clamped to the page: rank 250 on page 201 gives 245 to
    // 255, and rank 203 gives 200 to 208.
    int rStart = rankOfMy - 5 > rankStart - 1 ? rankOfMy - 5 : rankStart - 1;
    int rEnd = rankOfMy + 5 < rankStart + NumberLeader - 1 ? rankOfMy + 5 : rankStart + NumberLeader - 1;

    MaxLeaderRankCount[(int)TypeLeader.MyRank] = rEnd - rStart;
    LeaderRankCount[(int)TypeLeader.MyRank] = 0;

    // Keeps ContinueLoadMyRank_* inert until SetOnMyScrollLoadRank runs after the window is
    // filled.
    loadingMyRankAround = true;

    // The window itself, then two coroutines that extend it upward and downward on request.
    StartCoroutine(ListenerMyRank(rStart, rEnd));
    StartCoroutine(ListenerMyRank_ScrollFirst(rStart, rEnd));
    StartCoroutine(ListenerMyRank_ScrollLast(rStart, rEnd));


  }
  /// <summary>
  /// Same as ListenerTop for the my-rank window; the counters were already reset by MyRankChange.
  /// </summary>
  protected IEnumerator ListenerMyRank(int startLoad, int endLoad) {
    // Update 1 so hang

    for (int i = startLoad; i < endLoad; i++) {
      Query leaderQuery = FirebaseDatabase.DefaultInstance
      .GetReference("leaders")
      .OrderByChild("rank")
      .StartAt(i, "rank")
      .LimitToFirst(1);

      leaderQuery.ValueChanged += GetMyLeaderboardHandle;
      myRankRef.Add(leaderQuery);

      yield return new WaitForSeconds(Const.ThoiGianChoLoad1Leader); // Over Load
    }
  }
  /// <summary>
  /// Walks from startLoad - 1 down to rankStart - 1 on request. The flag is cleared each time i + 1
  /// is a multiple of 10: with start 245, rows 244 to 240 follow the first request and 239 waits
  /// for the next.
  /// </summary>
  protected IEnumerator ListenerMyRank_ScrollFirst(int startLoad, int endLoad) {

    runningCoroutineMyFirst = true;
    yield return new WaitForSeconds(Const.ThoiGianChoLoad1Leader);
    for (int i = startLoad - 1; i >= rankStart - 1; i--) {
      if ((i + 1) % 10 == 0) {
        continueLoadMyRank_First = false;
        // Position 0 keeps the scroll at the top while rows are added above.
        LeaderManager.Instance.SetUpRankScroll(0, MaxLeaderRankCount[(int)TypeLeader.MyRank], TypeLeader.MyRank);
      }
      yield return new WaitUntil(() => (continueLoadMyRank_First || forceBreakOldMyFirst) && SceneManager.GetActiveScene().buildIndex == 1);

      // The cancel flag is consumed here, so the next coroutine starts without it.
      if (forceBreakOldMyFirst) {
        forceBreakOldMyFirst = false;
        yield break;
      }
      if (MaxLeaderRankCount[(int)TypeLeader.MyRank] < NumberLeader) {
        MaxLeaderRankCount[(int)TypeLeader.MyRank]++;
      }


      Query leaderQuery = FirebaseDatabase.DefaultInstance
      .GetReference("leaders")
      .OrderByChild("rank")
      .StartAt(i, "rank")
      .LimitToFirst(1);
      leaderQuery.ValueChanged += GetMyLeaderboardHandle;
      myRankRef.Add(leaderQuery);
      OnlineRank[(int)TypeLeader.MyRank] = true;

      yield return new WaitForSeconds(Const.ThoiGianChoLoad1Leader); // Over Load

    }
    runningCoroutineMyFirst = false;
  }
  // More
  protected IEnumerator ListenerMyRank_ScrollLast(int startLoad, int endLoad) {
    // Update 1 so hang

    runningCoroutineMyLast = true;
    yield return new WaitForSeconds(Const.ThoiGianChoLoad1Leader);
    for (int i = endLoad; i < rankStart + NumberLeader - 1; i++) {

      // Reset
      if (i % 10 == 0) {
        continueLoadMyRank_Last = false;
        // Passing the current count for both values keeps the scroll at the bottom while rows are
        // added below.
        LeaderManager.Instance.SetUpRankScroll(MaxLeaderRankCount[(int)TypeLeader.MyRank], MaxLeaderRankCount[(int)TypeLeader.MyRank], TypeLeader.MyRank);
      }

      yield return new WaitUntil(() => (continueLoadMyRank_Last || forceBreakOldMyLast) && SceneManager.GetActiveScene().buildIndex == 1);

      if (forceBreakOldMyLast) {
        forceBreakOldMyLast = false;
        yield break;
      }

      if (MaxLeaderRankCount[(int)TypeLeader.MyRank] < NumberLeader) {
        MaxLeaderRankCount[(int)TypeLeader.MyRank]++;
      }

      Query leaderQuery = FirebaseDatabase.DefaultInstance
      .GetReference("leaders")
      .OrderByChild("rank")
      .StartAt(i, "rank")
      .LimitToFirst(1);
      leaderQuery.ValueChanged += GetMyLeaderboardHandle;
      myRankRef.Add(leaderQuery);
      OnlineRank[(int)TypeLeader.MyRank] = true;

      yield return new WaitForSeconds(Const.ThoiGianChoLoad1Leader); // Over Load

    }
    runningCoroutineMyLast = false;
  }
  /// <summary>
  /// Converts a stored rank to a page position: rank 250 with myRankStart 201 goes to slot 50.
  /// Ranks off the page give values outside 1 to 100, which SetLeaderFromSnap rejects.
  /// </summary>
  protected void GetMyLeaderboardHandle(object sender, ValueChangedEventArgs e) {
    if (e.DatabaseError != null)
      return;

    if (SceneManager.GetActiveScene().buildIndex != 1)
      return;
    
    if (e.Snapshot != null && e.Snapshot.ChildrenCount > 0) {
      foreach (var childSnapshot in e.Snapshot.Children) {
        if (childSnapshot.Child("chip") == null || childSnapshot.Child("chip").Value == null)
          return;

        if (childSnapshot.Child("rank").Exists) {

          int rank;

          // Get rank from snap
          rank = int.Parse(childSnapshot.Child("rank").Value.ToString()) - this.myRankStart + 1;

          SetLeaderFromSnap(ListLeaderMy, childSnapshot, rank, TypeLeader.MyRank);

          LeaderManager.Instance.TurnOnline(TypeLeader.MyRank);
        }
      }
    }
  }
  /// <summary>
  /// An active row with the same key is updated in place and the list is re-sorted. Otherwise the
  /// slot for the rank is filled and counted. Once the count reaches its expected total, the scroll
  /// setup is scheduled, but only while that board is still in its loading phase.
  /// </summary>
  private void SetLeaderFromSnap(List<LeaderBoard> listLeader, DataSnapshot childSnapshot, int rank, TypeLeader typeLeader) {
    if (rank < 1 || rank > NumberLeader) {
      return;
    }
    long balance = childSnapshot.Child("chip").Exists ? (long)childSnapshot.Child("chip").Value : 0;
    string leaderName = childSnapshot.Child("name").Exists ? childSnapshot.Child("name").Value.ToString() : "";


    string status = "";
    if (childSnapshot.Child("status").Exists) {
      status = childSnapshot.Child("status").Value.ToString();
    }

    int avatarID = childSnapshot.Child("avatar").Exists ? int.Parse((childSnapshot.Child("avatar").Value.ToString())) : 0;

    int typeLeaderInt = (int)typeLeader;

    bool updatedExisting = false;
    foreach (LeaderBoard leader in listLeader) {

      // Only active rows can match, so a row hidden elsewhere is refilled as a new one.
      if (leader.UserId == childSnapshot.Key &&  leader.MyObject != null && leader.MyObject.activeSelf) {
        // Update
        updatedExisting = true;
        leader.DisplayName = leaderName;
        leader.PlayerXu = balance;
        leader.AvatarID = avatarID;
        leader.Avatar = AvatarSprites.GetSprite(leader.AvatarID);

        // The scroll is repositioned when the updated row is the player's own.
        if ((ObscuredString)childSnapshot.Key == uniqueId) {
          LeaderManager.Instance.SetUpRankScroll(typeLeader);
        }


        ChangeRankOffline(listLeader, typeLeader);
        break;
      }
    }

    if (!updatedExisting) {
      LeaderRankCount[typeLeaderInt]++;
      // First Set Up -> Update one leader from open scene

      listLeader[rank - 1].DisplayName = leaderName;
      listLeader[rank - 1].PlayerXu = balance;
      listLeader[rank - 1].AvatarID = avatarID;
      listLeader[rank - 1].Avatar = AvatarSprites.GetSprite(listLeader[rank - 1].AvatarID);

      listLeader[rank - 1].Rank = rank;
      listLeader[rank - 1].MyObject.SetActive(true);
      listLeader[rank - 1].UserId = childSnapshot.Key;

      if (LeaderRankCount[typeLeaderInt] >= MaxLeaderRankCount[typeLeaderInt]) {

        // The delays let the remaining events of the same batch land before the scroll is set up.
        if (LeaderRankCount[typeLeaderInt] >= MaxLeaderRankCount[typeLeaderInt]) {
          if (typeLeader == TypeLeader.MyRank && loadingMyRankAround) {

            Invoke("SetOnMyScrollLoadRank", 0.2f); // Scroll khi da ve du
          }
          else if (typeLeader == TypeLeader.Top && loadingTopRankAround) {

            Invoke("SetOnTopScrollLoadRank", 0.2f); // Scroll khi da ve du
          }
        }

        ChangeRankOffline(listLeader, typeLeader);
      }
      else {
        // When only part of the window is filled, a re-sort happens only if the new row is out of
        // order with an active neighbour. For example, 800 chips placed below a row with 500
        // triggers one.
        if (((rank - 2 >= 0) && listLeader[rank - 2].MyObject != null && listLeader[rank - 2].MyObject.activeSelf &&  listLeader[rank - 1].PlayerXu > listLeader[rank - 2].PlayerXu)
              || ((rank < NumberLeader) && listLeader[rank].MyObject != null && listLeader[rank].MyObject.activeSelf && listLeader[rank - 1].PlayerXu < listLeader[rank].PlayerXu))
          ChangeRankOffline(listLeader, typeLeader);
      }
    }
  }
  /// <summary>
  /// Exchange sort by PlayerXu, highest first, over active rows only, so hidden slots stay where
  /// they are. It calls SwitchLeader on any later active row with more chips.
  /// </summary>
  private void ChangeRankOffline(List<LeaderBoard> listLeader, TypeLeader typeLeader) {    // Sort by Chip
    bool needSetUpScroll = false;


    for (int i = 0; i < listLeader.Count - 1; i++) {
      if (listLeader[i].MyObject != null && listLeader[i].MyObject.activeSelf) {
        for (int j = i + 1; j < listLeader.Count; j++) {
          if (listLeader[j].MyObject != null && listLeader[j].MyObject.activeSelf &&  listLeader[i].PlayerXu < listLeader[j].PlayerXu) {
            listLeader[j].SwitchLeader(listLeader[i]);
            // The scroll is reset only when the player's own row took part in a switch.
            if ((ObscuredString)listLeader[j].UserId == uniqueId || (ObscuredString)listLeader[i].UserId == uniqueId)
              needSetUpScroll = true;
          }
        }
      }
    }
    if (needSetUpScroll) {
      LeaderManager.Instance.SetUpRankScroll(typeLeader);
    }
  }

  /// <summary>
  /// Runs the first-time setup only when users/&lt;uniqueId&gt;/name does not exist.
  /// </summary>
  public void GameSpark2Firebase() {

    FirebaseDatabase.DefaultInstance.
    GetReference("users/" + (string)uniqueId + "/name").
    GetValueAsync().
    ContinueWith(snap => {
      if (!snap.Result.Exists) {
        InitFirst();
      }
    });
  }
  /// <summary>
  /// Deletes keys "&lt;Type&gt;1" to "&lt;Type&gt;N", where N is stored under
  /// "leaders&lt;Type&gt;Count", then the count itself. With Top and a count of 3 it removes Top1,
  /// Top2 and Top3; a missing count reads as 0 and removes nothing.
  /// </summary>
  public void DeleteOldLeader(TypeLeader typeLeader) {
    string typeLeaderString = typeLeader.ToString();

    int count = PlayerPrefs.GetInt("leaders" + typeLeaderString + "Count");
    for (int i = 1; i <= count; i++) {
      PlayerPrefs.DeleteKey(typeLeaderString + i.ToString());
    }
    PlayerPrefs.DeleteKey("leaders" + typeLeaderString + "Count");
  }


  public void UpdateChip() {
    DatabaseReference refUser = FirebaseDatabase.DefaultInstance.GetReference("users/" + (string)uniqueId);
    DatabaseReference refLeader = FirebaseDatabase.DefaultInstance.GetReference("leaders/" + (string)uniqueId);

    Dictionary<string, object> ladderData = new Dictionary<string, object>();
    ladderData["chip"] = ZPlayerPrefs.GetLong("playerXu");

    // The transaction reads and increments on the server, so writes from two devices do not lose a
    // count; a missing value counts as 0, so the first save stores 1.
    FirebaseDatabase.DefaultInstance.GetReference("users/" + (string)uniqueId + "/saveCount")
    .RunTransaction(current =>
    {
      int value = (current.Value == null ? 0 : Convert.ToInt32(current.Value)) + 1;
      current.Value = value;
      return TransactionResult.Success(current);
    });

    refLeader.UpdateChildrenAsync(ladderData);

    refUser.UpdateChildrenAsync(ladderData);
  }
  /// <summary>
  /// Stores name and avatar in the obscured fields and writes both to the users and leaders
  /// records; only the leaders write logs its outcome.
  /// </summary>
  public void UpdateNameAvatar() {

    DatabaseReference refUser = FirebaseDatabase.DefaultInstance.GetReference("users/" + (string)uniqueId);
    DatabaseReference refLeader = FirebaseDatabase.DefaultInstance.GetReference("leaders/" + (string)uniqueId);

    username = ZPlayerPrefs.GetString("playerName");
    avatar = ZPlayerPrefs.GetInt("idAvatar");
    Dictionary<string, object> ladderData = new Dictionary<string, object>();

    ladderData["name"] = (string)username;
    ladderData["avatar"] = (int)avatar;
    refUser.UpdateChildrenAsync(ladderData);

    refLeader.UpdateChildrenAsync(ladderData).ContinueWith(task => {
      if (task.Exception != null) {
        DebugLog(task.Exception.ToString());
      } else if (task.IsCompleted) {
        DebugLog("Transaction complete.");
      }
    });

  }
  public void SaveGame(string s) {
    DatabaseReference matchRef = FirebaseDatabase.DefaultInstance
    .GetReference("users/" + (string)uniqueId + "/saveGame");
    matchRef.SetValueAsync(s);
  }

  public void SaveMatch() {
    // An empty string means no matches are queued.
    if (ZPlayerPrefs.GetString("savedMatchs") == "")
      return;
    JSONObject jsonObj = new JSONObject(ZPlayerPrefs.GetString("savedMatchs"));
    // Each element of the stored JSON array is pushed under a newly generated key in matchsSaved.
    foreach (JSONObject match in jsonObj.list) {
      SaveMatch(match.ToString());
    }
    PlayerPrefs.SetString("savedMatchs", "");
    ZPlayerPrefs.Save();

  }
  private void SaveMatch(string m) {
    FirebaseDatabase.DefaultInstance
    .GetReference("matchsSaved").Push().SetValueAsync(m);

  }
  /// <summary>
  /// The new status reaches the server by rewriting the whole profile through UserSetData.
  /// </summary>
  public void SaveStatus(string status) {
    ZPlayerPrefs.SetString("status", status);
    ZPlayerPrefs.Save();
    UserSetData();
  }
  public void CheckUpdateVersion() {
    Query versionRef = FirebaseDatabase.DefaultInstance
    .GetReference("versions");

    // ContinueWithOnMainThread runs the ZPlayerPrefs writes on Unity's main thread. Missing nodes
    // become "" through Convert.ToString.
    versionRef.GetValueAsync().ContinueWithOnMainThread(result =>
    {
      string version = Convert.ToString(result.Result.Child("android").Child("version").Value);
      string features = Convert.ToString(result.Result.Child("android").Child("features").Value);
      ZPlayerPrefs.SetString("nowVersion", version);
      ZPlayerPrefs.SetString("newFeatures", features);
      ZPlayerPrefs.Save();
    });

  }
  /// <summary>
  /// Removes whole lines from the front until the text fits kMaxLogSize. The text always ends with
  /// a newline, so a single message longer than the cap is dropped completely.
  /// </summary>
  public void DebugLog(string s) {
    lock (logLock) {
      logText += s + "\n";

      while (logText.Length > kMaxLogSize) {
        int index = logText.IndexOf("\n");
        logText = logText.Substring(index + 1);
      }
    }
  }
  void OnLoadNewLevel(Scene scene, LoadSceneMode loadMode) {
    // The queries are kept and only detached, so the start methods can reattach them later.
    // refMyRank stays hooked, and MyRankChange ignores events outside build index 1.
    if (scene.name.Contains("Play")) {
      for (int i = 0; i < myRankRef.Count; i++) {
        myRankRef[i].ValueChanged -= GetMyLeaderboardHandle;
      }
      for (int i = 0; i < topRankRef.Count; i++) {
        topRankRef[i].ValueChanged -= GetTopLeaderboardHandle;
      }
      // The menu binds new rows on return; the resumed listeners fill fresh entries
      ListLeaderMy.Clear();
      ListLeaderTop.Clear();
      // Listener change or In loading process (Coroutine)
      loadingMyRankAround = true;
      loadingTopRankAround = true;
      OnlineRank[(int)TypeLeader.MyRank] = true;
      OnlineRank[(int)TypeLeader.Top] = true;

      // Stop Scroll Load
      continueLoadTopRank_Last = false;
      continueLoadMyRank_Last = false;
      continueLoadTopRank_First = false;
      continueLoadMyRank_First = false;

    }
    else if (scene.name.Contains("Menu")) {
      // A Menu load also reruns sign-in and profile setup through CheckAndFixDependencis.
      LeaderManager.Instance.SetupMyRankRange();
      StartCoroutine(CheckAndFixDependencis());
    }
  }
  /// <summary>
  /// Called by name through Invoke. It ends the loading phase, so scroll requests are accepted from
  /// then on.
  /// </summary>
  private void SetOnMyScrollLoadRank() {
    loadingMyRankAround = false;

    LeaderManager.Instance.SetUpRankScroll(TypeLeader.MyRank);
  }
  private void SetOnTopScrollLoadRank() {
    loadingTopRankAround = false;
    // Positions the top board only when the player's rank is within the top 100, which includes
    // the unknown rank -1.
    if (rankOfMy <= NumberLeader)
      LeaderManager.Instance.SetUpRankScroll(TypeLeader.Top);
  }
}
