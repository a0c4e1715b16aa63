// Stand-in for 2D Toolkit's UI parts: clickable items, text input, layouts and scroll areas.
using System;
using UnityEngine;

/// <summary>
/// A button. The host delivers the player's input: Click sends SendMessageOnClickMethodName to
/// sendMessageTarget with this item as the argument; HoverOver/HoverOut raise the hover events.
/// </summary>
public class tk2dUIItem : MonoBehaviour
{
    public GameObject sendMessageTarget;
    public string SendMessageOnClickMethodName = string.Empty;

    public event Action OnHoverOver;
    public event Action<tk2dUIItem> OnHoverOverUIItem;
    public event Action OnHoverOut;

    /// <summary>True when the item is shown and its Collider (if any) is on, as a real click needs.</summary>
    public bool IsClickable
    {
        get
        {
            Collider lCollider = GetComponent<Collider>();
            return gameObject.activeInHierarchy && (lCollider == null || lCollider.enabled);
        }
    }

    public void Click()
    {
        if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnClickMethodName))
        {
            sendMessageTarget.SendMessage(SendMessageOnClickMethodName, this);
        }
        else
        {
            Debug.LogWarning("tk2dUIItem " + name + ": clicked, but it has no message target");
        }
    }

    public void HoverOver()
    {
        if (OnHoverOver != null)
        {
            OnHoverOver();
        }
        if (OnHoverOverUIItem != null)
        {
            OnHoverOverUIItem(this);
        }
    }

    public void HoverOut()
    {
        if (OnHoverOut != null)
        {
            OnHoverOut();
        }
    }
}

/// <summary>A one-line text field; the host types into it by setting Text.</summary>
public class tk2dUITextInput : MonoBehaviour
{
    /// <summary>Shown greyed while the field is empty.</summary>
    public string emptyDisplayText = string.Empty;
    private string mText = string.Empty;

    /// <summary>The typed text; null reads back as "".</summary>
    public string Text
    {
        get { return mText; }
        set { mText = value ?? string.Empty; }
    }
}

/// <summary>A laid-out panel; its bounds (local corners) are fixed: 10 wide and 2 high.</summary>
public class tk2dUILayout : MonoBehaviour
{
    public Vector3 GetMinBounds()
    {
        return new Vector3(0f, -2f, 0f);
    }

    public Vector3 GetMaxBounds()
    {
        return new Vector3(10f, 0f, 0f);
    }
}

/// <summary>A scrolling area: children go under contentContainer; ContentLength is how far it scrolls.</summary>
public class tk2dUIScrollableArea : MonoBehaviour
{
    public GameObject contentContainer;
    public float ContentLength;
}
