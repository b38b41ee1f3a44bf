/*
 * Stores a shadow transform, follow target and offset; declares no methods.
 */
using UnityEngine;

public class PlayerShadow : MonoBehaviour
{
    [SerializeField] Transform  shadowTransform;
    [SerializeField] Transform  followTarget;
    [SerializeField] Vector3    offset;
}
