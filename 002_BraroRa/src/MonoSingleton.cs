/*
 * Per-type singleton base for components. inst returns the cached instance; failing that it finds
 * one in the scene, and failing that it creates a new GameObject carrying T. inst_noneCreate only
 * searches and may return null. Awake keeps the first instance and immediately destroys the whole
 * GameObject of any later duplicate.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
	protected static T _instance;

	public static T inst
	{
		get
		{
			if (MonoSingleton<T>._instance == null)
			{
				MonoSingleton<T>._instance = Object.FindObjectOfType(typeof(T)) as T;
				if (MonoSingleton<T>._instance == null)
				{
					MonoSingleton<T>._instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return MonoSingleton<T>._instance;
		}
	}

	public static T inst_noneCreate
	{
		get
		{
			if (MonoSingleton<T>._instance == null)
			{
				MonoSingleton<T>._instance = Object.FindObjectOfType(typeof(T)) as T;
			}
			return MonoSingleton<T>._instance;
		}
	}

	protected virtual void Awake()
	{
		if (MonoSingleton<T>._instance == null)
		{
			MonoSingleton<T>._instance = this as T;
		}
		else if (MonoSingleton<T>._instance != this as T)
		{
			Object.DestroyImmediate(base.gameObject);
		}
	}
}
