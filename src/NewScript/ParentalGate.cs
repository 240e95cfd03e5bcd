/*
 * Shows a random arithmetic question on either a landscape or a portrait panel, picked from
 * OrientationManager, and calls the success callback only when the typed text parses to the stored
 * answer. InitParentalGate shows a panel, forms a question, rewires both panels' close and
 * continue buttons, and subscribes to orientation changes. ShowPanel(false) hides both panels and
 * unsubscribes. While the gate is shown, a rotation swaps the visible panel and copies the typed
 * text across. A wrong answer clears the input and draws a new question.
 */
using Syvalia.AudioManager;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace NewScript
{
    public class ParentalGate : MonoBehaviour
    {
        [SerializeField] Panel LPanel = null;
        [SerializeField] Panel PPanel = null;
        private System.Action OnCorrect;

        /// <summary>
        /// Holds the expected answer; it is -1 until FormEquation first runs.
        /// </summary>
        private int parentalGateAnswer = -1;

        /// <summary>
        /// Orientation events that arrive while this is false change no panels.
        /// </summary>
        bool show;
        void OnOrientationChange(bool isLandscape)
        {

            if (isLandscape)
            {
                if (show)
                {
                    LPanel.main.SetActive(true);
                    PPanel.main.SetActive(false);

                    // Copying the text keeps a partly typed answer across rotation.
                    LPanel.input.text = PPanel.input.text;
                }
            }
            else
            {
                if (show)
                {
                    LPanel.main.SetActive(false);
                    PPanel.main.SetActive(true);

                    PPanel.input.text = LPanel.input.text;
                }
            }
        }

        void ShowPanel(bool val)
        {
            if (val)
            {
                if (OrientationManager.Instance.isLandscape)
                {
                    LPanel.main.SetActive(true);
                }
                else
                {
                    PPanel.main.SetActive(true);
                }
            }
            else
            {
                LPanel.main.SetActive(false);
                PPanel.main.SetActive(false);
                // Only the hide path unsubscribes, balancing the subscription made in
                // InitParentalGate.
                OrientationManager.Instance.OnOrientationChange -= OnOrientationChange;
            }

            show = val;
        }

        public void InitParentalGate(System.Action _onCorrect, System.Action _onClose = null)
        {
            ShowPanel(true);
            FormEquation();

            // Clearing listeners first keeps callbacks from earlier InitParentalGate calls from
            // firing again.
            LPanel.closeBtn.onClick.RemoveAllListeners();
            LPanel.closeBtn.onClick.AddListener(() =>
            {
                AudioManager.Play(AudioClip_Enum.GAMECLICK);
                ShowPanel(false);
                if (_onClose != null)
                {
                    _onClose();
                }
            });

            PPanel.closeBtn.onClick.RemoveAllListeners();
            PPanel.closeBtn.onClick.AddListener(() =>
            {
                AudioManager.Play(AudioClip_Enum.GAMECLICK);
                ShowPanel(false);
                if (_onClose != null)
                {
                    _onClose();
                }
            });

            LPanel.continueBtn.onClick.RemoveAllListeners();
            LPanel.continueBtn.onClick.AddListener(() =>
            {
                // Success runs _onCorrect before hiding. Failure clears the input and replaces the
                // question.
                if (CheckAnswer(LPanel.input.text))
                {
                    AudioManager.Play(AudioClip_Enum.GAMECLICK);
                    if (_onCorrect != null)
                    {
                        _onCorrect();
                    }
                    ShowPanel(false);
                }
                else
                {
                    AudioManager.Play(AudioClip_Enum.GAMECLICK);
                    LPanel.input.text = string.Empty;
                    FormEquation();
                }
            });

            PPanel.continueBtn.onClick.RemoveAllListeners();
            PPanel.continueBtn.onClick.AddListener(() =>
            {
                if (CheckAnswer(PPanel.input.text))
                {
                    AudioManager.Play(AudioClip_Enum.GAMECLICK);
                    if (_onCorrect != null)
                    {
                        _onCorrect();
                    }
                    ShowPanel(false);
                }
                else
                {
                    AudioManager.Play(AudioClip_Enum.GAMECLICK);
                    PPanel.input.text = string.Empty;
                    FormEquation();
                }
            });

            OrientationManager.Instance.OnOrientationChange += OnOrientationChange;
        }

        private void FormEquation()
        {
            int leftEquation;
            int rightEquation;
            int result;

            // Picks addition or subtraction half the time, and multiplication or division
            // otherwise.
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                // Range(int, int) excludes its maximum, so values are 1 to 49. Subtraction reuses
                // the sum: with 12 and 30 it shows 42 - 30 and expects 12, so the answer is never
                // negative.
                int leftVal = UnityEngine.Random.Range(1, 50);
                int rightVal = UnityEngine.Random.Range(1, 50);
                int resultVal = leftVal + rightVal;

                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    leftEquation = leftVal;
                    rightEquation = rightVal;
                    result = resultVal;

                    LPanel.oper.text = "+";
                    PPanel.oper.text = "+";
                }
                else
                {
                    leftEquation = resultVal;
                    rightEquation = rightVal;
                    result = leftVal;

                    LPanel.oper.text = "-";
                    PPanel.oper.text = "-";
                }
            }
            else
            {
                // Values are 2 to 4. With 3 and 4, multiplication shows 3 x 4 and expects 12,
                // while division shows 12 / 4 and expects 3, so division is always exact.
                int leftVal = UnityEngine.Random.Range(2, 5);
                int rightVal = UnityEngine.Random.Range(2, 5);
                int resultVal = leftVal * rightVal;

                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    leftEquation = leftVal;
                    rightEquation = rightVal;
                    result = resultVal;

                    LPanel.oper.text = "x";
                    PPanel.oper.text = "x";

                }
                else
                {
                    leftEquation = resultVal;
                    rightEquation = rightVal;
                    result = leftVal;

                    LPanel.oper.text = "/";
                    PPanel.oper.text = "/";
                }
            }

            LPanel.leftEqn.text = leftEquation.ToString();
            LPanel.rightEqn.text = rightEquation.ToString();
            LPanel.input.text = string.Empty;

            PPanel.leftEqn.text = leftEquation.ToString();
            PPanel.rightEqn.text = rightEquation.ToString();
            PPanel.input.text = string.Empty;

            parentalGateAnswer = result;
        }

        bool CheckAnswer(string _input)
        {
            int result;

            // Empty or non-numeric input counts as wrong.
            if (Int32.TryParse(_input, out result))
            {
                return result == parentalGateAnswer;
            }

            return false;
        }

        /// <summary>
        /// Serializable lets the inspector fill each panel's references.
        /// </summary>
        [Serializable]
        public class Panel
        {
            public GameObject main;
            public TextMeshProUGUI leftEqn, oper, rightEqn;
            public InputField input;
            public Button closeBtn, continueBtn;
        }
    }

}
