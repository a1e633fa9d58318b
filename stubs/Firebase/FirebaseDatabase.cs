// Stand-in for the Firebase Unity SDK's Realtime Database (Firebase is not on this machine): one
// in-memory JSON tree (dictionaries, long, double, bool, string), first read from a seed file (env
// PHOM_FIREBASE_SEED, else firebase-seed.json beside the build). Writes apply at once and return
// completed tasks (a set prints "[firebase] set PATH" on standard error); a read (GetValueAsync) is
// answered two frames later; ValueChanged handlers are called on the main thread through
// UnityEngine.Engine.Post, once after subscribing and again whenever what they watch changes. Queries
// order and filter as the service does (null < false < true < numbers < strings < objects, ties by
// key). Ranks are data only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Database
{
    public sealed class FirebaseDatabase
    {
        static FirebaseDatabase instance;
        static readonly object create = new object();

        internal readonly object Gate = new object();
        internal Dictionary<string, object> Root = new Dictionary<string, object>();
        readonly List<Listener> listeners = new List<Listener>();

        sealed class Listener
        {
            public Query Query;
            public EventHandler<ValueChangedEventArgs> Handler;
            public string Last;
        }

        public static FirebaseDatabase DefaultInstance
        {
            get
            {
                lock (create)
                {
                    if (instance == null)
                    {
                        instance = new FirebaseDatabase();
                        string seed = Environment.GetEnvironmentVariable("PHOM_FIREBASE_SEED");
                        if (string.IsNullOrEmpty(seed)) seed = Path.Combine(AppContext.BaseDirectory, "firebase-seed.json");
                        if (File.Exists(seed))
                            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(seed)))
                                instance.Root = Tree.FromJson(doc.RootElement) as Dictionary<string, object> ?? instance.Root;
                    }
                    return instance;
                }
            }
        }

        public DatabaseReference GetReference(string path) { return new DatabaseReference(this, Tree.Split(path)); }

        // Runs a change under the lock, then posts the handlers whose view of the tree changed.
        internal T Change<T>(Func<T> apply)
        {
            var posts = new List<Action>();
            T result;
            lock (Gate)
            {
                result = apply();
                foreach (Listener l in listeners) Notify(l, posts);
            }
            foreach (Action a in posts) Engine.Post(a);
            return result;
        }

        internal void Subscribe(Query q, EventHandler<ValueChangedEventArgs> handler)
        {
            var posts = new List<Action>();
            lock (Gate)
            {
                var l = new Listener { Query = q, Handler = handler };
                listeners.Add(l);
                Notify(l, posts);
            }
            foreach (Action a in posts) Engine.Post(a);
        }

        internal void Unsubscribe(Query q, EventHandler<ValueChangedEventArgs> handler)
        {
            lock (Gate)
            {
                int at = listeners.FindLastIndex(l => l.Query == q && l.Handler == handler);
                if (at >= 0) listeners.RemoveAt(at);
            }
        }

        void Notify(Listener l, List<Action> posts)
        {
            DataSnapshot snap = l.Query.Snapshot();
            string json = snap.Exists ? snap.GetRawJsonValue() : null;
            if (l.Last != null && l.Last == (json ?? "")) return;
            l.Last = json ?? "";
            posts.Add(() =>
            {
                lock (Gate) if (!listeners.Contains(l)) return;
                l.Handler(l.Query, new ValueChangedEventArgs(snap, null));
            });
        }
    }

    public class Query
    {
        internal readonly FirebaseDatabase Db;
        internal readonly string[] Path;
        string[] orderBy;
        bool hasStart, hasEqual;
        object startValue, equalValue;
        string startKey, equalKey;
        int limitFirst;

        internal Query(FirebaseDatabase db, string[] path) { Db = db; Path = path; }

        Query Copy()
        {
            return new Query(Db, Path)
            {
                orderBy = orderBy, hasStart = hasStart, hasEqual = hasEqual, startValue = startValue,
                equalValue = equalValue, startKey = startKey, equalKey = equalKey, limitFirst = limitFirst
            };
        }

        public Query OrderByChild(string path) { Query q = Copy(); q.orderBy = Tree.Split(path); return q; }
        public Query StartAt(double value, string childKey) { Query q = Copy(); q.hasStart = true; q.startValue = Tree.Normalize(value); q.startKey = childKey; return q; }
        public Query EqualTo(string value) { return EqualTo(value, null); }
        public Query EqualTo(string value, string childKey) { Query q = Copy(); q.hasEqual = true; q.equalValue = value; q.equalKey = childKey; return q; }
        public Query LimitToFirst(int limit) { Query q = Copy(); q.limitFirst = limit; return q; }

        public Task<DataSnapshot> GetValueAsync()
        {
            // Answered on the frame after next (after the next frame's Start calls), as over a network.
            var read = new TaskCompletionSource<DataSnapshot>();
            Engine.Post(() => Engine.Post(() => { lock (Db.Gate) read.SetResult(Snapshot()); }));
            return read.Task;
        }

        public event EventHandler<ValueChangedEventArgs> ValueChanged
        {
            add { Db.Subscribe(this, value); }
            remove { Db.Unsubscribe(this, value); }
        }

        // Called under the database lock.
        internal DataSnapshot Snapshot()
        {
            var reference = new DatabaseReference(Db, Path);
            object node = Tree.Get(Db.Root, Path);
            bool filtered = orderBy != null || hasStart || hasEqual || limitFirst > 0;
            if (!filtered) return new DataSnapshot(reference, Tree.Copy(node), null);
            var children = node as Dictionary<string, object>;
            if (children == null) return new DataSnapshot(reference, null, null);
            var rows = children.Select(kv => new { kv.Key, Value = kv.Value, Order = orderBy == null ? null : Tree.Get(kv.Value, orderBy) })
                .OrderBy(r => r.Order, Comparer<object>.Create(Tree.CompareValues))
                .ThenBy(r => r.Key, Comparer<string>.Create(Tree.CompareKeys))
                .Where(r => !hasStart || Tree.CompareValues(r.Order, startValue) > 0
                    || Tree.CompareValues(r.Order, startValue) == 0 && (startKey == null || Tree.CompareKeys(r.Key, startKey) >= 0))
                .Where(r => !hasEqual || Tree.CompareValues(r.Order, equalValue) == 0 && (equalKey == null || r.Key == equalKey));
            if (limitFirst > 0) rows = rows.Take(limitFirst);
            var result = new Dictionary<string, object>();
            var order = new List<string>();
            foreach (var r in rows) { result[r.Key] = Tree.Copy(r.Value); order.Add(r.Key); }
            return new DataSnapshot(reference, result.Count == 0 ? null : result, order);
        }
    }

    public sealed class DatabaseReference : Query
    {
        static long pushCount = System.Random.Shared.Next(1 << 30);

        internal DatabaseReference(FirebaseDatabase db, string[] path) : base(db, path) { }

        public string Key { get { return Path.Length == 0 ? null : Path[Path.Length - 1]; } }
        public DatabaseReference Parent { get { return Path.Length == 0 ? null : new DatabaseReference(Db, Path.Take(Path.Length - 1).ToArray()); } }

        public DatabaseReference Child(string pathString) { return new DatabaseReference(Db, Path.Concat(Tree.Split(pathString)).ToArray()); }

        // Push keys sort in the order they were made, like the service's: 8 characters of time, 12 of counter.
        public DatabaseReference Push()
        {
            const string chars = "-0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ_abcdefghijklmnopqrstuvwxyz";
            long time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), count = System.Threading.Interlocked.Increment(ref pushCount);
            var c = new char[20];
            for (int i = 7; i >= 0; i--) { c[i] = chars[(int)(time % 64)]; time /= 64; }
            for (int i = 19; i >= 8; i--) { c[i] = chars[(int)(count % 64)]; count /= 64; }
            return Child(new string(c));
        }

        public Task SetValueAsync(object value)
        {
            object v = Tree.Normalize(value);
            Console.Error.WriteLine("[firebase] set " + string.Join("/", Path));
            return Db.Change(() => { Tree.Set(Db, Path, v); return Task.CompletedTask; });
        }

        public Task UpdateChildrenAsync(IDictionary<string, object> update)
        {
            var values = update.ToDictionary(kv => kv.Key, kv => Tree.Normalize(kv.Value));
            return Db.Change(() =>
            {
                foreach (var kv in values) Tree.Set(Db, Path.Concat(Tree.Split(kv.Key)).ToArray(), kv.Value);
                return Task.CompletedTask;
            });
        }

        public Task<DataSnapshot> RunTransaction(Func<MutableData, TransactionResult> transaction)
        {
            return Db.Change(() =>
            {
                // The handler is called once, under the database lock, with a copy of the value
                // now stored; the SDK may call it several times, the first time with a locally
                // cached value that can be null.
                var data = new MutableData(Tree.Copy(Tree.Get(Db.Root, Path)));
                TransactionResult result;
                try { result = transaction(data); }
                catch (Exception e) { return Task.FromException<DataSnapshot>(e); }
                if (result.IsSuccess) Tree.Set(Db, Path, Tree.Normalize(data.Value));
                return Task.FromResult(Snapshot());
            });
        }
    }

    public sealed class DataSnapshot
    {
        static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        readonly object data;
        readonly List<string> order;

        internal DataSnapshot(DatabaseReference reference, object data, List<string> order)
        {
            Reference = reference; this.data = data; this.order = order;
        }

        public DatabaseReference Reference { get; private set; }
        public string Key { get { return Reference.Key; } }
        public bool Exists { get { return data != null; } }
        /// <summary>
        /// Arrays come back as Dictionary&lt;string, object&gt; with keys "0", "1" and so on, as
        /// Normalize and FromJson store them; the SDK returns such array-like data as a
        /// List&lt;object&gt;.
        /// </summary>
        public object Value { get { return Tree.Copy(data); } }
        public long ChildrenCount { get { return data is Dictionary<string, object> d ? d.Count : 0; } }

        public IEnumerable<DataSnapshot> Children
        {
            get
            {
                var d = data as Dictionary<string, object>;
                if (d == null) return new DataSnapshot[0];
                IEnumerable<string> keys = (IEnumerable<string>)order ?? d.Keys.OrderBy(k => k, Comparer<string>.Create(Tree.CompareKeys));
                return keys.Select(k => Child(k)).ToList();
            }
        }

        public DataSnapshot Child(string path)
        {
            return new DataSnapshot(Reference.Child(path), Tree.Get(data, Tree.Split(path)), null);
        }

        public string GetRawJsonValue()
        {
            if (data == null) return null;
            object ordered = order == null ? data : order.ToDictionary(k => k, k => ((Dictionary<string, object>)data)[k]);
            return JsonSerializer.Serialize(ordered, JsonOptions);
        }
    }

    public sealed class ValueChangedEventArgs : EventArgs
    {
        internal ValueChangedEventArgs(DataSnapshot snapshot, DatabaseError error) { Snapshot = snapshot; DatabaseError = error; }
        public DataSnapshot Snapshot { get; private set; }
        public DatabaseError DatabaseError { get; private set; }
    }

    /// <summary>
    /// Has no members here and is never created, since Notify always passes null; the SDK's error
    /// carries a code and a message and arrives in ValueChanged when a listener is cancelled, for
    /// example by a permission refusal.
    /// </summary>
    public sealed class DatabaseError
    {
    }

    public sealed class MutableData
    {
        internal MutableData(object value) { Value = value; }
        public object Value { get; set; }
    }

    public sealed class TransactionResult
    {
        internal bool IsSuccess;
        /// <summary>
        /// resultData is ignored here: RunTransaction commits the MutableData it passed to the
        /// handler, so only changes made to that object are written, whereas the SDK commits the
        /// MutableData given to Success.
        /// </summary>
        public static TransactionResult Success(MutableData resultData) { return new TransactionResult { IsSuccess = true }; }
    }

    // The tree: Dictionary<string, object> for objects; long, double, bool or string for leaves.
    static class Tree
    {
        /// <summary>
        /// Keys are not checked, so '.', '#', '$', '[' and ']' pass here; the SDK refuses paths
        /// that contain them.
        /// </summary>
        public static string[] Split(string path)
        {
            return (path ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries);
        }

        public static object Get(object node, string[] path)
        {
            foreach (string k in path)
            {
                var d = node as Dictionary<string, object>;
                if (d == null || !d.TryGetValue(k, out node)) return null;
            }
            return node;
        }

        // Sets (or, for null, removes) the value at path; objects left empty disappear, as in the service.
        public static void Set(FirebaseDatabase db, string[] path, object value)
        {
            // A leaf value written at the root clears the whole tree here, because the root is
            // always kept as a dictionary; the service would store the leaf itself.
            if (path.Length == 0) { db.Root = value as Dictionary<string, object> ?? new Dictionary<string, object>(); return; }
            var chain = new List<Dictionary<string, object>> { db.Root };
            for (int i = 0; i < path.Length - 1; i++)
            {
                object next;
                if (!chain[i].TryGetValue(path[i], out next) || !(next is Dictionary<string, object>))
                {
                    if (value == null) return;
                    next = new Dictionary<string, object>();
                    chain[i][path[i]] = next;
                }
                chain.Add((Dictionary<string, object>)next);
            }
            if (value != null) { chain[path.Length - 1][path[path.Length - 1]] = value; return; }
            chain[path.Length - 1].Remove(path[path.Length - 1]);
            for (int i = path.Length - 1; i > 0 && chain[i].Count == 0; i--) chain[i - 1].Remove(path[i - 1]);
        }

        // Turns a value given by the game into the tree's form (a copy); null for nothing.
        public static object Normalize(object v)
        {
            switch (v)
            {
                case null: return null;
                case string s: return s;
                case bool b: return b;
                case sbyte _: case byte _: case short _: case ushort _: case int _: case uint _: case long _:
                    return Convert.ToInt64(v);
                case float _: case double _: case decimal _:
                    double x = Convert.ToDouble(v);
                    return x == Math.Floor(x) && Math.Abs(x) < 9e18 ? (object)(long)x : x;
                case IDictionary dict:
                    var d = new Dictionary<string, object>();
                    foreach (DictionaryEntry e in dict) { object c = Normalize(e.Value); if (c != null) d[e.Key.ToString()] = c; }
                    return d.Count == 0 ? null : d;
                case IEnumerable list:
                    var l = new Dictionary<string, object>();
                    int n = 0;
                    foreach (object e in list) { object c = Normalize(e); if (c != null) l[n.ToString()] = c; n++; }
                    return l.Count == 0 ? null : l;
                default:
                    throw new ArgumentException("Firebase Database cannot store a " + v.GetType().Name);
            }
        }

        public static object Copy(object node)
        {
            var d = node as Dictionary<string, object>;
            return d == null ? node : d.ToDictionary(kv => kv.Key, kv => Copy(kv.Value));
        }

        public static object FromJson(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var d = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject()) { object c = FromJson(p.Value); if (c != null) d[p.Name] = c; }
                    return d.Count == 0 ? null : d;
                case JsonValueKind.Array:
                    var l = new Dictionary<string, object>();
                    int n = 0;
                    foreach (JsonElement x in e.EnumerateArray()) { object c = FromJson(x); if (c != null) l[n.ToString()] = c; n++; }
                    return l.Count == 0 ? null : l;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long i) ? (object)i : Normalize(e.GetDouble());
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        static int Rank(object v)
        {
            if (v == null) return 0;
            if (v is bool b) return b ? 2 : 1;
            if (v is long || v is double) return 3;
            if (v is string) return 4;
            return 5;
        }

        public static int CompareValues(object a, object b)
        {
            int ra = Rank(a), rb = Rank(b);
            if (ra != rb) return ra.CompareTo(rb);
            if (ra == 3) return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
            if (ra == 4) return string.CompareOrdinal((string)a, (string)b);
            return 0;
        }

        // Keys that are 32-bit integers come first, in numeric order; then the rest in string order.
        public static int CompareKeys(string a, string b)
        {
            bool ia = int.TryParse(a, out int na) && na.ToString() == a, ib = int.TryParse(b, out int nb) && nb.ToString() == b;
            if (ia && ib) return na.CompareTo(nb);
            if (ia != ib) return ia ? -1 : 1;
            return string.CompareOrdinal(a, b);
        }
    }
}
