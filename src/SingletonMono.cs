using UnityEngine;

namespace com.norriria.gameworks
{
    /// <summary>
    /// MonoBehaviour singleton: Instance is the component in the scene, or a new object carrying it.
    /// </summary>
    public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
    {
        protected static T _instance;

        public static T Instance
        {
            get
            {
                // Unity's null check is also true for a destroyed instance, which is then replaced.
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        GameObject obj = new GameObject(typeof(T).Name);
                        _instance = obj.AddComponent<T>();
                    }
                }
                return _instance;
            }
        }
    }
}
