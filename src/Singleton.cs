/*
 * Lazily creates one shared instance of T on first access through Activator, allowing non-public
 * constructors.
 */
using UnityEngine;

public class Singleton<T> where T : class{

    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                System.Type classType = typeof(T);
                _instance = System.Activator.CreateInstance(classType, true) as T;
            }
            return _instance;
        }
    }
}
