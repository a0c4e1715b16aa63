// Stand-in for 2D Toolkit's sprite animator and its clip library (the art is not to be had: a clip is only a name).
using System.Collections.Generic;
using UnityEngine;

/// <summary>The names of the clips an animator can play.</summary>
public class tk2dSpriteAnimation
{
    public readonly List<string> clips;

    public tk2dSpriteAnimation(params string[] aClipNames)
    {
        clips = new List<string>(aClipNames);
    }
}

/// <summary>Plays a clip of its Library by name (nothing is drawn); an unknown name only logs a warning.</summary>
public class tk2dSpriteAnimator : MonoBehaviour
{
    public tk2dSpriteAnimation Library;

    public void Play(string aClipName)
    {
        if (Library == null || !Library.clips.Contains(aClipName))
        {
            Debug.LogWarning("tk2dSpriteAnimator " + name + ": no clip named " + aClipName);
        }
    }
}
