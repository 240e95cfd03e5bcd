/*
 * While enabled, a coroutine reapplies a fixed rotation every 0.15 s: it sets world rotation to
 * face forward, then adds 180 degrees to local z. OnDisable stops the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RotateBehaviour : MonoBehaviour
{
    private Coroutine m_TransformRoutine;

    private void OnEnable()
    {
        m_TransformRoutine = StartCoroutine(TransformRoutine());
    }

    private void OnDisable()
    {
        if(m_TransformRoutine != null)
        {
            StopCoroutine(m_TransformRoutine);
        }
    }

    #region Coroutines
    private IEnumerator TransformRoutine()
    {
        Transform cachedTransform = this.gameObject.transform;
        while (true)
        {
            // Starting from forward each time keeps the flip from accumulating, so every pass
            // gives the same orientation.
            cachedTransform.rotation = Quaternion.LookRotation(Vector3.forward);
            Vector3 angles = cachedTransform.localEulerAngles;
            angles.z += 180;
            cachedTransform.localEulerAngles = angles;
            yield return new WaitForSeconds(0.15f);
        }
    }
    #endregion
}
