/*
 * Orbits the camera around lookAt using mouse input. It pulls the camera in when geometry on
 * collisionLayer would block the view. Running in LateUpdate lets it follow the target's position
 * after this frame's movement.
 */
using UnityEngine;

public class TPMCameraMove : MonoBehaviour
{
    private const float YMin = 0f;
    private const float YMax = 50f;

    public Transform lookAt;
    public Transform Player;

    public float distance = 10f;
    public float sensivity = 4f;

    private float currentX;
    private float currentY;

    public LayerMask collisionLayer;

    private void LateUpdate()
    {
        currentX += Input.GetAxis("Mouse X") * sensivity * Time.deltaTime;
        currentY += Input.GetAxis("Mouse Y") * sensivity * Time.deltaTime;

        // Pitch is kept between 0 and 50 degrees, so the camera never drops below the target's
        // height or passes overhead.
        currentY = Mathf.Clamp(currentY, YMin, YMax);

        // The offset is distance units along -Z, rotated by pitch and then yaw. With the default
        // of 10 and both angles at 0, the camera sits 10 units behind on world -Z.
        Vector3 direction = new Vector3(0f, 0f, -distance);
        Quaternion rotation = Quaternion.Euler(currentY , currentX, 0);
        Vector3 targetPosition = lookAt.position + rotation * direction;
        RaycastHit hit;
        // A ray is cast from the target toward the desired spot. If a collider is closer than
        // distance, the camera moves to the hit point.
        if(Physics.Raycast(lookAt.position, targetPosition - lookAt.position, out hit, distance, collisionLayer))
        {
            targetPosition = hit.point;
        }

        transform.position = targetPosition;
        transform.LookAt(lookAt.position);
    }
}
