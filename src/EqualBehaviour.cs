/*
 * On Awake, hands this object and its result object to the Main component on ARCamera.
 */
using UnityEngine;

public class EqualBehaviour : MonoBehaviour
{
    public GameObject result;

    private void Awake()
    {
        Main main = GameObject.Find("ARCamera").GetComponent<Main>();
        main.m_Equals = this.gameObject;
        main.m_Result = result;
    }
}
