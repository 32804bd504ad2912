using UnityEngine;

/// <summary>
/// Persistent MonoBehaviour singleton. Instance is the live one, else one found in the scene,
/// else a new GameObject that survives scene loads. Once the live one is destroyed (application
/// quit), Instance is null.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T s_instance = null;
    private static bool s_destroyed = false;

    public static T Instance
    {
        get
        {
            if (s_destroyed)
                return null;

            if (s_instance == null)
            {
                s_instance = FindObjectOfType<T>();
                if (s_instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    s_instance = go.AddComponent<T>();
                    DontDestroyOnLoad(go);
                }
            }
            return s_instance;
        }
    }

    protected virtual void OnDestroy()
    {
        if (s_instance == this)
            s_destroyed = true;
    }
}
