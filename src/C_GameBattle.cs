/*
 * Empty serializable component with no behaviour.
 */
using System;
using UnityEngine;

[Serializable]
public class C_GameBattle : MonoBehaviour
{
}
