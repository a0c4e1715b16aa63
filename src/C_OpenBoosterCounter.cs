using UnityEngine;


/// <summary>
/// Empty behaviour: Start and Update do nothing at all.
/// </summary>
public class C_OpenBoosterCounter : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
