/*
 * Plays a coin's sprite animation only while the coin is visible to a camera; the component
 * disables itself if no animator is assigned.
 */
using UnityEngine;

public class tk2dTileMapDemoCoin : MonoBehaviour 
{
	public tk2dSpriteAnimator animator;
	
	void Awake()
	{
		if (animator == null)
		{
			Debug.LogError("Coin - Assign animator in the inspector before proceeding.");
			this.enabled = false;
			return;
		}
		
		animator.enabled = false;
	}
	
	
	void OnBecameInvisible()
	{
		if (animator.enabled)
			animator.enabled = false;
	}
	
	void OnBecameVisible()
	{
		if (!animator.enabled)
			animator.enabled = true;
	}
}
