// Stand-in for SysFont's SysFontText: the text and its colour are kept as state only.
using UnityEngine;

public class SysFontText : MonoBehaviour
{
    public string Text = string.Empty;
    public Color FontColor = Color.white;
}
