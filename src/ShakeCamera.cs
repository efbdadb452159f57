/*
 * Camera shake component that GameController holds a reference to; no member of it is called.
 */
using UnityEngine;

public class ShakeCamera : MonoBehaviour
{
}
