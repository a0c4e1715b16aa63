// Stand-in for 2D Toolkit's sprite animator and its clip library (a clip is a name and a duration).
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteAnimationClip
{
    public string name;
    /// <summary>Seconds of game time the clip plays for.</summary>
    public float duration;

    public tk2dSpriteAnimationClip()
    {
    }

    public tk2dSpriteAnimationClip(string aName, float aDuration)
    {
        name = aName;
        duration = aDuration;
    }
}

/// <summary>The clips an animator can play, looked up by name.</summary>
public class tk2dSpriteAnimation
{
    public const float cDefaultDuration = 0.5f;
    public List<tk2dSpriteAnimationClip> clips = new List<tk2dSpriteAnimationClip>();

    public tk2dSpriteAnimation()
    {
    }

    /// <summary>A library of the named clips, each cDefaultDuration long.</summary>
    public tk2dSpriteAnimation(params string[] aClipNames)
    {
        foreach (string lName in aClipNames)
        {
            clips.Add(new tk2dSpriteAnimationClip(lName, cDefaultDuration));
        }
    }

    /// <summary>The clip with this name, or null.</summary>
    public tk2dSpriteAnimationClip GetClipByName(string aName)
    {
        return clips.Find(c => c.name == aName);
    }
}

/// <summary>
/// Plays one clip of its Library at a time: Play starts it, Update (each frame while active and
/// enabled) advances it in game time, and it stops by itself after the clip's duration.
/// </summary>
public class tk2dSpriteAnimator : MonoBehaviour
{
    public tk2dSpriteAnimation Library;
    private tk2dSpriteAnimationClip mCurrentClip;
    private float mClipTime;
    private bool mPlaying;

    /// <summary>The clip last played (it stays set after the clip ends), or null.</summary>
    public tk2dSpriteAnimationClip CurrentClip
    {
        get { return mCurrentClip; }
    }

    public bool Playing
    {
        get { return mPlaying; }
    }

    public bool IsPlaying(string aClipName)
    {
        return mPlaying && mCurrentClip != null && mCurrentClip.name == aClipName;
    }

    /// <summary>Starts the named clip from its beginning; an unknown name only logs a warning.</summary>
    public void Play(string aClipName)
    {
        tk2dSpriteAnimationClip lClip = Library != null ? Library.GetClipByName(aClipName) : null;
        if (lClip == null)
        {
            Debug.LogWarning("tk2dSpriteAnimator " + name + ": no clip named " + aClipName);
            return;
        }
        mCurrentClip = lClip;
        mClipTime = 0f;
        mPlaying = true;
    }

    public void Stop()
    {
        mPlaying = false;
    }

    void Update()
    {
        if (!mPlaying)
        {
            return;
        }
        mClipTime += Time.deltaTime;
        if (mClipTime >= mCurrentClip.duration)
        {
            mPlaying = false;
        }
    }
}
