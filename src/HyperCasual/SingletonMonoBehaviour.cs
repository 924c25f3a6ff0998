using UnityEngine;

namespace HyperCasual {
    /// <summary>
    /// Instance is the live component of type T, or a new GameObject named after T that holds one.
    /// </summary>
    public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour {
        public static T Instance {
            get {
                T instance = FindObjectOfType<T>();
                if (instance == null) {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return instance;
            }
        }
    }
}
