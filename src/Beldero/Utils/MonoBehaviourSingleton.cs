using UnityEngine;

namespace Beldero.Utils
{
    /// <summary>
    /// A behaviour of which the scene holds one: the first to wake is the instance, and when the
    /// scene holds none, Instance makes one on an object of its own. It goes with its scene.
    /// </summary>
    public abstract class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviourSingleton<T>
    {
        static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                    new GameObject(typeof(T).Name).AddComponent<T>();
                return instance;
            }
        }

        protected virtual void Awake()
        {
            if (instance == null)
                instance = (T)this;
        }
    }
}
