/*
 * On Awake, fills the sibling Text component with the localized string for Field and Tab.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using ForestOfChaosLib;

public class ED_Translate : MonoBehaviour
{

	public string Field;
	public string Tab;

	
	void Awake () 
	{
		GetComponent<Text>().text = Language.Get (Field, Tab);
	}
}
