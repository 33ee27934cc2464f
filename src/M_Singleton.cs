/// <summary>
/// Creates one shared T on the first read of Instance, using its parameterless constructor, and
/// calls Init once right after.
/// </summary>
public abstract class M_Singleton<T> where T : M_Singleton<T>, new()
{
	// Fields
	protected static T instance;
 
    // Properties
   public static T Instance {
       get {
           if (instance == null) {
			 	instance = new T();
				instance.Init();
			}
            return instance;
        }
    }

    protected virtual void Init ()
    {
    }

}
