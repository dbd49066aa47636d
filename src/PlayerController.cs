/*
 * Drives the player in a level and acts as its scene singleton, resolved from the object tagged
 * Player if Awake has not yet set it. Input callbacks store a move value in GetMoveInput, and each
 * FixedUpdate box-casts for ground and then pushes the Rigidbody2D with capped force. Level flow
 * (fail, win, next level, replay) runs through wipeTransition.Reset callbacks and raises the level
 * events, while pause, dictionary and continue presses are relayed to subscribers such as
 * PauseMenu and JishoMenu. Movement needs both canControl, set by level flow, and inputsEnabled,
 * set through IInputReceivable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

/// <summary>
/// General controller for player actions in levels
/// 
/// Also acts as a singleton
/// </summary>
public class PlayerController : MonoBehaviour, IInputReceivable
{
    [SerializeField] WipeTransition wipeTransition;    
    public WipeTransition WipeTransition => wipeTransition;

    [SerializeField] GameObject levelStart;

    [SerializeField] float moveSpeed;
    public float MoveSpeed { get => moveSpeed; set => moveSpeed = value; }
    [SerializeField] float celebrationTime = 2f;
    [SerializeField] float acceleration;

    public Transform FootTransform => footTransform;
    [SerializeField] Transform footTransform;
    [SerializeField] LayerMask obstacles;

    [SerializeField] AllLevels levelList;
    public AllLevels LevelList => levelList;
    [SerializeField] LevelAsset currLevel;
    public LevelAsset CurrLevel => currLevel;

    /// <summary>
    /// EVENTS
    /// </summary>
    public delegate void LevelEvent();
    public delegate void InputEvent(InputAction.CallbackContext val);
    public event LevelEvent OnLevelComplete = null, OnLevelRestart = null, OnLevelFail = null;
    public event InputEvent OnPauseInput, OnJishoInput, OnContinueInput;

    /// <summary>
    /// ANIMATION
    /// </summary>
    [SerializeField] Animator animator;
    int walkingParam = Animator.StringToHash("Walking");
    int happyParam = Animator.StringToHash("Happy");
    int receivingParam = Animator.StringToHash("Receiving");

    [SerializeField] SpriteRenderer playerArt;

    /// <summary>
    /// canControl is cleared until the opening wipe finishes, on wins and while learning a kanji;
    /// walking tracks whether footsteps and dust should run.
    /// </summary>
    bool canControl = false, walking = false;

    [SerializeField] ParticleSystem runningDust;

    [SerializeField] Collider2D col;

    [Header("Audio")]
    [SerializeField] AudioSource footstepsSource;

    /// <summary>
    /// TERRAIN CHECKING
    /// </summary>
    readonly float groundCheckDist = 0.05f;
    public bool Grounded => grounded;
    bool grounded = false;
    public GameObject GroundSurface => groundSurface;
    /// <summary>
    /// Keeps the last surface hit, since CheckGrounded does not clear it when the cast finds
    /// nothing.
    /// </summary>
    GameObject groundSurface = null;
    Vector2 groundNormal = Vector2.zero;

    /// <summary>
    /// LEVEL INTERACTIVES
    /// </summary>
    Rigidbody2D rb;
    public Rigidbody2D Rb => rb;

    KanjiLearn learningKanji;

    bool inputsEnabled = true;

    /// <summary>
    /// SINGLETON
    /// </summary>
    static PlayerController instance;
    public static PlayerController Instance
    {
        get
        {
            if (instance == null)
            {
                // Returns null when no object is tagged Player, which is why callers such as
                // PauseMenu.OnDisable check for null.
                instance = SetSingleton();
            }

            return instance;
        }
    }

    /// <summary>
    /// Initialize instance if it hasnt been made yet
    /// </summary>
    private static PlayerController SetSingleton()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");

        if (player != null)
        {
            return player.GetComponent<PlayerController>();
        }
        return null;
    }

    /// <summary>
    /// Assign instance in the scene
    /// </summary>
    private void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // rb is only set here, so scripts reading Rb before this Start, such as SpeedController,
        // can see null.
        rb = GetComponent<Rigidbody2D>();

        inputsEnabled = true;

        // Control stays off until the callback passed to wipeTransition.Reset runs, which then
        // announces the level start through OnLevelRestart.
        wipeTransition.Reset(() =>
        {
            canControl = true;
            OnLevelRestart?.Invoke();
        });
    }

    private void FixedUpdate()
    {
        CheckGrounded();

        HandleMovement();
    }

    // Update is called once per frame
    void Update()
    {
    }

    void CheckGrounded()
    {
        // The 1 by 0.1 box is centred 0.1 below the foot and swept 0.05 downward, covering from
        // 0.05 to 0.2 below the foot, and only colliders in obstacles count.
        RaycastHit2D hit = Physics2D.BoxCast(footTransform.position - new Vector3(0f, 0.1f), new Vector2(1f, 0.1f), 0f, Vector2.down, groundCheckDist, obstacles);

        if (hit.collider == null) // Case of no grounding
        {
            grounded = false;
            groundNormal = Vector2.up;
            return;
        }

        // Case of grounded
        grounded = true;
        groundSurface = hit.collider.gameObject;
        groundNormal = hit.normal;
    }

    float moveInput = 0f;

    /// <summary>
    /// HANDLE MOVEMENT 
    /// </summary>
    private void HandleMovement()
    {
        // Any positive or negative value moves; zero stops horizontal motion at once rather than
        // easing it.
        if (moveInput > 0) // Move right
        {
            MoveRight();
        }
        else if (moveInput < 0) // Move left
        {
            MoveLeft();
        }
        else
        {
            rb.velocity = new Vector2(0, rb.velocity.y);
        }
    }

    void MoveLeft()
    {
        // Force per physics step is moveSpeed times acceleration, for example 5 × 10 = 50 units to
        // the left, and the clamp then holds x speed within ±moveSpeed.
        rb.AddForce(new Vector2(-moveSpeed * acceleration, 0f));
        LimitXSpeed();
        
        playerArt.flipX = false;
    }

    void MoveRight()
    {
        rb.AddForce(new Vector2(moveSpeed * acceleration, 0f));
        LimitXSpeed();

        playerArt.flipX = true;
    }

    /// <summary>
    /// Limit speed for player to control the rigidbody
    /// </summary>
    void LimitXSpeed()
    {
        if (rb.velocity.x > moveSpeed)
        {
            rb.velocity = new Vector2(moveSpeed, rb.velocity.y);
        }

        if (rb.velocity.x < -moveSpeed)
        {
            rb.velocity = new Vector2(-moveSpeed, rb.velocity.y);
        }
    }

    /// <summary>
    /// InputController methods
    /// </summary>
    public void GetMoveInput(InputAction.CallbackContext val)
    {
        // Both gates must be open; otherwise the stored input is forced to 0 and the player stops
        // on the next FixedUpdate.
        if (canControl && inputsEnabled)
        {
            moveInput = val.ReadValue<float>();
            // Walking is only switched on in the performed phase with a nonzero value, so started
            // and canceled callbacks cannot turn it on.
            if (val.performed && moveInput != 0)
            {
                walking = true;
                animator.SetBool(walkingParam, true);
            }
        }
        else
        {
            moveInput = 0;
        }

        if (moveInput == 0)
        {
            walking = false;
        }

        if (walking)
        {
            // grounded comes from the last FixedUpdate and is read only when an input callback
            // arrives, so landing or leaving ground mid-walk does not change the sound or dust
            // until the next input event.
            if (grounded)
            {
                footstepsSource.Play();
                runningDust.Play();
            }
            else
            {
                footstepsSource.Stop();
                runningDust.Stop();
            }
        }
        else
        {
            footstepsSource.Stop();
            runningDust.Stop();
            animator.SetBool(walkingParam, false);
        }
    }

    /// <summary>
    /// RESTARTING LEVEL LOGIC
    /// </summary>
    public void FailAndRestart()
    {
        // OnLevelFail fires at once, before the wipe, while OnLevelRestart waits for the callback,
        // after the player is moved to levelStart and the reload is requested.
        OnLevelFail?.Invoke();

        wipeTransition.Reset(() =>
        {
            transform.position = levelStart.transform.position;
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            OnLevelRestart?.Invoke();
        });
    }

    /// <summary>
    /// WINNING
    /// </summary>
    public void Win()
    {
        StartCoroutine(WinRoutine());
    }

    public void StartDancing()
    {
        animator.SetBool(happyParam, true);
    }

    public void SpecialWin()
    {
        canControl = false;
        KanjiBroadcast.Instance.DisableInputs();
        // Turning off simulation freezes the body in place, so no force or gravity moves it during
        // the celebration.
        rb.simulated = false;
        animator.SetBool(walkingParam, false);
    }

    IEnumerator WinRoutine()
    {
        canControl = false;
        KanjiBroadcast.Instance.DisableInputs();
        rb.simulated = false;
        OnLevelComplete?.Invoke();

        animator.SetBool(happyParam, true);
        
        yield return new WaitForSeconds(celebrationTime);

        wipeTransition.WinLevel();
    }

    public void PlayNextLevel()
    {
        LevelAsset nextScene = levelList.GetNextLevel(currLevel);

        // With no next level the method only logs and stays in the current scene, with no
        // transition.
        if (nextScene == null)
        {
            Debug.Log("No next level found!");
            return;
        }

        wipeTransition.Reset(() =>
        {
            SceneManager.LoadScene(nextScene.sceneName);
            OnLevelRestart?.Invoke();
        });
    }
    
    public void ReplayLevel()
    {
        wipeTransition.Reset(() =>
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            OnLevelRestart?.Invoke();
        });
    }

    public void IntentionalRestart()
    {
        // Unlike FailAndRestart this raises no OnLevelFail and does not move the player to
        // levelStart before reloading.
        ReplayLevel();
    }

    /// <summary>
    /// LEARNING KANJI
    /// </summary>
    public void LearnKanji(KanjiTile kt, KanjiLearn kl)
    {
        canControl = false;
        rb.velocity = Vector3.zero;

        animator.SetBool(receivingParam, true);

        // kl is kept until FinishedLearningKanji, which must follow this call because it calls
        // Disappear on the stored value.
        learningKanji = kl;
    }

    public void FinishedLearningKanji()
    {
        canControl = true;

        learningKanji.Disappear();
        learningKanji = null;

        animator.SetBool(receivingParam, false);
    }

    /// <summary>
    /// INPUT CONTROLLER
    /// </summary>
    public void EnableInputs()
    {
        // Called through IInputReceivable by PauseMenu when pausing and unpausing; canControl is
        // left untouched.
        inputsEnabled = true;
    } 

    public void DisableInputs()
    {
        inputsEnabled = false;
    }

    public void HandlePauseInput(InputAction.CallbackContext val)
    {
        // Only the performed phase is forwarded, so each press reaches subscribers once instead of
        // also on started and canceled.
        if (val.performed)
        {
            OnPauseInput?.Invoke(val);
        }
    }

    public void HandleJishoInput(InputAction.CallbackContext val)
    {
        if (val.performed)
        {
            OnJishoInput?.Invoke(val);
        }
    }

    public void HandleContinueInput(InputAction.CallbackContext val)
    {
        if (val.performed)
        {
            OnContinueInput?.Invoke(val);
        }
    }
}
