/*
 * Runs an AR arithmetic card scene. Vuforia trackables report number, operator and equals cards,
 * and this script keeps the tracked cards and polls whether they are laid out as left operand,
 * operator, right operand, equals. When they are, it shows a question panel; once a touch
 * confirms, it spawns 3D digit prefabs for the sum or difference, with particles, a cheer and an
 * analytics event. CardTracked and CardLost maintain the shared operand and operator state that
 * ValidityRoutine reads through CheckValidity, and isChecking blocks a new result until
 * ResultRoutine ends. It also switches between front and back camera scenes and adapts the layout
 * to orientation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vuforia;
using Syvalia.AudioManager;
using Syvalia.FirebaseAnalytics;

public class BackMain : MonoBehaviour
{
    [Header("REFERENCES")]
    [SerializeField] private GameObject equalSign;
    [SerializeField] private GameObject resultGO;
    /// <summary>
    /// When true, the scene uses the front camera, rescales numberModelObj on orientation changes
    /// and reverses the left/right reading on some platform and orientation combinations.
    /// </summary>
    [SerializeField] private bool temp_isFront;
    [SerializeField] private List<GameObject> numberModelObj;

    [Header("UI")]
    [SerializeField] private CanvasScaler canvasScaler;
    [SerializeField] private GameObject questionPanel;
    [SerializeField] private Button backBtn;
    [SerializeField] private Button changeCameraBtn;

    [Header("PARTICLES")]
    [SerializeField] private ParticleSystem m_Red;
    [SerializeField] private ParticleSystem m_Green;
    [SerializeField] private ParticleSystem m_Yellow;

    // FROM DON'T MOVE SCRIPT
    #region Don't Move Script Member Variables
    private bool isChecking = false;
    private bool showAnswer = false;
    private bool init = false;
    /// <summary>
    /// 0 while no operator card is tracked; otherwise the operator card's id, 100 or 200, where 200
    /// selects subtraction.
    /// </summary>
    private int operatorSign = 0;
    private GameObject operatorObj;
    /// <summary>
    /// Maps each tracked number card's id to its GameObject, with at most two entries; the id
    /// itself is used as the operand's value.
    /// </summary>
    private Dictionary<int, GameObject> operands;
    private Vector3 landscapeScale;
    private Vector3 portraitScale;
    #endregion

    void Awake()
    {
        landscapeScale = new Vector3(-50f, -50f, -50f);
        portraitScale = new Vector3(-50f, -50f, -50f);

        operands = new Dictionary<int, GameObject>();
        operatorSign = 0;

        // Lets Vuforia track up to four image targets at once, which covers two numbers, an
        // operator and the equals card.
        VuforiaUnity.SetHint(VuforiaUnity.VuforiaHint.HINT_MAX_SIMULTANEOUS_IMAGE_TARGETS, 4);
    }
    // Use this for initialization
    void Start()
    {
        AudioManager.Play(AudioClip_Enum.PAULABGM);

        // A matchWidthOrHeight of 1 scales the canvas by height in landscape, and 0 scales it by
        // width in portrait; OnOrientationChange repeats this for later rotations.
        if (OrientationManager.Instance.isLandscape)
        {
            canvasScaler.matchWidthOrHeight = 1f;
            if (temp_isFront)
            {
                foreach (var go in numberModelObj)
                {
                    go.transform.localScale = landscapeScale;
                }
            }
        }
        else
        {
            canvasScaler.matchWidthOrHeight = 0f;
            if (temp_isFront)
            {
                foreach (var go in numberModelObj)
                {
                    go.transform.localScale = portraitScale;
                }
            }
        }

        backBtn.onClick.AddListener(() =>
        {
            AudioManager.Play(AudioClip_Enum.GAMECLICK);
            SceneManager.LoadScene("Bootstrap");
        });

        changeCameraBtn.onClick.AddListener(() =>
        {
            AudioManager.Play(AudioClip_Enum.GAMECLICK);

            if (temp_isFront)
            {
                SceneManager.LoadScene("Back", LoadSceneMode.Single);
                SceneManager.UnloadScene("Front");
            }
            else
            {
                SceneManager.LoadScene("Front", LoadSceneMode.Single);
                SceneManager.UnloadScene("Back");
            }
        });

        // Subscribes only to the trackables present when Start runs; OnDestroy unsubscribes from
        // the set it finds at that time.
        var trackables = Object.FindObjectsOfType<CardTrackableEventHandler>();
        foreach (var t in trackables)
        {
            t.TrackingFound += CardTracked;
            t.TrackingLost += CardLost;
        }

        // register for orientation change event
        OrientationManager.Instance.OnOrientationChange += OnOrientationChange;

        StartCoroutine(ValidityRoutine());
    }

    void OnDestroy()
    {
        OrientationManager.Instance.OnOrientationChange -= OnOrientationChange;

        var trackables = Object.FindObjectsOfType<CardTrackableEventHandler>();
        foreach (var t in trackables)
        {
            t.TrackingFound -= CardTracked;
            t.TrackingLost -= CardLost;
        }
    }

    private void Init()
    {
        // Stop and start device with the selected camera, to focus on the tracking image target...
        CameraDevice.Instance.Stop();
        if (temp_isFront)
        {
            CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_FRONT);
        }
        else
        {
            CameraDevice.Instance.Init();
        }

        CameraDevice.Instance.Start();

        init = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Front-camera setup runs on the first Update rather than in Start, and the init flag
        // keeps it to once. Back-camera scenes never call Init.
        if (!init && temp_isFront)
        {
            Init();
        }

        // Any touch triggers autofocus. If the question panel is showing, the touch also counts as
        // a request for the answer, which the next CheckValidity poll acts on.
        if (Input.touchCount > 0)
        {
            CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO);
            if (questionPanel.activeSelf)
            {
                showAnswer = true;
            }
        }
    }

    #region Don't Move Script Functions
    private void OnOrientationChange(bool isLandscape)
    {
        if (isLandscape)
        {
            canvasScaler.matchWidthOrHeight = 1f;
            if (temp_isFront)
            {
                foreach (var go in numberModelObj)
                {
                    go.transform.localScale = landscapeScale;
                }
            }
        }
        else
        {
            canvasScaler.matchWidthOrHeight = 0f;
            if (temp_isFront)
            {
                foreach (var go in numberModelObj)
                {
                    go.transform.localScale = portraitScale;
                }
            }
        }
    }

    private void CheckValidity()
    {
        // if already checking, return
        if (isChecking)
        {
            return;
        }

        if (operands.Count < 2)
        {
            resultGO.SetActive(false);
            Debug.Log("operands < 2");

            return;
        }

        // Below 100 means operatorSign is still 0, so no operator card is tracked.
        if (operatorSign < 100)
        {
            Debug.Log("sign < 100");
            resultGO.SetActive(false);
            return;
        }

        // The equals card is not stored by CardTracked; whether it is present is read from whether
        // its GameObject is active.
        if (!equalSign.activeInHierarchy)
        {
            Debug.Log("equal sign not active");
            resultGO.SetActive(false);
            return;
        }

        // before comparing: get the left and right ids of operands
        int left = -1, right = -1;
        var signX = operatorObj.transform.position.x;
        foreach (var id in operands.Keys)
        {
            var card = operands[id].transform;
            Debug.Log(card.root.name + " x = " + card.position.x);
            // With the front camera on Android in landscape or on iPhone in portrait, the
            // comparison is inverted, so in the same example left = 5 and right = 3.
            if (temp_isFront)
            {
                if ((Application.platform == RuntimePlatform.Android && OrientationManager.Instance.isLandscape) ||
                    (Application.platform == RuntimePlatform.IPhonePlayer && !OrientationManager.Instance.isLandscape))
                {
                    if (card.position.x < signX)
                    {
                        right = id;
                    }
                    else if (card.position.x > signX)
                    {
                        left = id;
                    }

                    // continue skips the normal comparison below so it cannot overwrite the
                    // inverted result.
                    continue;
                }
            }

            if (card.position.x < signX)
            {
                left = id;
            }
            else if (card.position.x > signX)
            {
                right = id;
            }
        }

        // If both cards sit on one side, or one is exactly level with the operator, a side stays
        // -1 and no check happens this poll.
        if (left == -1 || right == -1)
        {
            isChecking = false;
            Debug.Log("not checking");
            return;
        }

        // The equals card must lie beyond the right operand: to its right in the normal case, and
        // to its left in the inverted case.
        if (temp_isFront)
        {
            if ((Application.platform == RuntimePlatform.Android && OrientationManager.Instance.isLandscape) ||
                    (Application.platform == RuntimePlatform.IPhonePlayer && !OrientationManager.Instance.isLandscape))
            {
                if (equalSign.transform.position.x > operands[right].transform.position.x)
                {
                    isChecking = false;
                    return;
                }
            }
            else
            {
                // if equal sign is placed before either operands
                if (equalSign.transform.position.x < operands[right].transform.position.x)
                {
                    isChecking = false;
                    Debug.Log("equal sign wrong");
                    return;
                }
            }
        }
        else if (equalSign.transform.position.x < operands[right].transform.position.x)
        {
            isChecking = false;
            Debug.Log("equal sign wrong");
            return;
        }

        // if player chooses to show answer, otherwise, display UI question panel
        if (showAnswer)
        {
            Debug.Log("show answer true");
            isChecking = true;
            questionPanel.SetActive(false);
            PerformOperation(left, right);
        }
        else
        {
            Debug.Log("show answer false");
            questionPanel.SetActive(true);
        }
    }

    /// <summary>
    /// The card ids are the operand values. The result is split into the tens and units digits of
    /// its absolute value, and digit prefabs are placed leftward under resultGO, starting at local
    /// x -2.
    /// </summary>
    private void PerformOperation(int left, int right)
    {
        int showValue = 0; // left value - right value or left value + right value

        // if operator sign is a minus sign
        if (operatorSign == 200)
        {
            showValue = left - right;
        }
        else // it is addtion
        {
            showValue = left + right;
        }

        // For example, 3 - 15 = -12 gives first = 1 and second = 2. The minus sign goes at -2, the
        // 1 at -2.8 and the 2 at -3.6.
        int first = Mathf.Abs(showValue) / 10;
        int second = Mathf.Abs(showValue) % 10;
        var startPosition = -2.0f;

        Vector3 rot = new Vector3(0, 0, 0);
        Vector3 scale = new Vector3(50, 50, 50);
        var parent = resultGO.transform;

        // first check if we are dealing with negative value
        if (Mathf.Sign(showValue) < 0)
        {
            var goMinus = Instantiate(Resources.Load(Config.PREFAB_PATH + "negative"), parent) as GameObject;
            goMinus.transform.localPosition = new Vector3(startPosition, 0, 0);
            goMinus.transform.localEulerAngles = rot;
            goMinus.transform.localScale = new Vector3(35, 50, 50);
            startPosition -= 0.8f;
        }

        // check first value
        if (first > 0)
        {
            var go1 = Instantiate(Resources.Load(Config.PREFAB_PATH + first.ToString()), parent) as GameObject;
            go1.transform.localPosition = new Vector3(startPosition, 0, 0);
            go1.transform.localScale = scale;
            go1.transform.localEulerAngles = rot;

            // Digit 4 gets an extra 0.2 of spacing: after itself when it is the tens digit, and
            // before itself when it is the units digit.
            if (first == 4)
            {
                startPosition -= 0.2f;
            }
            startPosition -= 0.8f;
        }

        // set second value
        var go2 = Instantiate(Resources.Load(Config.PREFAB_PATH + second.ToString()), parent) as GameObject;
        if (second == 4)
        {
            startPosition -= 0.2f;
        }
        go2.transform.localPosition = new Vector3(startPosition, 0, 0);
        go2.transform.localScale = scale;
        go2.transform.localEulerAngles = rot;

        // resultGO stays active until a card is lost, and ValidityRoutine skips checks while it is
        // shown.
        resultGO.SetActive(true);
        // let it show for a while
        StartCoroutine(ResultRoutine());

        // firebase analytics
        FirebaseAnalyticsManager.LogEvent("EquationComplete", "param_name", 1);
    }
    #endregion

    #region Don't Move Script Events

    /// <summary>
    /// Ids below 100 are number cards, 100 and 200 are operators, and 300 is the equals card. Only
    /// the first two numbers and the first operator are kept; a card found while its slot is full
    /// is ignored until it is found again.
    /// </summary>
    public void CardTracked(int _id, GameObject _GO)
    {
        Debug.Log("Trackable " + _id + " found");
        // number
        if (_id < 100)
        {
            if (operands.Count < 2)
            {
                operands.Add(_id, _GO);
                Debug.Log("ADDED OPERAND");
            }
        }
        else if (_id == 100 || _id == 200) // operator
        {
            if (operatorSign == 0)
            {
                operatorObj = _GO;
                operatorSign = _id;
                Debug.Log("ADDED SIGN");
            }
        }
        else if (_id == 300) // equal sign
        {

        }
    }

    /// <summary>
    /// Losing any card, even one that was never stored, hides the result and the panel and clears
    /// showAnswer and isChecking, so the player must touch again for the next answer.
    /// </summary>
    public void CardLost(int _id, GameObject _GO)
    {
        Debug.Log("Trackable " + _id + " lost");
        // number
        if (_id < 100)
        {
            // Removing an id that is not in the dictionary leaves it unchanged.
            operands.Remove(_id);
        }
        else if (_id == 100 || _id == 200) // operator
        {
            if (operatorSign == _id)
            {
                operatorSign = 0;
                operatorObj = null;
            }
        }
        else if (_id == 300) // equal sign
        {
            if (operatorSign == _id)
            {
                operatorSign = 0;
                operatorObj = null;
            }
        }

        resultGO.SetActive(false);
        questionPanel.SetActive(false);
        showAnswer = false;
        isChecking = false;
    }
    #endregion

    /// <summary>
    /// Polls for the life of the scene, once every Config.CHECK_TIME seconds.
    /// </summary>
    IEnumerator ValidityRoutine()
    {
        var waitTime = new WaitForSeconds(Config.CHECK_TIME);
        while (true)
        {
            yield return waitTime;

            // don't check if result is shown
            if (resultGO.activeInHierarchy)
            {
                continue;
            }

            CheckValidity();
        }
    }

    /// <summary>
    /// Plays the celebration and releases isChecking after 1.5 seconds. resultGO itself stays
    /// shown, so polling remains paused.
    /// </summary>
    IEnumerator ResultRoutine()
    {
        m_Red.Play();
        m_Green.Play();
        m_Yellow.Play();

        AudioManager.Play(AudioClip_Enum.CHEER);

        yield return new WaitForSeconds(1.5f);
        isChecking = false;
    }
}
