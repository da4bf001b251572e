/*
 * Keeps the transforms of live units, empties the list whenever the component is enabled or
 * disabled, and picks the unit furthest right.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerCheck : MonoSingleton<PlayerCheck> {
	public List<Transform> listUnits = new List<Transform>();
	
	void OnEnable()
	{
		listUnits.Clear();
	}
	
	public void AddUnit(Transform trans)
	{
		listUnits.Add(trans);
	}
	
	public void DeleteUnit(Transform trans)
	{
		listUnits.Remove(trans);
	}

	/// <summary>
	/// Returns the unit with the largest x above -100; for example, xs of -3, 5 and 2 give the one
	/// at 5. With an empty list, or no unit past -100, the index stays -1 and listUnits[-1] throws.
	/// </summary>
	public Transform GetFirstUnit()
	{
		float fLocationX = -100;
		int nNum = -1;
		
		for(int i=0; i<listUnits.Count; i++)
		{
			if(fLocationX < listUnits[i].position.x)
			{
				fLocationX = listUnits[i].position.x;
				nNum = i;
			}
		}
		
		return listUnits[nNum];
	}
	
	void OnDisable()
	{
		listUnits.Clear();
	}
}
