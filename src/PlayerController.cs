/*
 * Player for endless mode. Pose and pause inputs change playerStatus, where x is the pose and y
 * the lane, and Obstacle and GameManager's clap check judge it through CheckPlayerStatus and
 * CheckPlayerClap. Pressing the current pose again moves one lane: toward negative lanes for poses
 * 1 and 2, positive for 3 and 4. A pass adds a point via GameManager and a miss takes a life. At
 * zero lives, time stops and gameOver is shown.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public class PlayerController : MonoBehaviour
{
    [Header("Player Actions")]
    [SerializeField] private InputActionReference pose0;
    [SerializeField] private InputActionReference pose1;
    [SerializeField] private InputActionReference pose2;
    [SerializeField] private InputActionReference pose3;
    [SerializeField] private InputActionReference pose4;
    [SerializeField] private InputActionReference pause; // o il tuo input per pausa/esc

    [Header("GFX management")]
    [SerializeField] private GameObject playerGfx;
    [SerializeField] private Vector3 posIncrement;
    [SerializeField] private Animator animator;

    [Header("BongoSounds")]
    [SerializeField] private AudioSource bongo1;
    [SerializeField] private AudioSource bongo2;
    [SerializeField] private AudioSource bongo3;
    [SerializeField] private AudioSource bongo4;

    public GameObject gameOver;

    /// <summary>
    /// x is the pose 0..4 and y the lane, kept within -2..2.
    /// </summary>
    public Vector2Int playerStatus; 
    private System.Action<InputAction.CallbackContext> onPose0, onPose1, onPose2, onPose3, onPose4, onPause;

    private GameManager gameManager;

    // --- STATO GIOCO ---
    private bool isPaused;
    /// <summary>
    /// Restored on unpause; it starts at 1.
    /// </summary>
    private float prevTimeScale = 1f;

    // --- LIFE ---
    [Header("Lives")]
    [SerializeField] private int maxLives = 3;
    private int lives;
    private bool isDead;
    public GameObject[] life;

    void Start()
    {
        // Lives are capped by the icon count; e.g. maxLives 3 with 2 icons gives 2.
        lives = Mathf.Clamp(maxLives, 0, life.Length);
        RefreshLivesUI();

        gameManager = FindFirstObjectByType<GameManager>();
        playerStatus = Vector2Int.zero;
    }

    private void OnEnable()
    {
        // Each handler is kept so that OnDisable removes it; re-enabling subscribes one set again.
        pose0.action.performed += onPose0 = context => ChangePose(0, 0);
        // Pose 0 uses dir 0, so pressing it again never moves a lane.
        pose1.action.performed += onPose1 = context => { ChangePose(1, -1); bongo1.Play(); };
        pose2.action.performed += onPose2 = context => { ChangePose(2, -1); bongo2.Play(); };
        pose3.action.performed += onPose3 = context => { ChangePose(3, +1); bongo3.Play(); };
        pose4.action.performed += onPose4 = context => { ChangePose(4, +1); bongo4.Play(); };

        pause.action.performed += onPause = context => TogglePause();
    }

    private void OnDisable()
    {
        pose0.action.performed -= onPose0;
        pose1.action.performed -= onPose1;
        pose2.action.performed -= onPose2;
        pose3.action.performed -= onPose3;
        pose4.action.performed -= onPose4;
        pause.action.performed -= onPause;
    }

    /// <summary>
    /// Repeating the current pose moves a lane; a different pose switches pose in place. E.g. pose
    /// 2, press 2 → lane -1; press 4 → pose 4, lane -1.
    /// </summary>
    private void ChangePose(int newDance, int dir)
    {
        int oldDance = playerStatus.x;

        if(oldDance == newDance){
            UpdatePlayerPos(dir);
        }
        else{
            playerStatus.x = newDance;
            UpdatePlayerAnim(newDance);
        }
    }
    /// <summary>
    /// An Animator trigger is set for poses 0..4 only.
    /// </summary>
    void UpdatePlayerAnim(int newDance){
        switch (newDance)
        {
            case 0:
                animator.SetTrigger("pose0");
                break;
            case 1:
                animator.SetTrigger("pose1");
                break;
            case 2:
                animator.SetTrigger("pose2");
                break;
            case 3:
                animator.SetTrigger("pose3");
                break;
            case 4:
                animator.SetTrigger("pose4");
                break;

            default:
                return;
        }
    }
    void UpdatePlayerPos(int dir){
        // The lane stops at -2 for dir -1 and at 2 for dir +1, with the graphic moved posIncrement
        // per step.
        if(playerStatus.y == 2*dir){
            return;
        }
        else{
            playerStatus.y += dir;
            playerGfx.transform.position += posIncrement*dir;
        }
    }

    /// <summary>
    /// Pose 0 requirements ignore the lane; other requirements need the exact pose and lane.
    /// </summary>
    public void CheckPlayerStatus(Vector2Int currentRequirements){
        if(currentRequirements.x == 0){
            if(playerStatus.x == 0 ){
                gameManager.IncreaseScore();
                return;
            }
            else{
                DamagePlayer();
            }
        }
        else if(currentRequirements == playerStatus){
                gameManager.IncreaseScore();
                return;
        }
        else{
                DamagePlayer();
        }
    }

    public Vector2Int GetPlayerStatus(){ return playerStatus;}
    /// <summary>
    /// Judged once, after the clap window ends: only pose 0 passes, in any lane.
    /// </summary>
    public void CheckPlayerClap(){
        if(playerStatus.x != 0){
            DamagePlayer();
        }
        else{
            gameManager.IncreaseScore();
        }
    }

    // ====== VITE / MORTE ======
    private void DamagePlayer()
    {
        // Hits after death change nothing.
        if (isDead) return;

        lives--;
        RefreshLivesUI();

        // Lives may already have been clamped to 0 by RefreshLivesUI, hence <=.
        if (lives <= 0)
        {
            Die();
        }
    }

    private void Die()
    {
       isDead = true;
       Time.timeScale = 0f;       // ferma il gioco
       gameOver.SetActive(true);
       Debug.Log("MORTO");       // il rosso NON pausa
    }

    // ====== PAUSA ======
    private void TogglePause()
    {
        if (isDead) return; // se sei morto non fa nulla (oppure apri il game over)
        isPaused = !isPaused;

        if (isPaused)
        {
            // The current scale is saved for restoring on unpause.
            prevTimeScale = Time.timeScale;
            Time.timeScale = 0f;
            AudioListener.pause = true;
            Debug.Log("PAUSA ON");
        }
        else
        {
            // A saved scale of 0 or less would stay frozen, so 1 is used.
            Time.timeScale = prevTimeScale <= 0f ? 1f : prevTimeScale;
            AudioListener.pause = false;
            Debug.Log("PAUSA OFF");
        }
    }
    void RefreshLivesUI()
    {
        // Clamped to 0..icon count; icon i shows while i < lives.
        lives = Mathf.Clamp(lives, 0, life.Length);

        for (int i = 0; i < life.Length; i++)
            life[i].SetActive(i < lives);

        Debug.Log($"UI Lives -> lives={lives} | life.Length={life.Length}");
    }


}
