/*
 * Plays one of two music tracks at a time, ambient or combat, and mutes or unmutes both together.
 * A mute state preset on the component is applied when InitializeManager runs, and the volume
 * buttons flip it at runtime.
 */
using UnityEngine;

public class C_AudioController : MonoBehaviour
{
	private C_MainGameController mMainGameController;

	public AudioSource mAmbientalSong;
	public AudioSource mCombatSong;
	public tk2dUIItem mVolumeOff;
	public tk2dUIItem mVolumeOn;
	public bool mMute;
	
    public void InitializeManager(C_MainGameController aMainGameController)
	{
		mMainGameController = aMainGameController;
		if (mMute)
		{
			mAmbientalSong.mute = true;
			mCombatSong.mute = true;
		}
	}

	public void UpdateAudioManager()
	{
	}

	/// <summary>
	/// Both tracks are stopped first, so switching songs never leaves the other one playing; values
	/// other than the two cases do nothing.
	/// </summary>
	public void PlaySong(ESong aSong)
	{
		switch(aSong)
		{
		case ESong.Ambiental:
				StopAllSongs();
				mAmbientalSong.Play();
			break;
		case ESong.Combat:
				StopAllSongs();
				mCombatSong.Play();
			break;
		}
	}

	public void StopAllSongs()
	{
		mAmbientalSong.Stop ();
		mCombatSong.Stop ();
	}

	public void SetMute(bool aMute)
	{
		mMute = aMute;
		mAmbientalSong.mute = mMute;
		mCombatSong.mute = mMute;
	}
	
	public void PressedMusic(tk2dUIItem clickedUIItem)
	{
		// Clicking the off button turns sound back on and swaps which of the two buttons is
		// visible.
		if (clickedUIItem.name == "VolumeOff")
		{
			mVolumeOff.gameObject.SetActive(false);
			mVolumeOn.gameObject.SetActive(true);
			SetMute(false);
		}

		if (clickedUIItem.name == "VolumeOn")
		{
			mVolumeOff.gameObject.SetActive(true);
			mVolumeOn.gameObject.SetActive(false);
			SetMute(true);
		}
	}

	public bool IsPlayingSong(ESong aSong)
	{
		switch(aSong)
		{
		case ESong.Ambiental:
				return mAmbientalSong.isPlaying;
		case ESong.Combat:
				return mCombatSong.isPlaying;
		}

		return false;
	}
}
