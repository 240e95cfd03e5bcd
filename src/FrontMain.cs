/*
 * Runs an AR arithmetic scene. Tracked cards report through CardTrackableEventHandler events into
 * CardTracked and CardLost, which hold up to two operand cards keyed by card ID and one operator
 * card. While no result is shown, ValidityRoutine calls CheckValidity at a fixed interval. Once
 * the operands sit on either side of the operator and the equals card is to the right, a question
 * panel appears; after a touch sets showAnswer, PerformOperation builds the equation from number
 * prefabs. isChecking blocks further checks until ResultRoutine ends, and the reset button clears
 * the built result and the flags.
 */
using Syvalia.AudioManager;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FrontMain : MonoBehaviour
{
    [Header("REFERENCES")]
    [SerializeField] private GameObject equalGO;
    [SerializeField] private GameObject resultGO;
    [SerializeField] private List<GameObject> numberModels;

    [Header("UI")]
    [SerializeField] private Button changeCamera;
    [SerializeField] private Button backBtn;
    [SerializeField] private Button resetBtn;
    [SerializeField] private GameObject questionPanel;

    [Header("PARTICLES")]
    [SerializeField] private ParticleSystem m_Red;
    [SerializeField] private ParticleSystem m_Green;
    [SerializeField] private ParticleSystem m_Yellow;

    /// <summary>
    /// Set while an answer is being built. It is cleared after the celebration delay, by reset, or
    /// by a card loss while no result is active.
    /// </summary>
    private bool isChecking = false;
    private bool showAnswer = false;

    /// <summary>
    /// Zero means no operator card is held. Otherwise it holds the operator card's ID: 200 selects
    /// subtraction and any other held ID selects addition.
    /// </summary>
    private int operatorSign;
    private GameObject operatorObj;
    /// <summary>
    /// Maps card ID to tracked card object; the ID is also the operand's value in the sum.
    /// </summary>
    private Dictionary<int, GameObject> operands;

    private void Awake()
    {
        operands = new Dictionary<int, GameObject>();
        operatorSign = 0;
    }

    private void Start()
    {
        AudioManager.Play(AudioClip_Enum.PAULABGM);
        // Captured once so that reset can undo the Translate applied in PerformOperation.
        var resultBasePos = resultGO.transform.position;

        resetBtn.onClick.AddListener(() => {
            // Reset shows again the number models hidden for the answer and destroys every
            // generated digit, so the next result starts from an empty parent.
            numberModels.ForEach((obj) => obj.SetActive(true));
            foreach (Transform child in resultGO.transform)
                Destroy(child.gameObject);
            resultGO.transform.position = resultBasePos;
            resultGO.SetActive(false);
            resetBtn.transform.parent.gameObject.SetActive(false);
            showAnswer = false;
            isChecking = false;
        });

        changeCamera.onClick.AddListener(() => {
            AudioManager.Play(AudioClip_Enum.GAMECLICK);
            SceneManager.LoadScene("Back");
        });

        backBtn.onClick.AddListener(() => {
            AudioManager.Play(AudioClip_Enum.GAMECLICK);
            SceneManager.LoadScene("Bootstrap");
        });

        // Mirrors the result container on all three axes; the prefabs built under it are rotated
        // and scaled relative to this.
        resultGO.transform.localScale = new Vector3(-1, -1, -1);

        // Only handlers present at Start are subscribed; handlers created later are not.
        var trackables = Object.FindObjectsOfType<CardTrackableEventHandler>();
        foreach (var t in trackables)
        {
            t.TrackingFound += CardTracked;
            t.TrackingLost += CardLost;
        }
        StartCoroutine(ValidityRoutine());
    }

    // A touch while the question panel is shown requests the answer on the next check.
    private void Update()
    {
        if (Input.touchCount > 0 && questionPanel.activeSelf)
            showAnswer = true;
    }

    private void OnDestroy()
    {
        var trackables = Object.FindObjectsOfType<CardTrackableEventHandler>();
        foreach (var t in trackables)
        {
            t.TrackingFound -= CardTracked;
            t.TrackingLost -= CardLost;
        }
    }

    /// <summary>
    /// Each early guard hides the result and stops: fewer than two operands, no operator
    /// (operatorSign below 100), or an inactive equals card. Cards are then split by world x
    /// against the operator. Example: with the operator at x 0, card 3 at x -2 and card 5 at x 1.5,
    /// leftKey is 3 and rightKey is 5. A card exactly at the operator's x counts on neither side.
    /// </summary>
    private void CheckValidity()
    {
        if (isChecking)
            return;

        if (operands.Count < 2)
        {
            resultGO.SetActive(false);
            return;
        }

        if (operatorSign < 100)
        {
            resultGO.SetActive(false);
            return;
        }

        if (!equalGO.activeInHierarchy)
        {
            resultGO.SetActive(false);
            return;
        }

        int leftKey = -1;
        int rightKey = -1;

        float operatorPos = operatorObj.transform.position.x;

        foreach (int key in operands.Keys)
        {
            Transform card = operands[key].transform;
            if (card.position.x < operatorPos)
                leftKey = key;
            else if (card.position.x > operatorPos)
                rightKey = key;
        }

        if (leftKey == -1 || rightKey == -1)
        {
            isChecking = false;
            return;
        }

        // The equals card must be at or beyond the right operand's x; otherwise nothing is shown
        // and the next interval tries again.
        if (equalGO.transform.position.x < operands[rightKey].transform.position.x)
        {
            isChecking = false;
            return;
        }

        // Without a touch the question panel is shown and checks keep repeating; the touch
        // recorded by Update lets a later call build the answer.
        if (showAnswer)
        {
            isChecking = true;
            numberModels.ForEach((obj) => obj.SetActive(false));
            PerformOperation(leftKey, rightKey);
        }
        else
        {
            questionPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Places left, sign, right, equals, an optional negative sign, an optional tens digit and the
    /// ones digit as children of resultGO, spaced along local x. For 7 + 5 = 12: left sits at 0,
    /// plus at 0.85, right at 1.7, equals at 2.55, the tens digit 1 at 3.4, and after the 0.5 step
    /// the ones digit 2 at 3.9.
    /// </summary>
    private void PerformOperation(int left, int right)
    {
        int result = 0;

        if (operatorSign == 200)
            result = left - right;
        else
            result = left + right;

        // The tens and ones digits: for 7 + 5 = 12 that gives 1 and 2. For 3 - 8 = -5 it gives 0
        // and 5, with the negative prefab placed in front.
        int tens = Mathf.Abs(result) / 10;
        int ones = Mathf.Abs(result) % 10;
        float translateVal = 0.0f;

        Vector3 scaleVal = new Vector3(50, 50, 50);
        Quaternion rotVal = Quaternion.Euler(0, -180, 0);

        Transform parent = resultGO.transform;
        GameObject goLeft = Instantiate(Resources.Load(Config.PREFAB_PATH + left), parent) as GameObject;
        goLeft.transform.localPosition = Vector3.zero;
        goLeft.transform.localRotation = rotVal;
        goLeft.transform.localScale = scaleVal;
        translateVal += 0.85f;

        GameObject goSign = Instantiate(Resources.Load(Config.PREFAB_PATH + (operatorSign == 200 ? "minus" : "plus")), parent) as GameObject;
        goSign.transform.localPosition = new Vector3(translateVal, 0, 0);
        goSign.transform.localRotation = rotVal;
        goSign.transform.localScale = scaleVal;
        translateVal += 0.85f;

        GameObject goRight = Instantiate(Resources.Load(Config.PREFAB_PATH + right), parent) as GameObject;
        goRight.transform.localPosition = new Vector3(translateVal, 0, 0);
        goRight.transform.localRotation = rotVal;
        goRight.transform.localScale = scaleVal;
        translateVal += 0.85f;

        GameObject goEqual = Instantiate(Resources.Load(Config.PREFAB_PATH + "equal"), parent) as GameObject;
        goEqual.transform.localPosition = new Vector3(translateVal, 0, 0);
        goEqual.transform.localRotation = rotVal;
        goEqual.transform.localScale = scaleVal;
        translateVal += 0.85f;

        // Mathf.Sign returns 1 for zero, so a result of 0 gets no negative prefab.
        if (Mathf.Sign(result) < 0)
        {
            GameObject goMinus = Instantiate(Resources.Load(Config.PREFAB_PATH + "negative"), parent) as GameObject;
            goMinus.transform.localPosition = new Vector3(translateVal, 0, 0);
            goMinus.transform.localRotation = rotVal;
            goMinus.transform.localScale = new Vector3(35, 50, -50);
            translateVal += 0.7f;
        }

        if (tens > 0)
        {
            GameObject goTens = Instantiate(Resources.Load(Config.PREFAB_PATH + tens), parent) as GameObject;
            goTens.transform.localPosition = new Vector3(translateVal, 0, 0);
            goTens.transform.localScale = scaleVal;
            goTens.transform.localRotation = rotVal;

            // The step after the tens digit is 0.5 after a 1 and 0.65 otherwise, with 0.2 more
            // when the ones digit is 4.
            if (tens == 1)
                translateVal += 0.5f;
            else
                translateVal += 0.65f;

            if (ones == 4)
                translateVal += 0.2f;
        }

        GameObject goOnes = (GameObject)Instantiate(Resources.Load(Config.PREFAB_PATH + ones), parent);
        goOnes.transform.localPosition = new Vector3(translateVal, 0, 0);
        goOnes.transform.localScale = scaleVal;
        goOnes.transform.localRotation = rotVal;

        // Translate moves the container along its own x by half of the ones digit's world x before
        // the result is shown.
        parent.Translate(goOnes.transform.position.x / 2, 0, 0);
        parent.gameObject.SetActive(true);
        resetBtn.transform.parent.gameObject.SetActive(true);
        questionPanel.SetActive(false);

        StartCoroutine(ResultRoutine());
    }

    /// <summary>
    /// IDs below 100 are operands and are added only while fewer than two are held. An ID of 100 or
    /// 200 becomes the operator only when none is held, so a second operator card is ignored. ID
    /// 300 changes nothing here, because the equals card is checked through equalGO's active state.
    /// </summary>
    public void CardTracked(int _id, GameObject _GO)
    {
        Debug.Log($"Trackable {_id} found");

        if (_id < 100)
        {
            // OPERAND
            if (operands.Count < 2)
            {
                operands.Add(_id, _GO);
                Debug.Log("ADDED OPERAND");
            }
        }
        else if (_id == 100 || _id == 200)
        {
            // OPERATOR
            if (operatorSign == 0)
            {
                operatorObj = _GO;
                operatorSign = _id;
                Debug.Log("ADDED SIGN");
            }
        }
        else if (_id == 300)
        {
            // EQUAL
        }
    }

    /// <summary>
    /// A lost operand is removed, and the operator is cleared only if the lost card is the one
    /// held. While no result is visible, the panel, reset button and flags are cleared, so a
    /// half-finished question is dropped; a result already shown stays until reset.
    /// </summary>
    public void CardLost(int _id, GameObject _GO)
    {
        Debug.Log($"Trackable {_id} lost");

        if (_id < 100)
        {
            // OPERAND
            operands.Remove(_id);
        }
        else if (_id == 100 || _id == 200)
        {
            // OPERATOR
            if (operatorSign == _id)
            {
                operatorSign = 0;
                operatorObj = null;
            }
        }
        else if (_id == 300)
        {
            // EQUAL
        }

        if (!resultGO.activeInHierarchy)
        {
            resultGO.SetActive(false);
            questionPanel.SetActive(false);
            resetBtn.transform.parent.gameObject.SetActive(false);
            showAnswer = false;
            isChecking = false;
        }
    }

    /// <summary>
    /// Checks are skipped while the result is visible, so a shown answer stays until reset.
    /// </summary>
    IEnumerator ValidityRoutine()
    {
        WaitForSeconds waitTime = new WaitForSeconds(Config.CHECK_TIME);

        while(true)
        {
            yield return waitTime;
            if (!resultGO.activeInHierarchy)
                CheckValidity();
        }
    }

    /// <summary>
    /// isChecking stays set until the particles and cheer have run for 1.5 seconds.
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
