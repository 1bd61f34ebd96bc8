/*
 * Grows the object using unscaled time, so it animates while time is stopped, until scale passes
 * 3, then shows quit.
 */
using UnityEngine;
using UnityEngine.UI;

public class gamaoverapparition : MonoBehaviour
{
	public float speedScale = 0.001f;
	public GameObject quit;


	// Update is called once per frame
	void Update()
	{
		if (transform.localScale.x <= 3f)
		{
			float s = speedScale * Time.unscaledDeltaTime; 
			transform.localScale += new Vector3(s, s, s);
		}
		else
		{
			quit.SetActive(true);
		}
	}
}
