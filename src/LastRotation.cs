/*
 * Stores one public float, the last Z rotation position.
 */
using UnityEngine;

public class LastRotation : MonoBehaviour
{
    public float lastRotationPosZ;
}
