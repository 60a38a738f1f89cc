// Stand-in for Locomotion and JoystickToEvents, the Mecanim locomotion sample's helpers: turn the
// stick into a speed and a turn direction and pass them to the Animator.
using UnityEngine;

public class Locomotion
{
	Animator animator;

	public Locomotion(Animator animator)
	{
		this.animator = animator;
	}

	public void Do(float speed, float direction)
	{
		animator.SetFloat("Speed", speed);
		animator.SetFloat("Direction", direction);
	}
}

public static class JoystickToEvents
{
	// speed is the stick's push (0 to 1); direction is the turn from root's facing to the stick's
	// direction on the ground as the camera sees it, in half turns (-1 to 1).
	public static void Do(Transform root, Transform camera, ref float speed, ref float direction)
	{
		float h = Input.GetAxis("Horizontal"), v = Input.GetAxis("Vertical");
		Vector3 forward = camera.forward;
		forward.y = 0f;
		forward = forward.normalized;
		Vector3 right = new Vector3(forward.z, 0f, -forward.x);
		Vector3 move = right * h + forward * v;
		speed = Mathf.Clamp01(move.magnitude);
		float angle = Vector3.Angle(root.forward, move);
		if (Vector3.Cross(root.forward, move).y < 0f) angle = -angle;
		direction = speed > 0f ? angle / 180f : 0f;
	}
}
