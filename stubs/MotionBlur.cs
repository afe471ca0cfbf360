// Stand-in for the MotionBlur image effect of Unity's standard assets: not its code. Nothing is
// rendered here; the camera's script only switches it on and off.
using UnityEngine;

public class MotionBlur : MonoBehaviour { }
