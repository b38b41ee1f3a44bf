/*
 * Drives the runner character: which of several character models is shown, its idle variations on
 * the title screen, and lane changes, jumps and slides during a run. Inputs turns a single-finger
 * swipe into at most one action. FixedUpdateTick advances jumps and slides by track distance read
 * from GameManager and eases CameraFollowTransform toward the target lane, using a delta time
 * given by its caller. Jump and slide lengths scale with GameManager.SpeedRatio, and each movement
 * state enables exactly one of three box colliders. Unlocked characters are kept as a
 * pipe-separated id string, loaded and saved through PersistenceManager.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    [SerializeField] MainCameraController  mainCameraController;

    GameManager                         gameManager;

    PersistenceManager                  persistenceManager;

    AudioManager                        audioManager;

    /// <summary>
    /// Lane index, kept between -1 and 1 by the swipe checks in Inputs; 0 is the centre.
    /// </summary>
    public int CurrentLane;

    /// <summary>
    /// Horizontal spacing of lanes: lane 1 sits at x = 3.5 with the default.
    /// </summary>
    [SerializeField]float               laneWidth                       = 3.5f;

    [SerializeField]float               laneChangeSpeed                 = 3;

    [SerializeField]float               rotationSpeed                   = 1;

    /// <summary>
    /// Track distance a jump covers at SpeedRatio 0; it is multiplied by (1 + SpeedRatio).
    /// </summary>
    [SerializeField]float               jumpDistance                    = 10;

    [SerializeField]float               jumpHeight                      = 1.4f;

    [SerializeField]float               slideDistance                   = 8;

    CharacterSettings                   currentCharacterSettings;

    [SerializeField] CharacterSettings[] characters;

    int                                 numCharacters;

    /// <summary>
    /// Two timers for the idle variation: the wait before IdleTwo starts, and how long IdleTwo
    /// plays. IdleTick counts down only one of them at a time.
    /// </summary>
    float                               idleTwoAnimationTimeLeft;

    float                               currentIdleTwoTimeLeftBeforeStart;

    readonly Vector3                    vector3Zero                 = Vector3.zero;

    readonly Quaternion                 quatIdenity                 = Quaternion.identity;

    /// <summary>
    /// Animator parameter names are hashed once, so each SetBool or SetFloat call skips the string
    /// lookup.
    /// </summary>
    static readonly int Idle            = Animator.StringToHash("Idle");

    static readonly int IdleTwo         = Animator.StringToHash("IdleTwo");

    static readonly int Ready           = Animator.StringToHash("Ready");

    static readonly int Jump            = Animator.StringToHash("Jump");

    static readonly int Slide           = Animator.StringToHash("Slide");

    static readonly int Run             = Animator.StringToHash("Run");

    static readonly int JumpSpeed       = Animator.StringToHash("JumpSpeed");

    static readonly int SlideSpeed      = Animator.StringToHash("SlideSpeed");

    /// <summary>
    /// GameManager.Distance when the jump or slide began; progress is measured from here.
    /// </summary>
    float                               jumpStartDistance;

    float                               slideStartDistance;

    bool                                isJumping;

    bool                                isSliding;

    /// <summary>
    /// Moved toward targetPosition each FixedUpdateTick, so lane shifts and jump height are applied
    /// to this transform.
    /// </summary>
    public Transform                    CameraFollowTransform;

    /// <summary>
    /// x comes from the lane and y from the jump arc. The rest is copied from startingPosition or
    /// from the follow transform when a run starts.
    /// </summary>
    Vector3                             targetPosition;

    Quaternion                          targetRotation;

    [SerializeField]BoxCollider         characterColliderNormal;

    [SerializeField]BoxCollider         characterColliderSliding;

    [SerializeField]BoxCollider         characterColliderJumping;

    [SerializeField]GameObject          keepGoingEffectGo;

    Vector2                             mobileStartingTouchVector2;

    /// <summary>
    /// True from a touch that began at or below maxTouchHeight until one action fires or the touch
    /// ends.
    /// </summary>
    bool                                mobileIsSwiping;

    [SerializeField]Transform           maxTouchHeight;

    /// <summary>
    /// Captured in Start and used as the reset point by Init and KeepGoingRestartRunning.
    /// </summary>
    Vector3                             startingPosition;

    void Awake()
    {
        gameManager                     = GameManager.Instance;
        persistenceManager              = PersistenceManager.Instance;
        audioManager                    = AudioManager.Instance;

        // Must be set before the unlock scan and SetCharacter, because both loop up to it.
        numCharacters                   = characters.Length;
        SetCharactersUnlockedStatus();

        // The saved id picks the model; an id with no match falls back to the first entry in
        // characters.
        string currentCharacterName = persistenceManager.LoadCharacter();
        SetCharacter(currentCharacterName);
        currentCharacterSettings.Anim.SetBool(Idle, true);
        currentCharacterSettings.Anim.SetBool(IdleTwo, false);
    }
    
    void Start()
    {
        // Captured before Init, which copies it into targetPosition.
        startingPosition                = this.transform.position;

        TitleScreenEnter();
        Init();
    }

    /// <summary>
    /// Returns movement state to a standing start in the centre lane with the normal collider; the
    /// animator is not touched.
    /// </summary>
    void Init()
    {
        isJumping                       = false;
        isSliding                       = false;
        CurrentLane                     = 0;

        jumpStartDistance               = 0;
        slideStartDistance              = 0;

        targetPosition                  = startingPosition;
        targetRotation                  = quatIdenity;

        SetActiveCollider(PlayerColliders.NORMAL);
    }

    public void FixedUpdateTick(float deltaTime)
    {
        // Jump and slide run first, so this tick's height and state are in targetPosition before
        // the move.
        JumpMovement();
        SlideMovement();

        targetPosition.x                = CurrentLane * laneWidth;
        // MoveTowards caps each step at laneChangeSpeed × deltaTime. For example, 3 × 0.02 = 0.06
        // units, so a full 3.5 lane shift takes about 59 ticks of 0.02.
        CameraFollowTransform.position  = Vector3.MoveTowards(CameraFollowTransform.position, targetPosition, laneChangeSpeed * deltaTime);

        // The lean set by ChangeLane is dropped once the follow point is within 1.75 of its
        // target, half the default lane width, so the character straightens before arriving.
        if(targetRotation != quatIdenity && Vector3.Distance(CameraFollowTransform.position, targetPosition) < 1.75f)
        {
            targetRotation              = quatIdenity;
        }

        Transform characterTransform = currentCharacterSettings.T;
        // Lerp with t = rotationSpeed × deltaTime covers a fixed fraction of the remaining angle
        // each tick, so the turn eases out.
        characterTransform.rotation = Quaternion.Lerp(characterTransform.rotation, targetRotation, rotationSpeed * deltaTime);
    }

    public void IdleTick(float deltaTime)
    {
        // While IdleTwo plays, its timer counts down and Idle is restored at zero. Otherwise the
        // wait counts down, and once it is negative IdleTwo starts for IdleTwoDuration and the
        // next wait is drawn. The new wait only begins counting after IdleTwo ends.
        if(idleTwoAnimationTimeLeft > 0)
        {
            idleTwoAnimationTimeLeft    -= deltaTime;
            if(idleTwoAnimationTimeLeft <= 0)
            {
                currentCharacterSettings.Anim.SetBool(IdleTwo, false);
                currentCharacterSettings.Anim.SetBool(Idle, true);
            }
        }
        else
        {
            currentIdleTwoTimeLeftBeforeStart   -= deltaTime;
            if(currentIdleTwoTimeLeftBeforeStart < 0)
            {
                currentCharacterSettings.Anim.SetBool(IdleTwo, true);
                currentCharacterSettings.Anim.SetBool(Idle, false);
                idleTwoAnimationTimeLeft                = currentCharacterSettings.IdleTwoDuration;
                SetCharacterIdleTwoTime();
            }
        }
    }

    public bool IsJumpingOrSliding()
    {
        return isJumping || isSliding;
    }

    void EnableKeepGoingEffect(bool trueOrOff)
    {
        keepGoingEffectGo.SetActive(trueOrOff);
    }

    public int GetNumCharacters()
    {
        return numCharacters;
    }

    public CharacterSettings GetCharacterSettings(int arrayIndex)
    {
        // arrayIndex must be from 0 to GetNumCharacters() - 1, or the array access throws.
        return characters[arrayIndex];
    }

    public CharacterSettings GetCurrentCharacterSettings()
    {
        return currentCharacterSettings;
    }

    public void SetRotation(Quaternion inRotation)
    {
        currentCharacterSettings.T.rotation = inRotation;
    }

    public void TitleScreenEnter()
    {
        SetTitleScreenRotation();
    }

    public void SetTitleScreenRotation()
    {
        SetRotation(Quaternion.Euler(currentCharacterSettings.RotationEulerTitle));
    }

    public void KeepGoingRestartRunning()
    {
        // Puts the character back mid-run: centre lane, startingPosition, keep-going effect shown,
        // then the animator is forced straight into running.
        EnableKeepGoingEffect(true);

        CurrentLane                     = 0;
        currentCharacterSettings.T.rotation          = Quaternion.Euler(currentCharacterSettings.RotationEulerNormal);
        CameraFollowTransform.position  = vector3Zero;
        this.transform.position         = startingPosition;
        isJumping                       = false;
        isSliding                       = false;
        currentCharacterSettings.Anim.enabled        = true;

        currentCharacterSettings.Anim.SetBool(Ready, true);
        currentCharacterSettings.Anim.SetBool(Idle, false);
        currentCharacterSettings.Anim.SetBool(IdleTwo, false);
        currentCharacterSettings.Anim.SetBool(Jump, false);
        currentCharacterSettings.Anim.SetBool(Slide, false);
        currentCharacterSettings.Anim.SetBool(Run, false);
        // Evaluates five seconds at once, so transitions driven by Ready are processed now, before
        // Ready is cleared and Run is set.
        currentCharacterSettings.Anim.Update(5);
        currentCharacterSettings.Anim.SetBool(Ready, false);
        currentCharacterSettings.Anim.SetBool(Run, true);

        targetPosition                  = startingPosition;
        targetRotation                  = quatIdenity;

        SetActiveCollider(PlayerColliders.NORMAL);
    }

    public void AnimatorActiveOrFalse(bool activeOrFalse)
    {
        currentCharacterSettings.Anim.enabled        = activeOrFalse;
    }

    public void SetResetAnimatorAndTransform()
    {
        // Returns to the title pose: follow point at origin, normal collider, idle animation and a
        // fresh wait before IdleTwo. CurrentLane and targetPosition are left as they are.
        currentCharacterSettings.T.rotation          = Quaternion.Euler(currentCharacterSettings.RotationEulerNormal);
        CameraFollowTransform.position  = vector3Zero;

        SetActiveCollider(PlayerColliders.NORMAL);

        currentCharacterSettings.Anim.SetBool(Idle, true);
        currentCharacterSettings.Anim.SetBool(IdleTwo, false);
        currentCharacterSettings.Anim.SetBool(Run, false);
        currentCharacterSettings.Anim.SetBool(Ready, false);
        currentCharacterSettings.Anim.SetBool(Jump, false);
        currentCharacterSettings.Anim.SetBool(Slide, false);

        SetCharacterIdleTwoTime();
    }

    public void StartRunning()
    {
        Init();

        // Overrides the startingPosition that Init set, so the run begins from wherever the follow
        // point currently is.
        targetPosition                  = CameraFollowTransform.position;

        currentCharacterSettings.Anim.enabled        = true;
        // Animation speeds stay at 1 until a jump or slide sets its own.
        currentCharacterSettings.Anim.SetFloat(JumpSpeed, 1);
        currentCharacterSettings.Anim.SetFloat(SlideSpeed, 1);

        currentCharacterSettings.Anim.SetBool(Idle, false);
        currentCharacterSettings.Anim.SetBool(IdleTwo, false);
        currentCharacterSettings.Anim.SetBool(Run, true);
    }

    void JumpMovement()
    {
        if(isJumping)
        {
            // Jump length grows with speed: jumpDistance 10 and SpeedRatio 0.5 give 15 units.
            float jumpDistanceIncrementFactor   = jumpDistance * (1 + gameManager.SpeedRatio);
            float ratio                         = (gameManager.Distance - jumpStartDistance) / jumpDistanceIncrementFactor;
            if(ratio >= 1)
            {
                // A ratio past 1 would make the sine negative, so landing sets y to 0 directly.
                targetPosition.y        = 0f;
                StopJumping();
            }
            else
            {
                // A half sine over ratio 0 to 1. With the default jumpHeight, ratio 0.5 gives the
                // 1.4 peak and the arc returns to 0 at landing.
                targetPosition.y        = Mathf.Sin(ratio * Mathf.PI) * jumpHeight;
            }
        }
    }

    void SlideMovement()
    {
        if(isSliding)
        {
            float slideDistanceIncrementFactor   = slideDistance * (1 + gameManager.SpeedRatio);
            // Same distance-based timing as a jump, with slideDistance 8 scaled by (1 +
            // SpeedRatio), but with no vertical arc.
            float ratio                         = (gameManager.Distance - slideStartDistance) / slideDistanceIncrementFactor;
            if(ratio >= 1)
            {
                StopSliding();
            }
        }
    }

    public void Inputs()
    {
        // Only a single touch is handled; with two or more fingers nothing changes, including
        // mobileIsSwiping.
        if(Input.touchCount == 1)
        {
            if(mobileIsSwiping) // SWIPE
            {
                Vector2 diff                        = Input.GetTouch(0).position - mobileStartingTouchVector2;
                // Both axes are divided by screen width so they share one scale. The 0.01
                // threshold is 1% of the width, about 10.8 pixels on a 1080-pixel-wide screen.
                diff                                = new Vector2(diff.x / Screen.width, diff.y / Screen.width);

                if(diff.magnitude > 0.01f) //swipe
                {
                    // The larger axis wins: a downward swipe slides, an upward one jumps, and a
                    // sideways one changes lane within -1 to 1.
                    if(Mathf.Abs(diff.y) > Mathf.Abs(diff.x))
                    {
                        if(diff.y < 0)
                        {
                            StartSliding();
                        }
                        else
                        {
                            StartJumping();
                        }
                    }
                    else
                    {
                        if(diff.x < 0)
                        {
                            if(CurrentLane > -1)
                            {
                                ChangeLane(-1);
                            }
                        }
                        else
                        {
                            if(CurrentLane < 1)
                            {
                                ChangeLane(1);
                            }
                        }
                    }
                    // Clearing here means one gesture triggers at most one action, even if the
                    // finger keeps moving.
                    mobileIsSwiping                 = false;
                }
            }

            // Runs after the swipe test, so the frame a touch begins only records the start point
            // and measuring starts the next frame. A touch beginning above maxTouchHeight's y
            // never starts a swipe.
            if(Input.GetTouch(0).phase == TouchPhase.Began)
            {
                if(Input.GetTouch(0).position.y <= maxTouchHeight.position.y)
                {
                    mobileStartingTouchVector2      = Input.GetTouch(0).position;
                    mobileIsSwiping                 = true;
                }
            }
            else if(Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
            {
                // The swipe test already ran this frame, so movement in a touch's last frame still
                // counts before the flag is cleared.
                mobileIsSwiping             = false;
            }
        }
    }

    void StartJumping()
    {
        // Ignored while already jumping; a slide in progress is cut short. The animation speed is
        // 0.6 × CurrentSpeed / jump length, so CurrentSpeed 20 at SpeedRatio 0 gives 0.6 × 20 / 10
        // = 1.2.
        if(isJumping)
        {
             return;
        }
        
        if(isSliding)
        {
            StopSliding();
        }

        audioManager.PlaySound("Jump");

        isJumping                       = true;
        float jumpDistanceIncrementFactor   = jumpDistance * (1f + gameManager.SpeedRatio);
        float jumpMultiplier            = .6f * (gameManager.CurrentSpeed / jumpDistanceIncrementFactor);
        currentCharacterSettings.Anim.SetFloat(JumpSpeed, jumpMultiplier);
        currentCharacterSettings.Anim.SetBool(Jump, true);
        jumpStartDistance               = gameManager.Distance;
        SetActiveCollider(PlayerColliders.JUMPING);
    }

    void StopJumping()
    {
        jumpStartDistance               = 0;
        isJumping                       = false;
        currentCharacterSettings.Anim.SetBool(Jump, false);
        SetActiveCollider(PlayerColliders.NORMAL);
    }

    void StartSliding()
    {
        if(isSliding)
        {
            return;
        }
        audioManager.PlaySound("Slide");
        
        if(isJumping)
        {
            StopJumping();
        }

        // Drops the target height to ground at once, so a slide started mid-jump pulls the follow
        // point down at laneChangeSpeed.
        targetPosition.y                = 0f;

        isSliding                       = true;
        float slideDistanceIncrementFactor   = slideDistance * (1 + gameManager.SpeedRatio);
        // Same formula as jumping, using slideDistance: CurrentSpeed 20 at SpeedRatio 0 gives 0.6
        // × 20 / 8 = 1.5.
        float slideMultiplier           = .6f * (gameManager.CurrentSpeed / slideDistanceIncrementFactor);
        currentCharacterSettings.Anim.SetFloat(SlideSpeed, slideMultiplier);
        currentCharacterSettings.Anim.SetBool(Slide, true);
        slideStartDistance              = gameManager.Distance;
        SetActiveCollider(PlayerColliders.SLIDING);
    }

    void StopSliding()
    {
        slideStartDistance              = 0;
        isSliding                       = false;
        currentCharacterSettings.Anim.SetBool(Slide, false);
        SetActiveCollider(PlayerColliders.NORMAL);
    }

    void SetActiveCollider(PlayerColliders activeCollider)
    {
        // Exactly one of the three colliders is left enabled; any value other than NORMAL or
        // SLIDING selects the jumping collider.
        if(activeCollider == PlayerColliders.NORMAL)
        {
            characterColliderSliding.enabled                    = false;
            characterColliderJumping.enabled                    = false;
            characterColliderNormal.enabled                     = true;
        }
        else if(activeCollider == PlayerColliders.SLIDING)
        {
            characterColliderSliding.enabled                    = true;
            characterColliderJumping.enabled                    = false;
            characterColliderNormal.enabled                     = false;
        }
        else
        {
            characterColliderSliding.enabled                    = false;
            characterColliderJumping.enabled                    = true;
            characterColliderNormal.enabled                     = false;
        }
    }

    void ChangeLane(int direction)
    {
        // left is -1, right is 1
        targetRotation                  = ( direction == 1 ) ? Quaternion.Euler(0, 30f, 0) : Quaternion.Euler(0, -30f, 0);
        // Inputs checks the bounds before calling, so the lane stays within -1 to 1. The 30 degree
        // lean is undone in FixedUpdateTick near the target.
        CurrentLane                     = CurrentLane + direction;
        mainCameraController.SetTargetLane(CurrentLane);
    }

    void SetCharacterIdleTwoTime()
    {
        // Float Random.Range can return either bound, so the wait lies between IdleMinSecs and
        // IdleMaxSecs inclusive.
        currentIdleTwoTimeLeftBeforeStart = Random.Range(currentCharacterSettings.IdleMinSecs, currentCharacterSettings.IdleMaxSecs);
    }

    public void SetCharacter(string textId)
    {
        int newIndex                        = 0;

        // Every model is hidden, then the one whose TextId matches is shown. With no match index 0
        // is used, and if several match, the last one wins.
        for(int i = 0; i < numCharacters; i++)
        {
            characters[i].MainGo.SetActive(false);

            if(characters[i].TextId == textId)
            {
                newIndex                    = i;
            }
        }

        currentCharacterSettings            = characters[newIndex];
        currentCharacterSettings.MainGo.SetActive(true);

        // Toggling off then on leaves the Animator of the newly shown model enabled.
        AnimatorActiveOrFalse(false);
        AnimatorActiveOrFalse(true);

        SetCharacterIdleTwoTime();
    }

    void SetCharactersUnlockedStatus()
    {
        // Each character is unlocked if its TextId appears in the pipe-separated list, and the
        // default id always is. A saved "A|C" unlocks A, C and the default and locks the rest.
        string  charactersUnlocked          = persistenceManager.LoadCharactersUnlocked();
        if(charactersUnlocked == null)
        {
            charactersUnlocked              = "Bruce";
        }

        string[]    splitString             = charactersUnlocked.Split('|');

        for(int i = 0; i < numCharacters; i++)
        {
            characters[i].IsUnlocked                = false;

            foreach(string sstring in splitString)
            {
                if(characters[i].TextId == sstring || characters[i].TextId == "Bruce")
                {
                    characters[i].IsUnlocked    = true;
                }
            }
        }
    }

    void CreateAndPresistCharacterUnlockedString()
    {
        // Builds the list with the default id first, then each other unlocked id after a pipe in
        // array order, such as default|A|C. It then saves and commits at once.
        string  newCharactersUnlocked           = "Bruce";

        for(int i = 0; i < numCharacters; i++)
        {
            if(characters[i].IsUnlocked && characters[i].TextId != "Bruce")
            {
                newCharactersUnlocked           = newCharactersUnlocked + "|" + characters[i].TextId;
            }
        }

        persistenceManager.SaveCharactersUnlocked(newCharactersUnlocked);
        persistenceManager.CommitPrefs();
    }

    public void UnlockCharacter(int characterIndex)
    {
        // characterIndex must be a valid array index; the whole list is rewritten and committed on
        // every unlock.
        characters[characterIndex].IsUnlocked   = true;
        CreateAndPresistCharacterUnlockedString();
    }
}
