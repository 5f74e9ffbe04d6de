/*
 * Gives lazy global access to one T. Instance first looks for an existing T in the scene; if there
 * is none, it creates one on a new GameObject that is kept across scene loads under a shared
 * "Singleton" parent.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static object _lock = new object();
	/// <summary>
	/// Static fields are separate for each T, so once any T is destroyed, Instance returns null for
	/// that T for the rest of the run.
	/// </summary>
	private static bool applicationIsQuitting = false;

	private static T _instance;

	public static T Instance
	{
		get
		{
			if (applicationIsQuitting) {
				return null;
			}

			lock(_lock)
			{
				if (_instance == null)
				{
					_instance = (T) FindObjectOfType(typeof(T));

					if (FindObjectsOfType(typeof(T)).Length > 1)
					{
						Debug.LogError("[Singleton] Something went really wrong " +
							" - there should never be more than 1 singleton!" +
							" Reopenning the scene might fix it.");
						return _instance;
					}

					if (_instance == null)
					{
						GameObject parentObj = GameObject.Find("Singleton");
						if( null == parentObj )
						{
							parentObj = new GameObject ();
							parentObj.name = "Singleton";
							DontDestroyOnLoad (parentObj);
						}


						GameObject singleton = new GameObject();
						_instance = singleton.AddComponent<T>();
						singleton.name = typeof(T).ToString();

						DontDestroyOnLoad(singleton);

						singleton.transform.parent = parentObj.transform;
					}
				}

				return _instance;
			}
		}
	}

	public virtual void OnDestroy()
	{
		applicationIsQuitting = true;    
	}
}
