/*
 * Shows one shared alert with a message and hides it when its close button is clicked.
 * OnAlertPopup stores an optional callback, and OffAlertPopup runs that callback before hiding the
 * alert.
 */
using UnityEngine;

public class AlertPopup : MonoSingleton<AlertPopup>
{   
    System.Action actionComplete;
    public GameObject go_Alert;
    public tk2dUIItem btn_Close;
    public tk2dTextMesh txt_Message;

    private void OnEnable()
    {
        btn_Close.OnClick += OffAlertPopup;
    }

    private void OnDisable()
    {
        btn_Close.OnClick -= OffAlertPopup;
    }

    private void OffAlertPopup()
    {
        if(actionComplete != null)
        {
            actionComplete();            
        }
        go_Alert.SetActive(false);
    }

    public void OnAlertPopup(string Message, System.Action onComplete = null)
    {
        go_Alert.SetActive(true);
        TextMeshExtension.SetText(txt_Message, Message);
        // Each call replaces the stored callback, so a call without one clears any earlier
        // callback.
        actionComplete = onComplete;
    }
}
