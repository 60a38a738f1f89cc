/*
 * Drives an Animator character by passing a speed and turn direction to Locomotion every frame.
 * AutoMoving rewrites those two fields on a timer, so the character wanders by itself, and any
 * push into an object tagged "Object" nudges that object's Rigidbody along the character's facing.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class CharacterMotion : MonoBehaviour
{
    protected Animator animator;
    public float speed = 3.0f;
    public float direction = 0.0f;
    public Locomotion locomotion;
    public int totalTime;
    public GameObject targetFood;

    void Start ()
    {
        animator = GetComponent<Animator>();
        locomotion = new Locomotion(animator);
        // Integer Random.Range excludes the upper bound, so the first heading is a whole number
        // from -180 to 179.
        direction = Random.Range(-180, 180);
    }
	
	void Update ()
    {
        AutoMoving();

        if (locomotion != null)
            locomotion.Do(speed, direction);
    }

    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (hit.gameObject.tag == "Object")
        {
            float pushPower = 1.0f;

            Rigidbody body = hit.collider.GetComponent<Rigidbody>();
            body.AddForce(transform.forward * pushPower);

        }
    }

    void AutoMoving()
    {
        // Checked only on every 60th frame. Example: at Time.time 20.4, totalTime is 20, which
        // divides by 10, so speed becomes 0–6 and a new direction is drawn; at 21.x direction is
        // reset to 0 and the last speed is kept.
        if (Time.frameCount % 60 == 0)
        {
            totalTime = (int)Time.time;
            if (totalTime % 10 == 0)
            {
                speed = Random.Range(0, 7);//走る速度
                direction = Random.Range(-180, 180);//曲がっていく向き
            }
            else
            {
                direction = 0;
            }
        }
    }

    void KeyboardMoving()
    {
        if (animator &&
             Camera.main)
        {
            JoystickToEvents.Do(
                transform,
                Camera.main.transform,
                ref speed,
                ref direction);

            // Joystick output is scaled before Locomotion: speed times 8 and direction times 180.
            locomotion.Do(speed*8f, direction*180f);
        }
    }
}
