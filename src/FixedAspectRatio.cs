/*
 * Forces the attached camera to a fixed 16:9 aspect each time the component is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class FixedAspectRatio : MonoBehaviour
{
    [SerializeField]
    private float aspect = 16f / 9;

    private void OnEnable()
    {
        GetComponent<Camera>().aspect = aspect;
    }
}
