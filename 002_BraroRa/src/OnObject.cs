/*
 * Holds one GameObject reference for other code to read.
 */
using UnityEngine;

public class OnObject : MonoBehaviour
{
	public GameObject onObject;
}
