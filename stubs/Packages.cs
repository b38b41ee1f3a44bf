// Stand-ins for the outside packages: Anti-Cheat Toolkit's ObscuredPrefs and ObscuredInt, Unity's Social API
// with Google Play Games, Unity Ads, Unity Analytics, Unity IAP (a store that declines unless a test lets it
// pay) and Curved World's controller.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>Saved values, staged in memory until Save writes Application.persistentDataPath/prefs.txt
    /// (one "key TAB value TAB hash" line each). Every value carries a SHA-256 hash of key and value with a
    /// salt; reading a value whose hash does not match returns the default and raises OnAlterationDetected
    /// (once, like the toolkit).</summary>
    public static class ObscuredPrefs
    {
        const string Salt = "standin-prefs-salt";
        /// <summary>
        /// Loaded from prefs.txt on first access and kept for the process, unlike the toolkit,
        /// which keeps its values in Unity's PlayerPrefs.
        /// </summary>
        static Dictionary<string, (string value, string hash)> cache;
        static bool alterationReported;

        public static event Action OnAlterationDetected;

        static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.txt");

        static Dictionary<string, (string value, string hash)> Data
        {
            get
            {
                if (cache != null) return cache;
                cache = new Dictionary<string, (string, string)>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] parts = line.Split('\t');
                        if (parts.Length == 3) cache[Unescape(parts[0])] = (Unescape(parts[1]), parts[2]);
                    }
                return cache;
            }
        }

        static string Hash(string key, string value) =>
            Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(Salt + key + "\n" + value)));

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        static void Set(string key, string value) => Data[key] = (value, Hash(key, value));

        static string Get(string key)
        {
            if (!Data.TryGetValue(key, out (string value, string hash) entry)) return null;
            if (entry.hash == Hash(key, entry.value)) return entry.value;
            if (!alterationReported)
            {
                alterationReported = true;
                OnAlterationDetected?.Invoke();
            }
            return null;
        }

        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static int GetInt(string key, int defaultValue = 0) =>
            int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue;
        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));
        public static float GetFloat(string key, float defaultValue = 0f) =>
            float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : defaultValue;
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static string GetString(string key, string defaultValue = "") => Get(key) ?? defaultValue;
        public static void SetBool(string key, bool value) => Set(key, value ? "1" : "0");
        public static bool GetBool(string key, bool defaultValue = false)
        {
            string v = Get(key);
            return v == null ? defaultValue : v == "1";
        }

        public static void DeleteKey(string key) => Data.Remove(key);

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Data.Select(e => Escape(e.Key) + "\t" + Escape(e.Value.value) + "\t" + e.Value.hash));
        }

        internal static void Reset()
        {
            cache = null;
            alterationReported = false;
            OnAlterationDetected = null;
        }
    }

    /// <summary>An int kept in a struct (not hidden here); converts to and from int.</summary>
    [Serializable]
    public struct ObscuredInt
    {
        int value;
        public static implicit operator ObscuredInt(int value) => new ObscuredInt { value = value };
        public static implicit operator int(ObscuredInt obscured) => obscured.value;
        public static ObscuredInt operator ++(ObscuredInt o) => o.value + 1;
        public static ObscuredInt operator --(ObscuredInt o) => o.value - 1;
        public override string ToString() => value.ToString();
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine
{
    /// <summary>The Social API over the active platform (the Play Games stand-in).</summary>
    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = GooglePlayGames.PlayGamesPlatform.Instance;
        public static ILocalUser localUser => Active.localUser;
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }
}

namespace GooglePlayGames
{
    /// <summary>Signs in at once and successfully; keeps the best score per board and prints them.</summary>
    public class PlayGamesPlatform : ISocialPlatform
    {
        readonly LocalUser user = new LocalUser();
        readonly SortedDictionary<string, long> best = new SortedDictionary<string, long>();

        public static PlayGamesPlatform Instance { get; private set; } = new PlayGamesPlatform();
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser => user;

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated && (!best.TryGetValue(board, out long old) || score > old)) best[board] = score;
            callback?.Invoke(user.authenticated);
        }

        public void ShowLeaderboardUI()
        {
            if (!user.authenticated) { Debug.Log("Leaderboard: not signed in"); return; }
            if (best.Count == 0) Debug.Log("Leaderboard: no scores");
            foreach (KeyValuePair<string, long> entry in best) Debug.Log("Leaderboard " + entry.Key + ": " + entry.Value);
        }

        public void SignOut() => user.authenticated = false;

        internal static void Reset()
        {
            Instance = new PlayGamesPlatform();
            Social.Active = Instance;
        }

        class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }
            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback?.Invoke(true);
            }
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public static readonly PlayGamesClientConfiguration DefaultConfiguration = new PlayGamesClientConfiguration();
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    /// <summary>Always supported and ready; Show calls back Finished at the start of the next frame.</summary>
    public static class Advertisement
    {
        public static bool isSupported => true;
        public static bool IsReady(string placementId) => true;
        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Ad shown: " + placementId);
            Engine.CallNextFrame(() => options?.resultCallback?.Invoke(ShowResult.Finished));
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    /// <summary>Prints each custom event as "Analytics: name {key=value, ...}".</summary>
    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData = null)
        {
            string data = eventData == null ? "" : " {" + string.Join(", ", eventData.Select(e => e.Key + "=" + e.Value)) + "}";
            Debug.Log("Analytics: " + customEventName + data);
            // Always Ok here, unlike Unity Analytics, which can also return results such as
            // NotInitialized or AnalyticsDisabled.
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, PaymentDeclined }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider { }
    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public ProductType type { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        /// <summary>
        /// The modules are ignored here. Each call gives a new builder whose only use is collecting
        /// products for the controller.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new Product { definition = new ProductDefinition { id = id, type = type } });
            return this;
        }
    }

    /// <summary>The store: Initialize answers OnInitialized at once; a purchase of a configured product is
    /// declined (OnPurchaseFailed, PaymentDeclined) unless a test has set PaysPurchases, then it is paid
    /// (ProcessPurchase). Answers come at once.</summary>
    public static class UnityPurchasing
    {
        /// <summary>Stand-in only, false by default: only a test's own call makes the store pay.</summary>
        public static bool PaysPurchases { get; set; }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) =>
            listener.OnInitialized(new Controller { listener = listener, builder = builder }, new Extensions());

        internal static void Reset() => PaysPurchases = false;

        class Extensions : IExtensionProvider { }

        class Controller : IStoreController
        {
            internal IStoreListener listener;
            internal ConfigurationBuilder builder;

            public void InitiatePurchase(string productId)
            {
                Product product = builder.products.Find(p => p.definition.id == productId);
                Debug.Log("Store: " + productId + (product == null ? " unavailable" : PaysPurchases ? " paid" : " declined"));
                if (product == null) listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
                else if (PaysPurchases) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}

namespace VacuumShaders.CurvedWorld
{
    public class CurvedWorld_Controller : MonoBehaviour
    {
        public float _V_CW_Bend_Y;
    }
}
