/*
 * Singleton exposing one GameObject reference, onGameObject, to other code.
 */
using UnityEngine;

public class SceneLoadManager : MonoSingleton<SceneLoadManager> {
	public GameObject onGameObject;
	
	public void gameStart()
	{
	}
}
