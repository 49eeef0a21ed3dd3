/*
 * Gives each T one shared Instance, found by a scene search on first access and then cached; a
 * failed search returns null and is retried next access.
 */
using UnityEngine;


public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T instance;
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (T)FindObjectOfType(typeof(T));
            }
            return instance;
        }
    }
}
