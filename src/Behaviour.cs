/*
 * While the object is enabled, re-orients it every quarter second so its forward axis points
 * world-up, turned 180 degrees about its local z. It also starts an optional Animator after a
 * random delay of up to 0.3 seconds. Disabling the object stops the orientation loop and switches
 * the Animator off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Behaviour : MonoBehaviour
{
    [SerializeField] private Animator m_Animator;

    private Coroutine m_TransformRoutine;

    void OnEnable()
    {
        m_TransformRoutine = StartCoroutine(TransformRoutine());

        if (m_Animator != null)
        {
            StartCoroutine(AnimateRoutine());
        }
    }

    void OnDisable()
    {
        if (m_TransformRoutine != null)
        {
            StopCoroutine(m_TransformRoutine);
        }

        if (m_Animator != null)
        {
            m_Animator.enabled = false;
        }
    }

    IEnumerator TransformRoutine()
    {
        var cachedTransform = gameObject.transform;

        while (true)
        {
            // LookRotation(Vector3.up) points forward along world up, and adding 180 to local z
            // flips it about that axis. Because the rotation is rebuilt from scratch each pass,
            // the flip never accumulates.
            cachedTransform.rotation = Quaternion.LookRotation(Vector3.up);
            Vector3 angles = cachedTransform.localEulerAngles;
            angles.z += 180;
            cachedTransform.localEulerAngles = angles;

            yield return new WaitForSeconds(0.25f);
        }
    }

    IEnumerator AnimateRoutine()
    {
        yield return new WaitForSeconds(Random.Range(0, 0.3f));
        m_Animator.enabled = true;
    }
}
