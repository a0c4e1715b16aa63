// Stand-in for 2D Toolkit's camera helper (it sits on the object with the Camera; nothing of its own is used).
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
}
