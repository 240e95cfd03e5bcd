using UnityEngine;

/// <summary>
/// Tracks screen orientation and raises OnOrientationChange with whether the new orientation is
/// landscape.
/// </summary>
public class OrientationManager : MonoBehaviour
{
    private const string resourceLocation = "OrientationManager";
    /// <summary>
    /// Starts as an empty handler so it can be invoked without a null check.
    /// </summary>
    public System.Action<bool> OnOrientationChange = (n) => { };
    private static OrientationManager _instance;
    public static OrientationManager Instance 
    { 
        get 
        {
            // Before any Awake has run, an instance of the Resources prefab is made and kept.
            if (_instance == null)
            {
                GameObject obj = Resources.Load(resourceLocation) as GameObject;
                _instance = Instantiate(obj).GetComponent<OrientationManager>();
            }
            return _instance;
        }
        private set
        {

        }
    }
    [SerializeField] private ScreenOrientation defaultOrientation;

    private ScreenOrientation prevOrientation;
    public ScreenOrientation curOrientation { get; set; }
    public bool isLandscape
    {
        get
        {
            // Both landscape directions count; Unknown and portrait count as not landscape.
            return (curOrientation == ScreenOrientation.LandscapeLeft || curOrientation == ScreenOrientation.LandscapeRight);
        }
        private set
        {

        }
    }


    void Awake()
    {

        // The first instance is kept across scene loads.
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }

        // Falls back to the inspector default when the platform reports Unknown.
        if (Screen.orientation == ScreenOrientation.Unknown)
        {
            curOrientation = defaultOrientation;
            prevOrientation = defaultOrientation;
        }
        else
        {
            prevOrientation = Screen.orientation;
            curOrientation = Screen.orientation;
        }
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void FixedUpdate()
    {
        // Polled on the physics step; a change fires once and then updates the stored value. An
        // Unknown reading keeps the current orientation.
        if (Screen.orientation != ScreenOrientation.Unknown && curOrientation != Screen.orientation)
        {
            prevOrientation = curOrientation;
            curOrientation = Screen.orientation;
            OnOrientationChange(isLandscape);
        }
    }

}
