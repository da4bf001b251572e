/*
 * Shows the life count as "x" plus its value, and follows LifeData's change event only while
 * enabled.
 */
using UnityEngine;

public class BloodUI : MonoBehaviour 
{
	public UILabel txt_Blood;

	void OnEnable()
	{
		LifeData.OnValueChangeDelegate += ChangeValue;		
		txt_Blood.text = "x"+ LifeData.GetValue ();
	}

	void OnDisable()
	{
		LifeData.OnValueChangeDelegate -= ChangeValue;
	}

	void ChangeValue(string val)
	{
		txt_Blood.text = "x" + val;
	}
}
