/*
 * Clicking the Stage button calls GameDataManager.ClearCurrentStage.
 */
using UnityEngine;

public class Cheatkey : MonoBehaviour {

    public UIEventListener Stage;
    int touch;
    void Start()
    {
        Stage.onClick = StageCheat;
    }

    void StageCheat(GameObject go)
    {
        MonoSingleton<GameDataManager>.inst.ClearCurrentStage();        
    }
}
