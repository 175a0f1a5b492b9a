/*
 * Moves the CharacterController relative to the camera's facing and applies gravity. While the
 * player is moving, it also turns the player toward the camera's yaw, using the sensitivity value
 * from TPMCameraMove on Cam.
 */
using UnityEngine;

public class TPMPlayerMove : MonoBehaviour
{
    private CharacterController Controller;
    public float Speed;
    public Transform Cam;
    private Vector3 velocity;
    public float Gravity = 9.81f;

    private void Start()
    {
        Controller = GetComponent<CharacterController>();
    }

    void Update()
    {
        float X = Input.GetAxis("Horizontal") * Speed * Time.deltaTime;
        float Y = Input.GetAxis("Vertical") * Speed * Time.deltaTime;

        Vector3 Move = Cam.transform.right * X + Cam.transform.forward * Y;
        // When the camera pitches down, its forward vector tilts, so the vertical part is dropped
        // to keep walking level.
        Move.y = 0f;
        Controller.Move(Move);

        if(!Controller.isGrounded)
        {
            velocity.y += Physics.gravity.y * Time.deltaTime;
        }
        else
        {
            // A small downward speed keeps the controller pressed onto the ground, so isGrounded
            // stays true on the next frame.
            velocity.y = -2f;
        }

        Controller.Move(velocity * Time.deltaTime);

        if(Move.magnitude != 0)
        {
            transform.Rotate(Vector3.up * Input.GetAxis("Mouse X") * Cam.GetComponent<TPMCameraMove>().sensivity * Time.deltaTime);

            // The camera rotation is copied with its x and z quaternion parts cleared to keep
            // mainly its yaw. The player then eases 10% of the way toward it each frame.
            Quaternion NRot = Cam.rotation;
            NRot.x = 0f;
            NRot.z = 0f;
            transform.rotation = Quaternion.Lerp(transform.rotation, NRot, 0.1f);
        }
    }
}
