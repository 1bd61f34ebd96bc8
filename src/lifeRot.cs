/*
 * Pulses scale each physics tick and reverses at originalScale ± maxAddScale; e.g. 1 with 0.5
 * swings between about 0.5 and 1.5.
 */
using UnityEngine;
using UnityEngine.UI;

public class lifeRot : MonoBehaviour
{

	public float speedScale = 0.1f;
	public float maxAddScale = 0.5f;

	public float originalScale;
	void Start()
	{
		originalScale = transform.localScale.x;
	}

	// Update is called once per frame
	void FixedUpdate()
	{
		
			transform.localScale += new Vector3(speedScale, speedScale, speedScale);

			if (transform.localScale.x >= (originalScale + maxAddScale) || transform.localScale.x <= (originalScale - maxAddScale))
			{
				speedScale = -speedScale;
			}
	}
}
