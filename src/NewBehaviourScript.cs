using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Standalone prototype loop driven by the static GameData state rather than the player components.
/// </summary>
public class NewBehaviourScript : MonoBehaviour
{
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        StartCoroutine(Gioco());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Each 10 s it checks the player's pose letter and lane against a random target and marks the
    /// player dead on mismatch.
    /// </summary>
    private IEnumerator Gioco()
    {
        bool stop = false;

        // Pos da reagire: tra -2 e 1
        int requiredPosition = Random.Range(-2, 2);

        // Pose: 0..2 (ordine + semplice)
        int poseIndex = Random.Range(0, 3);
        int nOstacoli = 0;
        string requiredPose = "t"; // placeholder iniziale
        if (poseIndex == 0) requiredPose = "a";
        else if (poseIndex == 1) requiredPose = "b";
        else if (poseIndex == 2) requiredPose = "c";
        else if (poseIndex == 3) requiredPose = "d";
        while (!stop)
        {
            Debug.Log("Action finished at: " + requiredPose + requiredPosition);

            nOstacoli++;
            

            yield return new WaitForSeconds(10f);


            // Qua facciamo il "check" della reazione dopo 10s
            if (stop)
            {
                Debug.Log("morto");
                GameData.vivo = false;
                stop = true;
            }
            else if (GameData.playerPose != requiredPose || GameData.playerPosition != requiredPosition)
            {
                Debug.Log("morto");
                GameData.vivo = false;
                stop = true;
            }

            // --- prossimo ostacolo ---
            requiredPosition = Random.Range(-2, 2);

            poseIndex = Random.Range(0, 3);
            if (poseIndex == 0) requiredPose = "a";
            else if (poseIndex == 1) requiredPose = "b";
            else if (poseIndex == 2) requiredPose = "c";
            else if (poseIndex == 3) requiredPose = "d";
        }

        
    }
}
