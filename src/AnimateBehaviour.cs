/*
 * Enables the Animator when the object is enabled, either at once or after a random delay of up to
 * 0.3 seconds, and disables it when the object is disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimateBehaviour : MonoBehaviour
{
    [SerializeField] private bool m_RandomDelay;
    [SerializeField] private Animator m_Animator;

    private void OnEnable()
    {
        if (!m_RandomDelay)
        {
            if (m_Animator != null)
            {
                m_Animator.enabled = true;
            }
            return;
        }

        if (m_Animator != null)
        {
            // With the random delay, the Animator stays off from the last OnDisable until the
            // coroutine fires.
            StartCoroutine(AnimateRoutine());
        }
    }

    private void OnDisable()
    {
        if (m_Animator != null)
        {
            m_Animator.enabled = false;
        }
    }

    IEnumerator AnimateRoutine()
    {
        yield return new WaitForSeconds(Random.Range(0, 0.3f));
        m_Animator.enabled = true;
    }
}
