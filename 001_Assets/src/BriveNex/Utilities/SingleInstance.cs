using UnityEngine;

namespace BriveNex.Utilities
{
    // The one instance of a component, found in the scene or made on its own object on first use; it lives across scene loads.
    public static class SingleInstance<T> where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = Object.FindObjectOfType<T>();
                }

                if (_instance == null)
                {
                    var holder = new GameObject(typeof(T).Name);
                    Object.DontDestroyOnLoad(holder);
                    _instance = holder.AddComponent<T>();
                }

                return _instance;
            }
        }
    }
}
