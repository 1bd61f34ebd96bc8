/*
 * Obstacle for the scripted level. HandmadeGameManager calls SetRequirements right after
 * Instantiate to set the required pose, lane and lifetime and to show that pose's shape. Each
 * frame, a match with the player's status gets judged and destroys the obstacle. If no match
 * comes, the player is judged after lifetime seconds on whatever status it holds then. Pose 0 also
 * raises the player's clap hands, and pose 5 makes the player win.
 */
using System.Collections;
using UnityEngine;

public class NewObst : MonoBehaviour
{
    [Header("PoseShapes")]
    [SerializeField] private GameObject pose1;
    [SerializeField] private GameObject pose2;
    [SerializeField] private GameObject pose3;
    [SerializeField] private GameObject pose4;

    private Vector2Int currentRequirements;
    /// <summary>
    /// Only read when CheckPlayer starts from Start, so SetRequirements must run before Start; it
    /// does, since it is called right after Instantiate.
    /// </summary>
    private float lifetime;
    private HandmadePlayer player;

    void Start()
    {
       player = FindFirstObjectByType<HandmadePlayer>();
       StartCoroutine(CheckPlayer());
    }

    void Update()
    {
        Vector2Int currPos = player.GetPlayerStatus();
        // Pose 0 is met by pose 0 in any lane; any other pose needs pose and lane to match.
        if (currentRequirements.x == 0)
        {
            if (currPos.x == 0)
            {
                player.CheckPlayerStatus(currentRequirements);
                Destroy(gameObject);
            }
        }
        else
        {
            if (currPos == currentRequirements)
            {
                player.CheckPlayerStatus(currentRequirements);
                Destroy(gameObject);
            }
        }
    }

    private IEnumerator CheckPlayer()
    {
        
        // Judging and destroying happen in the same step, so no frame is left for Update to judge
        // the obstacle again.
        yield return new WaitForSeconds(lifetime);
        player.CheckPlayerStatus(currentRequirements);
        
        
        Debug.LogWarning("Checked");
        Destroy(gameObject );
    }

    public void SetRequirements(Vector2Int requirements, float timer)
    {
        currentRequirements = requirements;
        lifetime = timer;
        switch (requirements.x)
        {
            case 0:
                StartCoroutine(ActivateHand());
                break;
            case 1:
                pose1.SetActive(true);
                break;
            case 2:
                pose2.SetActive(true);
                break;
            case 3:
                pose3.SetActive(true);
                break;
            case 4:
                pose4.SetActive(true);
                break;
            case 5:
                StartCoroutine(StartWin());
                break;
            default:
                return;
        }
    }

    /// <summary>
    /// player is only found in Start, which runs after SetRequirements, so the 0.2 s delay lets it
    /// be set before ActivateHandClap or Win is called.
    /// </summary>
    IEnumerator ActivateHand(){
        yield return new WaitForSeconds(0.2f);
        player.ActivateHandClap();
    }
    IEnumerator StartWin(){
        yield return new WaitForSeconds(0.2f);
        player.Win();
    }

}
