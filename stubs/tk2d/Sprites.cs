// Stand-in for 2D Toolkit's sprites and sprite collections (art is a blank placeholder: a sprite keeps only the name it was set to).
using System.Collections.Generic;
using UnityEngine;

/// <summary>One named picture of a sprite collection.</summary>
public class tk2dSpriteDefinition
{
    public string name;

    public tk2dSpriteDefinition(string aName)
    {
        name = aName;
    }
}

/// <summary>
/// A named list of sprite definitions; a sprite's id is its index in the list. The host fills it
/// with AddSprites.
/// </summary>
public class tk2dSpriteCollectionData : MonoBehaviour
{
    public List<tk2dSpriteDefinition> spriteDefinitions = new List<tk2dSpriteDefinition>();

    /// <summary>Adds each name not yet in the collection, in order.</summary>
    public void AddSprites(params string[] aNames)
    {
        foreach (string lName in aNames)
        {
            if (GetSpriteIdByName(lName) < 0)
            {
                spriteDefinitions.Add(new tk2dSpriteDefinition(lName));
            }
        }
    }

    /// <summary>The id of the named sprite, or -1 when the collection has no such name.</summary>
    public int GetSpriteIdByName(string aName)
    {
        for (int i = 0; i < spriteDefinitions.Count; i++)
        {
            if (spriteDefinitions[i] != null && spriteDefinitions[i].name == aName)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>The definition with this id, or null when the id is out of range.</summary>
    public tk2dSpriteDefinition GetSpriteDefinition(int aId)
    {
        return aId >= 0 && aId < spriteDefinitions.Count ? spriteDefinitions[aId] : null;
    }
}

/// <summary>
/// A sprite: keeps its collection, the name of the picture it shows, colour, scale and sorting
/// order. A name its collection lacks (or any name when it has no collection) is kept all the
/// same and gets an id from a shared list of such names, so it reads back and copies by id.
/// </summary>
public class tk2dSprite : MonoBehaviour
{
    /// <summary>Ids at or above this refer to names no collection holds.</summary>
    public const int cLooseIdBase = 100000;
    private static readonly List<tk2dSpriteDefinition> sLooseNames = new List<tk2dSpriteDefinition>();

    public tk2dSpriteCollectionData Collection;
    public Color color = new Color(1f, 1f, 1f, 1f);
    public Vector3 scale = new Vector3(1f, 1f, 1f);
    public int SortingOrder;
    private string mSpriteName = string.Empty;

    public int spriteId
    {
        get
        {
            int lId = Collection != null ? Collection.GetSpriteIdByName(mSpriteName) : -1;
            return lId >= 0 ? lId : cLooseIdBase + LooseIndex(mSpriteName);
        }
    }

    public void SetSprite(string aName)
    {
        mSpriteName = aName ?? string.Empty;
    }

    /// <summary>An id from this sprite's collection or a loose id; an unknown id keeps the current sprite.</summary>
    public void SetSprite(int aId)
    {
        tk2dSpriteDefinition lDefinition = Definition(aId);
        if (lDefinition != null)
        {
            mSpriteName = lDefinition.name;
        }
    }

    /// <summary>Switches to aCollection (a null one keeps the current) and shows aName.</summary>
    public void SetSprite(tk2dSpriteCollectionData aCollection, string aName)
    {
        if (aCollection != null)
        {
            Collection = aCollection;
        }
        SetSprite(aName);
    }

    /// <summary>The definition shown now; never null (its name is "" before any SetSprite).</summary>
    public tk2dSpriteDefinition GetCurrentSpriteDef()
    {
        return Definition(spriteId);
    }

    /// <summary>The definition with this id (in this sprite's collection, or a loose one), or null.</summary>
    private tk2dSpriteDefinition Definition(int aId)
    {
        if (aId < cLooseIdBase)
        {
            return Collection != null ? Collection.GetSpriteDefinition(aId) : null;
        }
        return aId - cLooseIdBase < sLooseNames.Count ? sLooseNames[aId - cLooseIdBase] : null;
    }

    private static int LooseIndex(string aName)
    {
        int lIndex = sLooseNames.FindIndex(d => d.name == aName);
        if (lIndex < 0)
        {
            sLooseNames.Add(new tk2dSpriteDefinition(aName));
            lIndex = sLooseNames.Count - 1;
        }
        return lIndex;
    }
}

/// <summary>A sprite drawn only inside its clip rectangle (0..1 of its size; x, y, width, height).</summary>
public class tk2dClippedSprite : MonoBehaviour
{
    public Rect ClipRect = new Rect(0f, 0f, 1f, 1f);
}
