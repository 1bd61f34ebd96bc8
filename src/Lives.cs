/*
 * Each frame shows the first lives icons out of four and hides the rest; e.g. lives 2 shows icons
 * 0 and 1.
 */
using UnityEngine;
using UnityEngine.UI;


public class Lives : MonoBehaviour
{
    public GameObject[] life;


    public int lives;
    void Update()
    {
        for (int i=0; i < 4;i++)
        {

            if (lives > i)
            {
                life[i].SetActive(true);
            }
            else
            {
                life[i].SetActive(false);
            }
        }
    }
}
