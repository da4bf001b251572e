/*
 * Recreates the global data object each time the logo scene opens. It loads the Title scene once
 * that object reports loading complete.
 */
using UnityEngine;

public class Logo : MonoBehaviour {
    public GameObject pf_Data;

    private void OnEnable()
    {
        if(MonoSingleton<GameDataManager>.inst != null)
        {
            // Immediate destruction removes the old instance before the new prefab copy is
            // created.
            DestroyImmediate(MonoSingleton<GameDataManager>.inst.gameObject);
        }
        Instantiate(pf_Data, pf_Data.transform.position, Quaternion.identity);
        GameDataManager.LoadingComplete += LogoAppear;
    }

    private void OnDisable()
    {
        // LoadingComplete is static, so the handler must be removed when this object is disabled.
        GameDataManager.LoadingComplete -= LogoAppear;
    }
    private void GoMain()
    {
        GameDataManager.LoadingComplete -= LogoAppear;  // the legacy menu instead of the title
        MonoSingleton<AdmobManager>.inst.Admob_Connect();   // the ads the title would have set up
        Application.LoadLevel("_main");
    }

    private void LogoAppear()
    {
        Application.LoadLevel("Title");
    }
    
}
