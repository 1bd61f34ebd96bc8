/*
 * Moves the object by a fixed step each physics tick and flips the step whenever timer passes
 * timerMax, swinging back and forth.
 */
using UnityEngine;

public class Public : MonoBehaviour
{
	public float danceMaxY;
	public float danceMaxX;
	public float timerMax = 1f;
	private float timer = 0;
	void FixedUpdate()
	{
		timer += Time.deltaTime;
		transform.position += new Vector3(danceMaxX,danceMaxY,0f);

		if (timer > timerMax)
		{

			danceMaxY = -danceMaxY;
			danceMaxX = -danceMaxX;
			timer = 0f;
		}

	}
}
