/*
 * Destroys every child when disabled; Destroy is deferred, so childCount holds steady through the
 * loop.
 */
using UnityEngine;

public class Result : MonoBehaviour
{
    private void OnDisable()
    {
        if(transform.childCount > 0)
        {
            for(int i = 0; i < transform.childCount; i++)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }
    }
}
