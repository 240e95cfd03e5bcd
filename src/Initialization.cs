/*
 * Keeps the first instance alive across scene loads and exposes its setup flag, which Bootstrap
 * uses to show its warning once per run.
 */
using UnityEngine;

public class Initialization : MonoBehaviour
{
    #region Singleton
    private static Initialization _instance;
    public static Initialization Instance
    {
        get
        {
            if (_instance == null)
                return null;
            return _instance;
        }
        private set { }
    }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }
    #endregion

    /// <summary>
    /// Bootstrap sets this to true on its first Start in a run.
    /// </summary>
    [HideInInspector] public bool setup = false;
}
