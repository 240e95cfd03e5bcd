using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;

namespace NewScript
{
    public class Utilities : MonoBehaviour
    {
        private static Action<GameObject> cachedAction;

		#region List operations
		public static void ListItemSwap<T>(List<T> _list, int _indexA, int _indexB)
        {
            // Exchange items
            var temp = _list[_indexA];
            _list[_indexA] = _list[_indexB];
            _list[_indexB] = temp;
        }
        public static void ListShuffle<T>(ref List<T> _list)
        {
            // Loop all items
            for (int i = 0; i < _list.Count; i++)
            {
                // Random index from the current one onward, swap items
                int randIndex = UnityEngine.Random.Range(i, _list.Count);
                ListItemSwap(_list, i, randIndex);
            }
        }
        public static int ListRandExcludeSelf<T>(List<T> _list, int _selfIndex)
        {
            int randIndex = -1;
            // With zero or one item this returns -1. If _selfIndex is outside the list, the first
            // pick is accepted.
            if (_list.Count > 1)
            {
                // Loop till value is different from self
                do
                {
                    randIndex = UnityEngine.Random.Range(0, _list.Count);
                } while (randIndex == _selfIndex);
            }
            return randIndex;
        }
        #endregion
        #region General utilities
        public static void DestroyChildren(GameObject _go)
        {
            var transGameObjects = new List<GameObject>();
            // Destroy takes effect at the end of the frame, so the children still sit under _go
            // until then.
            foreach (Transform trans in _go.transform)
            {
                transGameObjects.Add(trans.gameObject);
            }

            // Call GO.Destroy() for every child of the GameObject
            transGameObjects.ForEach(obj => GameObject.Destroy(obj));
        }
        public static void AddTrigger(GameObject _GO, EventTriggerType _triggerType, Action _callback)
        {
            EventTrigger trigger = _GO.GetComponent<EventTrigger>();
            // An existing EventTrigger is reused. Every call adds another entry, so the same
            // callback can end up running more than once.
            if (trigger == null)
            {
                // A trigger is not present, create it
                trigger = _GO.AddComponent<EventTrigger>();
            }

            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = _triggerType;
            // The BaseEventData argument is dropped.
            entry.callback.AddListener(arg => { _callback(); });
            trigger.triggers.Add(entry);
        }
        public static void ExecuteOnSelfAndChildren(GameObject _parent, Action<GameObject> _action)
        {
            // The parent runs first, then each subtree depth-first. ExecuteOnAllChildren skips the
            // parent.
            _action(_parent);
            foreach (Transform trans in _parent.transform)
            {
                ExecuteOnSelfAndChildren(trans.gameObject, _action);
            }
        }
        public static void ExecuteOnAllChildren(GameObject _parent, Action<GameObject> _action)
        {
            foreach (Transform trans in _parent.transform)
            {
                _action(trans.gameObject);
                ExecuteOnAllChildren(trans.gameObject, _action);
            }
        }
        #endregion
        #region Strings tags and layers
        public static string TimeToString(float _time)
        {
            string res = string.Empty;

            if (_time >= 0)
            {
                // Rounding happens before the split, so 59.6 becomes 60 and prints "1:00". A
                // negative time returns an empty string.
                int seconds = Mathf.RoundToInt(_time);
                int minutes = seconds / 60;
                int remSeconds = seconds % 60;

                res = minutes.ToString() + ":" + (remSeconds < 10 ? "0" : string.Empty) + remSeconds.ToString();
            }

            return res;
        }
        public static string TickTimeToString(long _tick, bool _hasString = false)
        {
            long ms = _tick / TimeSpan.TicksPerMillisecond;
            // Example: 3,725,000 ms gives 1 h, 2 min, 5 s, so "01:02:05", or "01h 02m 05s" with
            // _hasString. Each part is written only when above zero, or without _hasString when a
            // larger part was written, so a zero tick returns an empty string.
            long secs = (int)ms / 1000;
            long hours = secs / 3600;
            secs -= hours * 3600;
            long mins = secs / 60;
            long secs_left = secs % 60;

            string timeStr = string.Empty;
            if (hours > 0)
            {
                timeStr += hours.ToString("00");
                if (_hasString)
                {
                    timeStr += "h ";
                }
                else
                {
                    timeStr += ":";
                }
            }
            if (mins > 0 || (!_hasString && timeStr.Length > 0))
            {
                timeStr += mins.ToString("00");
                if (_hasString)
                {
                    timeStr += "m ";
                }
                else
                {
                    timeStr += ":";
                }

            }
            if (secs_left > 0 || (!_hasString && timeStr.Length > 0))
            {
                timeStr += secs_left.ToString("00");
                if (_hasString)
                {
                    timeStr += "s";
                }
            }

            return timeStr;
        }

        public static string FormatCoins(int _value)
        {
            if(_value >0)
            {
                // Group separators come from the current culture; 1234567 gives "1,234,567" with
                // comma grouping. Zero and negative values both return "0".
                return string.Format("{0:#,###,###}", _value);
            }
            else
            {
                return "0";
            }
        }
        #endregion
        #region Delay
        /// <summary>
        /// This method checks if the animation is played
        /// </summary>
        /// <param name="_animator">The Animator where the animation is setted (es. transform.getComponent<Animator>())</param>
        public static bool IsAnimatorPlaying(Animator _animator)
        {
            // Only layer 0 is read. A looping state past its first cycle reports 1 or more, so
            // this returns false.
            return _animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1;
        }

        /// <summary>
        /// This method wait until the passed animation is finished
        /// </summary>
        /// <param name="_animator">The Animator where the animation is setted (es. transform.getComponent<Animator>())</param>
        public static IEnumerator WaitForAnimComplete(Animator _animator)
        {
            int start = (int)_animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
            // Waits until the whole part of layer 0's normalizedTime changes, e.g. from 0.4 until
            // it reaches 1.0. In a looping state each completed loop counts.
            yield return new WaitUntil(() => ((int)_animator.GetCurrentAnimatorStateInfo(0).normalizedTime) != start);
        }

        /// <summary>
        /// This method wait the _waitTime and then execute what has been passed in _action.
        /// </summary>
        /// <param name="_waitTime">The time to waitfor before executing _action</param>
        /// <param name="_action">The code to be executed</param>
        public static IEnumerator InvokeAfter(float _waitTime, Action _action)
        {
            // This uses scaled time, so a timeScale of 0 holds it. It must run through
            // StartCoroutine.
            yield return new WaitForSeconds(_waitTime);
            _action();
        }
        #endregion
    }
}
