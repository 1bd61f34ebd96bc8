/*
 * Obstacle for endless mode. GameManager spawns it and calls SetRequirements right after
 * Instantiate, which shows the shape for the required pose. Each frame it compares the player's
 * status with that requirement. A match has the player judge it and then destroys it. If no match
 * comes, the player is judged after lifetime seconds on the status it holds then.
 */
using System.Collections;
using UnityEngine;

public class Obstacle : MonoBehaviour
{
    [SerializeField] private float lifetime;
    [Header ("PoseShapes")]
    [SerializeField] private GameObject pose1;
    [SerializeField] private GameObject pose2;
    [SerializeField] private GameObject pose3;
    [SerializeField] private GameObject pose4;

    /// <summary>
    /// Set by SetRequirements before Start and Update first run.
    /// </summary>
    private Vector2Int currentRequirements;
    private PlayerController player;

    void Start()
    {
       player = FindFirstObjectByType<PlayerController>();
       StartCoroutine(CheckPlayer());
    }

    void Update()
    {
        Vector2Int currPos = player.GetPlayerStatus();
        // A required pose of 0 is met by pose 0 in any lane; otherwise pose and lane must both
        // match.
        if (currentRequirements.x == 0)
        {
            if (currPos.x == 0)
            {
                player.CheckPlayerStatus(currentRequirements);
                // Destroying right after judging keeps one match from scoring in later frames, and
                // it stops the pending CheckPlayer coroutine.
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
        yield return new WaitForSeconds(lifetime);
        player.CheckPlayerStatus(currentRequirements);
        // Update stops here, so a match in the 0.1 s before destruction doesn't judge it again.
        enabled = false;
        
        yield return new WaitForSeconds(0.1f);
        Destroy(gameObject);
    }

    public void SetRequirements(Vector2Int requirements)
    {
        currentRequirements = requirements;
        // Shows one of the four shapes for poses 1..4; other values show none.
        switch (requirements.x)
        {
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
            default:
                return;
        }
    }

}
