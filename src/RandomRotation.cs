/*
 * Gives the object a random yaw each time it is enabled, replacing any x and z tilt of its local
 * rotation.
 */
using UnityEngine;

public class RandomRotation : MonoBehaviour
{
    [SerializeField]
    private bool by90s = true;

    [SerializeField]
    private bool add2;

    private void OnEnable()
    {
        float tempYRotation;

        if (by90s)
        {
            // The integer range excludes 4, so cases 0 to 3 are equally likely and default covers
            // 3.
            switch (Random.Range(0, 4))
            {
                case 0:
                    tempYRotation = 0f;
                    break;
                case 1:
                    tempYRotation = 90f;
                    break;
                case 2:
                    tempYRotation = 180f;
                    break;

                default:
                    tempYRotation = 270f;
                    break;
            }
        }
        else
        {
            tempYRotation = Random.Range(0f, 360f);
        }

        if (add2)
        {
            // Shifts the result by 2 degrees, so 90 becomes 92.
            tempYRotation += 2f;
        }

        transform.localRotation = Quaternion.Euler(new Vector3(0f, tempYRotation, 0f));
    }

}
