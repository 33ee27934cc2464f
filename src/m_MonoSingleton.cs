/*
 * Provides a scene singleton base. Instance adopts an existing object of type T when none is
 * cached, Awake claims the slot if it is still empty, and Init runs once on whichever path sets
 * the instance. OnApplicationQuit clears the slot and destroys the component.
 */
using UnityEngine;

public abstract class m_MonoSingleton<T> : MonoBehaviour where T : m_MonoSingleton<T>
{
	// Fields
	protected static T instance;
 
    // Properties
   public static T Instance {
       get {
            if (instance == null) {
				// Returns null when the scene has no object of type T, and then Init is not
				// called.
				instance = (T) FindObjectOfType(typeof(T));
				if (instance != null) {
					instance.Init();
				}
			}
            return instance;
        }
    }

	protected virtual void Awake(){
		// If Instance already found this object, Awake skips Init, so Init is not repeated.
		if (instance == null) {
			instance = this as T;
			Init ();
		}
	}

	protected void OnApplicationQuit ()
	{
		instance = null;
		Destroy (this);
	}
	
    protected virtual void Init ()
    {
    }

}
