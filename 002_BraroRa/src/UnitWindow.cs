/*
 * Scrolls the unit list back to its start whenever the window is enabled.
 */
using UnityEngine;

public class UnitWindow : MonoBehaviour {

	public tk2dUIScrollableArea scr_List;

	void OnEnable()
	{
		scr_List.Value = 0;
	}

}
