/*
 * Starts the game from the shop screen, where the start button asks GameDataManager to switch to
 * the "_game" scene. The two coroutines instead add "_game" on top of the current scene and wait
 * until it is ready. They then call gameStart on its SceneLoadManager and destroy the shop object.
 */
using UnityEngine;
using System.Collections;

public class BottomUIManager : MonoBehaviour {
    public tk2dUIItem btn_Start;
    public GameObject shopObject;
    AsyncOperation async;

    private void OnEnable()
    {
        btn_Start.OnClick += GoStart;
    }

    private void OnDisable()
    {
        btn_Start.OnClick -= GoStart;
    }

    private void GoStart()
    {
        MonoSingleton<GameDataManager>.inst.Go_Scene("_game", true);
    }

    IEnumerator Free()
    {
        Application.LoadLevelAdditive("_game");
        // The added scene's SceneLoadManager exists only from a later frame, so this checks for it
        // once per frame.
        while ( MonoSingleton<SceneLoadManager>.inst == null )
        {
            yield return null;
        }
        MonoSingleton<SceneLoadManager>.inst.gameStart();
        Destroy(shopObject);
    }

    IEnumerator LoadingScene()
    {
        async = Application.LoadLevelAdditiveAsync("_game");
        StartCoroutine("WaitScene");
        yield return async;
    }

    IEnumerator WaitScene()
    {
        while (!async.isDone)
        {
            yield return null;
        }
        MonoSingleton<SceneLoadManager>.inst.gameStart();
        Destroy(shopObject);
    }
}
