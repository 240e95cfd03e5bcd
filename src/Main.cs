/*
 * Card tracking events fill a dictionary of at most two operands, keyed by card id, and a single
 * operator. A coroutine calls CheckValidity every m_CheckTime seconds while the current mode's
 * result holder is hidden. CheckValidity needs two operands, an operator and an active equals
 * card, and needs the operands on opposite sides of the operator with the equals past the right
 * one. The first layout that passes shows the answer panel. A touch then sets m_showAnswer, and on
 * a later check PerformOperation builds the result from Resources prefabs and starts
 * ResultRoutine. m_IsChecking blocks further checks from the start of that operation until
 * ResultRoutine clears it or the reset button is pressed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

/// <summary>
/// Checks card layout on a timer and builds the answer from number prefabs; a scene runs
/// in either back-camera or front-camera mode depending on m_IsBack.
/// </summary>
public class Main : MonoBehaviour
{
    public GameObject m_Equals;
    public GameObject m_AnswerPanel;

    [SerializeField] private bool m_IsBack;
    [Header("BACK CAMERA")]
    public GameObject equalSign;
    public GameObject m_Result;
    [Header("FRONT CAMERA")]
    public GameObject onCamera_Result;
    public List<GameObject> numberModels;
    public Button resetBtn;
    [Header("SETTINGS")]
    [SerializeField] private float m_CheckTime;
    [SerializeField] private ParticleSystem m_Red;
    [SerializeField] private ParticleSystem m_Green;
    [SerializeField] private ParticleSystem m_Yellow;
    [SerializeField] private AudioSource m_Cheer;
    [SerializeField] private AudioSource m_BGM;
    /// <summary>
    /// Set when PerformOperation is about to run and cleared by ResultRoutine after its delay or by
    /// the reset button; while set, CheckValidity returns at once.
    /// </summary>
    private bool m_IsChecking;
    /// <summary>
    /// Set by a touch in Update and cleared by ResetAnswerPanel, so each touch triggers at most one
    /// operation.
    /// </summary>
    private bool m_showAnswer;
    /// <summary>
    /// 0 means no operator is held; otherwise it is the operator card id, 100 or 200.
    /// </summary>
    private int m_Operator;
    private GameObject m_OperatorObj;
    /// <summary>
    /// The key is the card id, which PerformOperation also uses as the operand's numeric value and
    /// as the prefab name for that number.
    /// </summary>
    private Dictionary<int, GameObject> m_Operands;
    private const string PREFAB_PATH = "Prefab/";

    private void Awake()
    {
        m_Operands = new Dictionary<int, GameObject>();
        m_Operator = 0;
    }

    private void Start()
    {
        if (!m_IsBack)
        {
            // Captured before any result exists, so the reset handler can undo the Translate that
            // PerformOperation applies to this holder.
            Vector3 resultBasePos = onCamera_Result.transform.position;
            resetBtn.onClick.AddListener(() =>
            {
                numberModels.ForEach((obj) => obj.SetActive(true));
                foreach (Transform child in onCamera_Result.transform)
                {
                    Destroy(child.gameObject);
                }
                onCamera_Result.transform.position = resultBasePos;
                onCamera_Result.SetActive(false);
                // Hides the reset button's parent, which PerformOperation shows in front mode.
                resetBtn.transform.parent.gameObject.SetActive(false);
                ResetAnswerPanel();
                m_IsChecking = false;
            });

            onCamera_Result.transform.localScale = new Vector3(-1, -1, -1);
        }

        // Only handlers present at Start are subscribed, and OnDestroy unsubscribes those it finds
        // at that time.
        foreach (CardTrackableEventHandler card in FindObjectsOfType<CardTrackableEventHandler>())
        {
            card.TrackingFound += CardTracked;
            card.TrackingLost += CardLost;
        }
        StartCoroutine(ValidityRoutine());
    }

    private void OnDestroy()
    {
        foreach (CardTrackableEventHandler card in FindObjectsOfType<CardTrackableEventHandler>())
        {
            card.TrackingFound -= CardTracked;
            card.TrackingLost -= CardLost;
        }
    }

    private void Update()
    {
        // A touch while the answer panel is shown requests the answer on the next check.
        if (Input.touchCount > 0 && m_AnswerPanel.activeSelf)
        {
            m_showAnswer = true;
        }
    }

    /// <summary>
    /// Numbers (below 100) are operands; 100 (plus) and 200 (minus) are operators.
    /// </summary>
    private void CardTracked(int id, GameObject card)
    {
        // Any other id, such as 150, is ignored.
        if (id < 100)
        {
            AssignOperand(id, card);
        }
        else if (id == 100 || id == 200)
        {
            AssignOperator(id, card);
        }
    }

    private void CardLost(int id, GameObject card)
    {
        if (id < 100)
        {
            RemoveOperand(id);
        }
        else if (id == 100 || id == 200)
        {
            RemoveOperator(id);
        }
        // Every loss hides the result and answer panel, including losses of ignored ids.
        ResetResult();
    }

    private void CheckValidity()
    {
        if (m_IsChecking)
        {
            return;
        }

        if (m_Operands.Count < 2)
        {
            m_Result.SetActive(false);
            return;
        }
        if (m_Operator < 100)
        {
            m_Result.SetActive(false);
            return;
        }
        if (!m_Equals.activeInHierarchy)
        {
            m_Result.SetActive(false);
            return;
        }

        //Check if have Correct Operand placement
        int left = -1;
        int right = -1;
        // The operator's x splits the operands. An operand at exactly opPos is on neither side,
        // and two operands on the same side overwrite each other, leaving the other side at -1.
        float opPos = m_OperatorObj.transform.position.x;
        foreach (int key in m_Operands.Keys)
        {
            Transform operand = m_Operands[key].transform;
            // In front mode on Android, the comparisons are reversed. For example, with the
            // operator at x=0, 3 at x=-1 and 5 at x=2, normally left=3 and right=5, but here
            // left=5 and right=3.
            if ((Application.platform == RuntimePlatform.Android) && !m_IsBack)
            {
                if(operand.position.x < opPos)
                {
                    right = key;
                }
                else if (operand.position.x > opPos)
                {
                    left = key;
                }
            }
            else
            {
                if (operand.position.x < opPos)
                {
                    left = key;
                }
                else if (operand.position.x > opPos)
                {
                    right = key;
                }
            }
        }
        // This fails when no operand lies strictly on each side of the operator.
        if(left == -1 || right == -1)
        {
            m_IsChecking = false;
            return;
        }

        //Check if equal is on the correct place
        if ((Application.platform == RuntimePlatform.Android) && !m_IsBack)
        {
            // The equals card must lie past the right operand in the same reading direction used
            // above.
            if (m_Equals.transform.position.x > m_Operands[right].transform.position.x)
            {
                m_IsChecking = false;
                return;
            }
        }
        else
        {
            if (m_Equals.transform.position.x < m_Operands[right].transform.position.x)
            {
                m_IsChecking = false;
                return;
            }
        }

        // The first valid layout only shows the panel. After a touch sets m_showAnswer, the next
        // check performs the operation.
        if (m_showAnswer)
        {
            m_IsChecking = true;
            PerformOperation(left, right);
        } else
        {
            m_AnswerPanel.SetActive(true);
            if (!m_IsBack)
            {
                numberModels.ForEach((obj) => obj.SetActive(true));
            }
        }
    }

    private void PerformOperation(int left, int right)
    {
        // Subtraction can go negative. For 3 - 8 = -5, tens is 0, ones is 5 and a minus sign is
        // added. For 47 + 38 = 85, tens is 8 and ones is 5.
        int res = 0;
        if (m_Operator == 200)
        {
            res = left - right;
        }
        else
        {
            res = left + right;
        }

        int tens = Mathf.Abs(res) / 10;
        int ones = Mathf.Abs(res) % 10;

        // xPos is a running offset along the holder's local x, and each placed piece advances it.
        float xPos = m_IsBack ? 0.05f : 0;
        Vector3 backRot = Vector3.zero;
        Vector3 scale = Vector3.zero;
        Quaternion rotation = Quaternion.Euler(0, -180, 0);

        Transform holder = m_IsBack ? m_Result.transform : onCamera_Result.transform;

        if (m_IsBack)
        {
            scale = new Vector3(50, 50, 50);
            backRot = new Vector3(-90, 180, 0);
        }
        else
        {
            scale = new Vector3(50, 50, 50);
            numberModels.ForEach((obj) => obj.SetActive(false));
        }

        // Front mode spells out the whole equation before the result, while back mode shows only
        // the result digits.
        if (!m_IsBack)
        {
            GameObject leftNum = Instantiate(Resources.Load(PREFAB_PATH + left.ToString()), holder) as GameObject;
            leftNum.transform.localPosition = Vector3.zero;
            leftNum.transform.localRotation = rotation;
            leftNum.transform.localScale = scale;
            xPos += 0.85f;

            GameObject opSign = Instantiate(Resources.Load(PREFAB_PATH + (m_Operator == 200 ? "minus" : "plus")), holder) as GameObject;
            opSign.transform.localPosition = new Vector3(xPos, 0, 0);
            opSign.transform.localRotation = rotation;
            opSign.transform.localScale = scale;
            xPos += 0.85f;

            GameObject rightNum = Instantiate(Resources.Load(PREFAB_PATH + right.ToString()), holder) as GameObject;
            rightNum.transform.localPosition = new Vector3(xPos, 0, 0);
            rightNum.transform.localRotation = rotation;
            rightNum.transform.localScale = scale;
            xPos += 0.85f;

            GameObject equal = Instantiate(Resources.Load(PREFAB_PATH + "equal"), holder) as GameObject;
            equal.transform.localPosition = new Vector3(xPos, 0, 0);
            equal.transform.localRotation = rotation;
            equal.transform.localScale = scale;
            xPos += 0.85f;
        }

        // Mathf.Sign returns 1 for zero, so a result of 0 gets no minus sign.
        if (Mathf.Sign(res) < 0)
        {
            GameObject negative = Instantiate(Resources.Load(PREFAB_PATH + "negative"), holder) as GameObject;
            negative.transform.localPosition = new Vector3(xPos, 0, m_IsBack ? -0.5f : 0);
            if (m_IsBack)
            {
                negative.transform.localEulerAngles = backRot;
                negative.transform.localScale = new Vector3(35, 50, 50);
            }
            else
            {
                negative.transform.localRotation = rotation;
                negative.transform.localScale = new Vector3(35, 50, -50);
            }
            xPos += 0.7f;
        }

        if (tens > 0)
        {
            GameObject resultTens = Instantiate(Resources.Load(PREFAB_PATH + tens.ToString()), holder) as GameObject;
            resultTens.transform.localPosition = new Vector3(xPos, 0, m_IsBack ? -0.5f : 0);
            resultTens.transform.localScale = scale;
            if (m_IsBack)
            {
                resultTens.transform.localEulerAngles = backRot;
            } else
            {
                resultTens.transform.localRotation = rotation;
            }
            // A tens digit of 1 takes less room. Ones digit 4 gets an extra 0.2 gap, so 14 places
            // the 4 at xPos + 0.7.
            if (tens == 1)
            {
                xPos += 0.5f;
            }
            else
            {
                xPos += 0.65f;
            }
            if(ones == 4)
            {
                xPos += 0.2f;
            }
        }

        // The ones digit is always placed, so a result of 0 shows as "0".
        GameObject resultOnes = (GameObject)Instantiate(Resources.Load(PREFAB_PATH + ones.ToString()), holder);
        resultOnes.transform.localPosition = new Vector3(xPos, 0, m_IsBack ? -0.5f : 0);
        resultOnes.transform.localScale = scale;
        if (m_IsBack)
        {
            resultOnes.transform.localEulerAngles = backRot;
        }
        else
        {
            resultOnes.transform.localRotation = rotation;
        }

        if (!m_IsBack)
        {
            // Shifts the holder along its own x by half of the ones digit's world x; the reset
            // handler restores the original position.
            holder.Translate(resultOnes.transform.position.x / 2, 0, 0);
            holder.gameObject.SetActive(true);
            resetBtn.transform.parent.gameObject.SetActive(true);
        }
        StartCoroutine(ResultRoutine());
    }

    public void AssignOperand(int id, GameObject operand)
    {
        // A third operand card is ignored while two are held and is not added back when one is
        // lost; it must be tracked again.
        if(m_Operands.Count >= 2)
        {
            return;
        }
        if (!m_Operands.ContainsKey(id))
        {
            m_Operands.Add(id, operand);
        }
    }

    public void RemoveOperand(int id)
    {
        m_Operands.Remove(id);
    }

    public void AssignOperator(int operatorPM, GameObject operatorObj)
    {
        // The first operator card wins. A second is dropped, not queued, so it needs a new
        // TrackingFound after the first is lost.
        if(m_Operator != 0)
        {
            return;
        }
        m_Operator = operatorPM;
        m_OperatorObj = operatorObj;
    }

    public void RemoveOperator(int operatorPM)
    {
        // Losing a different operator card leaves the held one in place.
        if(m_Operator == operatorPM) {
            m_Operator = 0;
            m_OperatorObj = null;
        }
    }

    public void ResetResult()
    {
        ResetAnswerPanel();
        if (m_Result == null)
        {
            return;
        }
        if (m_Result.activeInHierarchy)
        {
            m_Result.SetActive(false);
        }
    }

    public void SwitchCamera(bool backCam)
    {
        if (backCam)
        {
            SceneManager.LoadScene("Front", LoadSceneMode.Single);
            SceneManager.UnloadScene("Back");
        }
        else
        {
            SceneManager.LoadScene("Back", LoadSceneMode.Single);
            SceneManager.UnloadScene("Front");
        }
    }

    #region Coroutine
    private IEnumerator ValidityRoutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(m_CheckTime);
            // Checks pause while the result for the current mode is shown.
            if(m_IsBack && !m_Result.activeInHierarchy)
            {
                CheckValidity();
            }else if(!m_IsBack && !onCamera_Result.activeInHierarchy)
            {
                CheckValidity();
            }
        }
    }

    private IEnumerator ResultRoutine()
    {
        // The panel is hidden at once; m_Result appears and checking resumes only after the 1.5 s
        // delay.
        ResetAnswerPanel();
        m_Red.Play();
        m_Green.Play();
        m_Yellow.Play();
        m_Cheer.Play();

        yield return new WaitForSeconds(1.5f);

        m_Result.SetActive(true);
        m_IsChecking = false;
    }

    #endregion

    /// <summary>
    /// Called on reset, on any card loss and at the start of ResultRoutine.
    /// </summary>
    private void ResetAnswerPanel()
    {
        m_AnswerPanel.SetActive(false);
        m_showAnswer = false;
    }
}
