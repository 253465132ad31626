using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	public static T Instance 
	{
		get 
		{
			// Make sure theres an instance
			if(instance==null)
			{
				// Look for one.
				instance = GameObject.FindObjectOfType(typeof(T)) as T;		
			}
			
			return instance;
		}
	}

	protected static T instance;
}
