/*
 * Turns the rigidbody horizontally and pitches the camera vertically from mouse movement in
 * FixedUpdate, with the cursor locked and hidden from Start.
 */
using UnityEngine;
using Random = System.Random;

public class CameraMouseLook : MonoBehaviour
{
	/*mouse sensetivity variables*/
	public float MouseSensetivityX = 1.0f;
	public float MouseSensetivityY = 1.0f;
	/*camera limit in degrees*/
	public Vector2 CameraLimit = new Vector2(-80.0f, 80.0f);

	public Transform PlayerCamera;
	Rigidbody rigidbody;

	void Start()
	{
		rigidbody = GetComponent<Rigidbody>();
		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;
	}

	void FixedUpdate()
	{
		Vector2 input = new Vector2(Input.GetAxis("Mouse X") * MouseSensetivityX, Input.GetAxis("Mouse Y") * MouseSensetivityY) * Time.deltaTime;
		rigidbody.MoveRotation(Quaternion.Euler(transform.eulerAngles + Vector3.up * input.x));
		Vector3 playerCameraRotation = PlayerCamera.eulerAngles;
		/*ignore euler warnings here*/ 
		playerCameraRotation -= Vector3.right * input.y;
		// Euler x comes back in the range 0..360, so it is mapped to -180..180 before clamping;
		// for example, 350 becomes -10, which lies within the default ±80 limits.
		if (playerCameraRotation.x < -180.0f)
		{
			playerCameraRotation.x += 360.0f;
		}
		else if(playerCameraRotation.x >= 180.0f)
		{
			playerCameraRotation.x -= 360.0f;
		}
		playerCameraRotation.x = Mathf.Clamp(playerCameraRotation.x, CameraLimit.x, CameraLimit.y);
		PlayerCamera.eulerAngles = playerCameraRotation;
	}
}
