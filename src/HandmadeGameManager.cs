/*
 * Plays a scripted level. Awake starts one coroutine per entry in obstacles, and each coroutine
 * waits that entry's spawnTime before placing a NewObst at its lane. The obstacle receives the
 * required pose and lifetime. The score shown in scoreText rises whenever a player calls
 * IncreaseScore.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.SceneManagement;


public class HandmadeGameManager : MonoBehaviour
{
    public HandmadeObstacle[] obstacles;
    [SerializeField] private float distanceMult;

    [SerializeField] private NewObst obstacle;
    [SerializeField] private TextMeshProUGUI scoreText;

    int score;

    /// <summary>
    /// All spawn timers start in Awake, before Start resets the score text.
    /// </summary>
    void Awake()
    {
        foreach (var obst in obstacles)
        {
            StartCoroutine(SpawnObstacle(obst));
        }
    }
    void Start()
    {
        
       score = 0;
       scoreText.text = score.ToString();

    }
    
    IEnumerator SpawnObstacle(HandmadeObstacle obst){
        yield return new WaitForSeconds(obst.spawnTime);
        InstantiateObstacle(obst);
        
        Debug.Log("spawning obst " + obst.name);

    }
    void InstantiateObstacle(HandmadeObstacle obst){
        // x is the pose, where NewObst treats 0 as a clap and 5 as the win marker, and y is the
        // lane; e.g. position -1 with distanceMult 2 places it at x = -2.
        Vector2Int obstacleRequirements = new Vector2Int(obst.danceId, obst.position);
        Vector3 obstaclePosition = new Vector3(obstacleRequirements.y * distanceMult , 1, 0);

        NewObst spawnedObstacle = Instantiate(obstacle, obstaclePosition, Quaternion.identity);

        spawnedObstacle.SetRequirements(obstacleRequirements, obst.lifetime);
    }

    public void IncreaseScore(){
        score++;
        scoreText.text = score.ToString();
    }
}

[System.Serializable]
public class HandmadeObstacle{
    public String name;
    public float spawnTime;
    public float lifetime;
    public int danceId;
    public  int position;
}
