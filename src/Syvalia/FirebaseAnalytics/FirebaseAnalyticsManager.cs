using UnityEngine;
using Firebase.Analytics;


namespace Syvalia.FirebaseAnalytics
{
    /// <summary>
    /// This class controls the firebase analytics
    /// To use the class, can callback through debug log
    /// Enable Firebase analytics debug through Adb shell setprop debug.firebase.analytics.app [package_name] (Android) or Edit scheme (iOS)
    /// </summary>
    public class FirebaseAnalyticsManager : MonoBehaviour
    {
        private const string resourceLocation = "Firebase/FirebaseAnalyticsManager";
        private static FirebaseAnalyticsManager _instance;

        /// <summary>
        /// When set, Start initialises analytics without waiting for the first logged event.
        /// </summary>
        [SerializeField] private bool autoInit;
        [SerializeField] private bool _enableLogging;
        private static bool hasInit = false;

        public static FirebaseAnalyticsManager Instance
        {
            get
            {
                // Without an instance, returns the component on the Resources prefab asset itself
                // without instantiating it, so _instance stays null here.
                if (_instance == null)
                {
                   GameObject go = Resources.Load(resourceLocation) as GameObject;
                   return go.GetComponent<FirebaseAnalyticsManager>();
                }
                return _instance;
            }
            private set { }
        }
        public bool enableLogging
        {
            get
            {
                return _enableLogging;
            }
            set
            {
                // Only calls into Firebase when the value actually changes.
                if (_enableLogging != value)
                {
                    _enableLogging = value;
                    Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(_enableLogging);
                }
            }
        }
        // Use this for initialization
        private void Awake()
        {
            // The first instance to wake becomes the singleton and persists across scenes.
            if (_instance == null)
            {
                DontDestroyOnLoad(this.gameObject);
                _instance = this;
            }
        }

        void Start()
        {
            // Start resets the static flag, so a later scene's instance initialises again.
            hasInit = false;
            if (autoInit)
                Init();
        }

        /// <summary>
        /// Initialises the firebase analytics
        /// </summary>
        private void Init()
        {
            // Runs once until reset; collection is turned on or off by the enableLogging setting.
            if (!hasInit)
            {
                Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(enableLogging);
                hasInit = true;

                Debug.Log("FIREBASE ANALYTICS HAS BEEN INITIALISED");
            }
        }

        /// <summary>
        /// Logs an string event
        /// Returns nothing
        /// </summary>
        public static void LogEvent(string name, string param_name, string param_value)
        {
            //If not initialised, intialises
            Instance.Init();

            Firebase.Analytics.FirebaseAnalytics.LogEvent(name, param_name, param_value);
        }

        /// <summary>
        /// Logs an double event
        /// Returns nothing
        /// </summary>
        public static void LogEvent(string name, string param_name, float param_value)
        {
            //If not initialised, intialises
            Instance.Init();

            Firebase.Analytics.FirebaseAnalytics.LogEvent(name, param_name, param_value);
        }

        /// <summary>
        /// Logs an long event
        /// Returns nothing
        /// </summary>
        public static void LogEvent(string name, string param_name, long param_value)
        {
            //If not initialised, intialises
            Instance.Init();

            Firebase.Analytics.FirebaseAnalytics.LogEvent(name, param_name, param_value);
        }

        /// <summary>
        /// Logs an int event
        /// Returns nothing
        /// </summary>
        public static void LogEvent(string name, string param_name, int param_value)
        {
            //If not initialised, intialises
            Instance.Init();

            Firebase.Analytics.FirebaseAnalytics.LogEvent(name, param_name, param_value);
        }
    }

    /// <summary>
    /// TEST SCRIPT TO CHECK IF FIREBASE ANALYTICS WORKS
    /// </summary>
    public class DemoController : MonoBehaviour
    {
        [SerializeField] private UnityEngine.UI.Button stringEvent;
        [SerializeField] private UnityEngine.UI.InputField stringInput;
        [SerializeField] private UnityEngine.UI.Button floatEvent;
        [SerializeField] private UnityEngine.UI.InputField floatInput;

        void Start()
        {
            stringEvent.onClick.AddListener(() =>
            {
                // Empty text is not logged.
                if (!string.IsNullOrEmpty(stringInput.text))
                {
                    FirebaseAnalyticsManager.LogEvent("StringsEvent", "String", stringInput.text);
                    Debug.Log("String Event Triggered");
                }
            });

            floatEvent.onClick.AddListener(() =>
            {
                float result;
                // Input that does not parse as a float is ignored.
                if (float.TryParse(floatInput.text, out result))
                {
                    FirebaseAnalyticsManager.LogEvent("FloatEvent", "Float", result);
                    Debug.Log("Float Event Triggered");
                }
            });
        }

        // Update is called once per frame
        void Update()
        {

        }
    }

}
