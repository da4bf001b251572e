/*
 * Singleton list of unit transforms; GetFirstUnit returns the registered unit with the smallest x,
 * or null when there is none.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyCheck : MonoSingleton<EnemyCheck>
{
	public List<Transform> listUnits = new List<Transform>();
	
	
	public void AddUnit(Transform trans)
	{
		listUnits.Add(trans);
	}
	
	public void DeleteUnit(Transform trans)
	{
		listUnits.Remove(trans);
	}

	public Transform GetFirstUnit()
	{
		// Units at x 1000 or beyond are never chosen, and on a tie the earliest index is kept.
		float minX = 1000;
		int unitId = -1;
		
		for(int i = 0; i < listUnits.Count; i++)
		{
			if(minX > listUnits[i].position.x)
			{
				minX = listUnits[i].position.x;
				unitId = i;
			}
		}

		if(unitId < 0)
			return null;
				
		return listUnits[unitId];
	}


	void OnDisable()
	{
		listUnits.Clear();
	}
}
