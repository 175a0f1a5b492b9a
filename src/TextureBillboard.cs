/*
 * Turns the object every frame so it faces the main camera, falling back to Camera.main when none
 * is assigned.
 */
using UnityEngine;

public class TextureBillboard : MonoBehaviour
{
    public Camera mainCamera;

    // Update is called once per frame
    void Update()
    {
        if (mainCamera == null)
        {
            mainCamera = Camera.main;
        }


        Vector3 direction = mainCamera.transform.position - transform.position;

        // Skipped within 0.1 units, where the look direction becomes degenerate.
        if (direction.magnitude > 0.1f)
        {
            Quaternion rotation = Quaternion.LookRotation(direction);

            transform.rotation = rotation;
        }
    }
}
