/*
 * Component whose Start and Update are empty, so it does nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class C_GameTurn : MonoBehaviour
{
    void Start()
    {
    }
	
    void Update()
    {		
    }
}
