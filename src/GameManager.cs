using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.SceneManagement;


/// <summary>
/// Endless-mode director that spawns random obstacles on a shrinking interval and pauses spawning
/// for one clap moment.
/// </summary>
public class GameManager : MonoBehaviour
{
    [Header ("Timer management")] //obstacle timers&score management
    [SerializeField] private float timer;
    [SerializeField] private float timerReduction;
    [SerializeField] private int scoreToSpeedUp;
    [SerializeField] private float minTimer;

    /// <summary>
    /// Never incremented here; only IncreaseScore changes it, once per cleared obstacle or clap.
    /// </summary>
    [SerializeField, HideInInspector] private int score;
    [SerializeField] private TextMeshProUGUI scoreText;
    /// <summary>
    /// Hidden from the inspector, so it keeps its serialized value, which defaults to 0; at 0 every
    /// obstacle spawns at x = 0 whatever its lane.
    /// </summary>
    [SerializeField, HideInInspector] private float distanceMult;

    [SerializeField] private Obstacle obstacle;

    [Header("Clap Moment")] //clap management 
    [SerializeField] private float timeToClap;
    [SerializeField] private float clapTimer;
    [SerializeField] private GameObject clapWarning;

    private float waitTime;
    private bool isClapMoment;
    private bool isSpawning;
    private PlayerController player;
    void Start()
    {
       player = FindFirstObjectByType<PlayerController>();
       score = 0;
       scoreText.text = score.ToString();
       isClapMoment = false;
       clapWarning.SetActive(false);
       // The spawn interval starts at the serialized timer and only shrinks from here.
       waitTime = timer;

       StartCoroutine(SpawnObstacle());
       StartCoroutine(WaitClapMoment());
    }
    void Update()
    {
    }

    /// <summary>
    /// Exits once isClapMoment is set, but only after the current wait ends; if the clap moment is
    /// over by then, the loop goes on.
    /// </summary>
    IEnumerator SpawnObstacle(){
        isSpawning = true;

        while(!isClapMoment){
            Debug.Log("obstacle spawned, time = " + waitTime);
            InstantiateObstacle();
            yield return new WaitForSeconds(waitTime);
        }
        
        isSpawning = false;
    }
    /// <summary>
    /// Runs after every point, so the interval shrinks once each time the score reaches a multiple
    /// of scoreToSpeedUp. scoreToSpeedUp of 0 throws a divide-by-zero.
    /// </summary>
    void UpdateTimer(){
        if(score % scoreToSpeedUp == 0){
            float reducedWaitTime = waitTime - timerReduction;
            // Strictly greater: with waitTime 1.0, reduction 0.3 and minTimer 0.5, it goes 1.0 to
            // 0.7, then stays, because 0.4 is not above 0.5.
            if(reducedWaitTime > minTimer){
                waitTime = reducedWaitTime;
            }         
        }
    }
    void InstantiateObstacle(){
        Vector2Int obstacleRequirements = GetRequirements();
        // The lane index y (-2..2) times distanceMult gives the x position; y is fixed at 1.
        Vector3 obstaclePosition = new Vector3(obstacleRequirements.y * distanceMult , 1, 0);

        Obstacle spawnedObstacle = Instantiate(obstacle, obstaclePosition, Quaternion.identity);

        spawnedObstacle.SetRequirements(obstacleRequirements);
    }
    /// <summary>
    /// x is a pose 1..4 and y a lane -2..2; Range with ints excludes its upper bound, so pose 0 never
    /// comes up.
    /// </summary>
    Vector2Int GetRequirements(){
        int x = UnityEngine.Random.Range(1, 5 ); 
        int y = UnityEngine.Random.Range(-2, 3 ); 
        Debug.LogWarning("Requirements " + new Vector2Int(x, y));
        return new Vector2Int(x, y);
    }

    public void IncreaseScore(){
        score++;
        scoreText.text = score.ToString();
        UpdateTimer();
    }

    /// <summary>
    /// Fires only once per scene: nothing restarts this coroutine.
    /// </summary>
    IEnumerator WaitClapMoment(){
        Debug.LogError(timeToClap + "s to clap");
        yield return new WaitForSeconds(timeToClap);
        isClapMoment = true;
        Debug.LogError("CLAP");
        clapWarning.SetActive(true);
        StartCoroutine(CheckClap());
    }
    /// <summary>
    /// The clap is judged once, after clapTimer, on whatever pose the player holds then; spawning
    /// then resumes, in a new loop only if the old one has exited.
    /// </summary>
    IEnumerator CheckClap(){
        yield return new WaitForSeconds(clapTimer);
        player.CheckPlayerClap();
        isClapMoment = false;
        clapWarning.SetActive(false);
        
        if(!isSpawning) StartCoroutine(SpawnObstacle());
    }
}
