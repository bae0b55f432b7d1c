/*
 * Moves the player each physics step from the Vertical and Horizontal input axes. Horizontal input
 * shifts a camera offset that is clamped between minCameraOffset and maxCameraOffset, and the
 * player's x moves by the opposite of that change. Vertical input sets the vertical velocity,
 * while the horizontal velocity stays at speed. SpeedUp raises speed and shows an effect for
 * speedUpDuration seconds before restoring maxHorizontalSpeed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerMovement : MonoBehaviour {
	private float speed;
    public float maxHorizontalSpeed = 5f;

    public float maxVerticalSpeed = 2.5f;
    public float maxCameraOffset = 5;
    public float minCameraOffset = 2;
    float currentCameraOffset = 5;
	private Rigidbody2D myRigidbody;

    public float speedUpDuration = 10;
    public GameObject speedUpFX;

	void Start () 
    {
        speed = maxHorizontalSpeed;
        speedUpFX.SetActive(false);
        myRigidbody = GetComponent<Rigidbody2D>();

	}

    void FixedUpdate()
    {
        Move(Input.GetAxis("Vertical"), Input.GetAxis("Horizontal"));
    }

	/// <summary>
	/// Reached by name through SendMessage("SpeedUp", 6) from PowerupScript.
	/// </summary>
	void SpeedUp(float newSpeed)
    {
        speed = newSpeed;
        speedUpFX.SetActive(true);
        StartCoroutine(WaitToSlowDown());
    }

    IEnumerator WaitToSlowDown()
    {
        yield return new WaitForSeconds(speedUpDuration);
        speedUpFX.SetActive(false);
        speed = maxHorizontalSpeed;
    }

	public void Move(float v, float h)
    {
        float previousCameraOffset = currentCameraOffset;

        // With h = 1 the offset drops 1/18 per step, so going from 5 to 2 takes 54 steps. At
        // either bound the change is 0 and x stops shifting.
        currentCameraOffset = Mathf.Clamp(currentCameraOffset - h/18f, minCameraOffset, 
                                          maxCameraOffset);

        // Subtracting the offset change moves x right by 1/18 when the offset drops by 1/18.
        transform.position = new Vector3(
            transform.position.x - (currentCameraOffset - previousCameraOffset),
            transform.position.y, transform.position.z);

        myRigidbody.velocity = new Vector2(speed, v*maxVerticalSpeed);
    }

    public float GetCameraOffset()
    {
        return currentCameraOffset;
    }
}
