/*
 * Single scene instance of a MonoBehaviour: Instance finds the one in the scene, or creates it on a
 * new GameObject named after the type when there is none.
 */
using UnityEngine;

namespace FenvaDex.Union
{
    public class MonoSingletonBase<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                }

                return _instance;
            }
        }
    }
}
