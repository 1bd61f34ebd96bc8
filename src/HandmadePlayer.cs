/*
 * Turns five pose inputs and a pause input into playerStatus, where x is the pose and y the lane,
 * and judges that status whenever a NewObst calls CheckPlayerStatus. Pressing the current pose
 * again moves one lane instead of changing pose: poses 1 and 2 move toward negative lanes and
 * poses 3 and 4 toward positive ones. A pass adds a point through HandmadeGameManager and a miss
 * costs a life. Reaching zero lives, or a call to Win, stops time and shows the matching panel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;


public class HandmadePlayer : MonoBehaviour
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
    [SerializeField] private ParticleSystem goodTimeVfx;
    [SerializeField] private GameObject clapHands;

    [Header("BongoSounds")]
    [SerializeField] private AudioSource bongo1;
    [SerializeField] private AudioSource bongo2;
    [SerializeField] private AudioSource bongo3;
    [SerializeField] private AudioSource bongo4;

    /// <summary>
    /// x is the current pose 0..4 and y the lane, which UpdatePlayerPos keeps within -2..2.
    /// </summary>
    public Vector2Int playerStatus; 
    private System.Action<InputAction.CallbackContext> onPose0, onPose1, onPose2, onPose3, onPose4, onPause;

    private HandmadeGameManager gameManager;

    // --- STATO GIOCO ---
    private bool isPaused;
    /// <summary>
    /// Time scale to restore on unpause; it starts at 1.
    /// </summary>
    private float prevTimeScale = 1f;
    public GameObject gameOver;
    public GameObject winner;


    // --- LIFE ---
    [Header("Lives")]
    [SerializeField] private int maxLives = 3;
    private int lives;
    private bool isDead;
    public GameObject[] life;

    void Start()
    {
        // Starting lives can't exceed the number of icons; e.g. maxLives 3 with 2 icons gives 2
        // lives.
        lives = Mathf.Clamp(maxLives, 0, life.Length);
        RefreshLivesUI();

        gameManager = FindFirstObjectByType<HandmadeGameManager>();
        // The player starts in pose 0, lane 0.
        playerStatus = Vector2Int.zero;
    }

    /// <summary>
    /// The handlers are kept in fields and OnDisable removes them, so each enable holds one set of
    /// subscriptions.
    /// </summary>
    private void OnEnable()
    {
        // Pose 0 passes dir 0 and plays no bongo, so pressing it while already in pose 0 changes
        // nothing.
        pose0.action.performed += onPose0 = context => ChangePose(0, 0);
        pose1.action.performed += onPose1 = context => { ChangePose(1, -1); bongo1.Play(); };
        pose2.action.performed += onPose2 = context => { ChangePose(2, -1); bongo2.Play(); };
        pose3.action.performed += onPose3 = context => { ChangePose(3, 1); bongo3.Play(); };
        pose4.action.performed += onPose4 = context => { ChangePose(4, 1); bongo4.Play(); };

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
    /// The same pose pressed again shifts the lane, while a new pose only switches the pose and
    /// keeps the lane. E.g. in pose 1, pressing 1 moves to lane y-1; then pressing 3 switches to
    /// pose 3 in place, and pressing 3 again moves +1.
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
    /// Sets the Animator trigger named after the pose; values outside 0..4 set none.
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
        // Stops at the edge that dir points to, -2 for dir -1 and 2 for dir +1. The graphic moves
        // posIncrement per lane in step with y.
        if(playerStatus.y == 2*dir){
            return;
        }
        else{
            playerStatus.y += dir;
            playerGfx.transform.position += posIncrement*dir;
        }
    }

    /// <summary>
    /// A clap requirement (x 0) only needs pose 0, in any lane; other requirements need both pose
    /// and lane to match. A pass scores and plays the effect, and a clap pass also hides the clap
    /// hands. Anything else costs a life.
    /// </summary>
    public void CheckPlayerStatus(Vector2Int currentRequirements){
        if(currentRequirements.x == 0){
            if(playerStatus.x == 0 ){
                Debug.Log("yaaay");
                gameManager.IncreaseScore();
                StartCoroutine(PlayVfx());
                OffHandClap();
                return;
            }
            else{
                DamagePlayer();
            }
        }
        else if(currentRequirements == playerStatus){
                Debug.Log("yaaay");
                gameManager.IncreaseScore();
                StartCoroutine(PlayVfx());
                return;
        }
        else{
                DamagePlayer();
        }
    }

    public Vector2Int GetPlayerStatus(){ return playerStatus;}

    // ====== VITE / MORTE ======
    private void DamagePlayer()
    {
        // Once dead, or after Win, which also sets isDead, hits no longer cost lives.
        if (isDead) return;

        lives--;
        RefreshLivesUI();

        // The check uses <= because RefreshLivesUI may already have clamped lives to 0.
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
            // Saved so that unpausing restores whatever scale was in effect.
            prevTimeScale = Time.timeScale;
            Time.timeScale = 0f;
            AudioListener.pause = true;
            Debug.Log("PAUSA ON");
        }
        else
        {
            // A saved scale of 0 or less would keep the game frozen, so 1 is used instead.
            Time.timeScale = prevTimeScale <= 0f ? 1f : prevTimeScale;
            AudioListener.pause = false;
            Debug.Log("PAUSA OFF");
        }
    }
    void RefreshLivesUI()
    {
        // Keeps lives within 0..icon count; icon i shows while i < lives, e.g. lives 2 shows icons
        // 0 and 1.
        lives = Mathf.Clamp(lives, 0, life.Length);

        for (int i = 0; i < life.Length; i++)
            life[i].SetActive(i < lives);

        Debug.Log($"UI Lives -> lives={lives} | life.Length={life.Length}");
    }
    IEnumerator PlayVfx(){
        goodTimeVfx.gameObject.SetActive(true);
        // Hides the effect after the particle system's main duration. WaitForSeconds runs on
        // scaled time, so a pause delays the hiding.
        yield return new WaitForSeconds(goodTimeVfx.main.duration);
        goodTimeVfx.gameObject.SetActive(false);
    }
    public void ActivateHandClap(){
        clapHands.SetActive(true);
    }
    public void OffHandClap(){
        clapHands.SetActive(false);
    }
    public void Win(){
        // Reuses isDead so that pause and damage stop responding after a win.
        isDead = true;
       Time.timeScale = 0f;       // ferma il gioco
       winner.SetActive(true);
       Debug.Log("MORTO"); 
    }

}
