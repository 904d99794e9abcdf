/*
 * Gives a MonoBehaviour type a static Instance that, when nothing is cached, searches the loaded
 * scene for an object of that type and caches it.
 */
using UnityEngine;

namespace Velralix.Utils
{
	public class Singleton<T> : MonoBehaviour
		where T : MonoBehaviour
	{
        protected static T m_instance;

        public static T Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = (T)FindObjectOfType(typeof(T));
                    // When no object is found, an error is logged and null is returned.
                    if (m_instance == null)
                    {
                        Debug.LogError("An instance of " + typeof(T) +
                           " is needed in the scene, but there is none.");
                    }
                }

                return m_instance;
            }
        }
	}
}
