/*
 * Drives a player character through Unity's CharacterController. Each Update reads keyboard and
 * touch input, applies horizontal speed, gravity and buffered jumps, and moves the controller. It
 * then refreshes particle effects, camera attributes and HUD item progress. A bit-tested
 * CharacterStatus value decides whether input is honored, which on-screen buttons are enabled and
 * which timers run; SetStatus is the only place that assigns it, and it starts or tears down the
 * matching timers, effects and animations. Jump state lives in the nested
 * PlatformerControllerJumping object, and horizontal and vertical motion live in the shared
 * movement object. PlatformerController_InitAfterChickenHadInit must run once the character models
 * exist, because it finds the rocket model, clears effects and performs the first Spawn.
 */
using System;
using UnityEngine;

public class PlatformerController : MonoBehaviour
{
    /// <summary>
    /// Per-character jump state and tuning. Reset restores the per-life fields but keeps
    /// maxMultipleJumpCount, repeatTime, timeout, lastButtonTime and lastTime, so a double-jump
    /// setting survives a respawn.
    /// </summary>
    public class PlatformerControllerJumping
    {
        /// <summary>
        /// Jumps started since the last landing, kept as a float and compared with
        /// maxMultipleJumpCount. ApplyJumping increments it before DidJump runs, and landing in
        /// Update clears it.
        /// </summary>
        [NonSerialized]
        public float multipleJumpCount;
        [NonSerialized]
        public bool jumping;
        /// <summary>
        /// Set once per jump when vertical speed first drops to zero or below; DidJump clears it.
        /// </summary>
        [NonSerialized]
        public bool reachedApex;
        /// <summary>
        /// Y position at the start of a jump. ApplyGravity lets a held jump rise without gravity
        /// until y reaches this plus extraHeight.
        /// </summary>
        [NonSerialized]
        public float lastStartHeight;
        /// <summary>
        /// Grants one jump regardless of ground contact or jump count. It is set when a boost ends
        /// by its timer and is consumed by the next jump.
        /// </summary>
        [NonSerialized]
        public bool forceAllowJump;
        [NonSerialized]
        public bool enabled = true;
        [NonSerialized]
        public float height = ChickenMovementConfig.sHeight;
        [NonSerialized]
        public float extraHeight = ChickenMovementConfig.sExtraHeight;
        /// <summary>
        /// A value of 1 allows one jump before landing; 2, set by EnableDoubleJump, allows a second
        /// one in the air.
        /// </summary>
        [NonSerialized]
        public float maxMultipleJumpCount = 1f;
        /// <summary>
        /// Minimum seconds between jump starts, measured from lastTime.
        /// </summary>
        [NonSerialized]
        public float repeatTime = 0.05f;
        /// <summary>
        /// Input buffer: a press stays valid for this many seconds, so pressing 0.1 s before
        /// touching down still jumps on landing.
        /// </summary>
        [NonSerialized]
        public float timeout = 0.15f;
        /// <summary>
        /// Time of the last buffered press. A value of -10 lies far enough in the past that no jump
        /// is pending at start or after DidJump consumes the press.
        /// </summary>
        [NonSerialized]
        public float lastButtonTime = -10f;
        [NonSerialized]
        public float lastTime = -1f;
        public void Reset()
        {
            this.enabled = true;
            this.multipleJumpCount = 0f;
            this.jumping = false;
            this.reachedApex = false;
            this.forceAllowJump = false;
            this.height = ChickenMovementConfig.sHeight;
            this.extraHeight = ChickenMovementConfig.sExtraHeight;
        }
    }
    public GameLogic gameLogic;
    public PlatformGenerator platformGenerator;
    public MatchInfo matchInfo;
    public MatchInfoNew matchInfoNew;
    public PlatformerControllerMovement movement;
    private PlatformerControllerJumping jump = new PlatformerControllerJumping();
    /// <summary>
    /// Seconds spent in a timed status; -1 disables the countdown in Update.
    /// </summary>
    private float statusElapse = -1f;
    private bool canControl = true;
    private CharacterController controller;
    /// <summary>
    /// When set, horizontal input moves this platform instead of steering the character, and Update
    /// carries the character by the platform's per-frame offset.
    /// </summary>
    private Transform activePlatform;
    private Vector3 activePlatformLastPosition;
    /// <summary>
    /// Platform velocity measured in the previous Update, given to a new jump as its starting
    /// in-air drift.
    /// </summary>
    private Vector3 lastPlatformVelocity;
    public Texture2D texSpeed;
    public Texture2D texJump;
    private TextureLayer joystickSpeed;
    private TextureLayer joystickJump;
    private bool joystickSpeedEnabled;
    private bool joystickJumpEnabled;
    /// <summary>
    /// UpdateTouchStatus rebuilds these flags each frame. The Begin flags are true only on the
    /// frame a touch first lands on a button region; the others stay true while it remains there.
    /// </summary>
    private bool touchJumpBegin;
    private bool touchJump;
    private bool touchSpeedBegin;
    private bool touchSpeed;
    private CharacterStatus status;
    /// <summary>
    /// Status entered when a timed status runs out.
    /// </summary>
    private CharacterStatus statusNext;
    /// <summary>
    /// Status restored by SetStatus(LastStatus), for example when leaving Pause.
    /// </summary>
    private CharacterStatus statusLast;
    private float statusDuration;
    /// <summary>
    /// True from the SaveLife relocation until ClearSaveLifeStatus runs.
    /// </summary>
    private bool saveLifeFlag;
    public GameObject fxJumpPrefab;
    public GameObject fxPowerJumpPrefab;
    private GameObject fxTrail;
    private GameObject fxInAir;
    private GameObject fxPlatformDust;
    private GameObject fxSpeedLine;
    private GameObject fxPowerUp;
    private GameObject fxPowerUpStart;
    private GameObject fxBooster;
    /// <summary>
    /// Seconds since FallCliff began, or -1 when inactive; drives the camera height lift.
    /// </summary>
    private float fallCliffAnimTick = -1f;
    private Transform m_rocketTransform;
    /// <summary>
    /// Seconds since the boost began, or -1 when inactive; drives the HUD item progress.
    /// </summary>
    private float boosterEffectTick = -1f;
    private Transform m_chickenTransform;
    private GameData gameData;
    [NonSerialized]
    public Vector3 spawnPoint;
    /// <summary>
    /// Last position on the ground, used by SaveLife to search for a safe place to reappear.
    /// </summary>
    private Vector3 lastGroundedPosition;
    private Timer timer;
    /// <summary>
    /// Caches components and builds the two on-screen buttons at 80% of texture size scaled by the
    /// screen factor. The speed button sits bottom-left, shifted 50 scaled pixels past the left
    /// edge, and the jump button sits near the bottom-right. Each Effect child path must exist, or
    /// the .gameObject access throws.
    /// </summary>
    public void Awake()
    {
        this.gameData = GameData.GetInstance();
        this.controller = base.GetComponent<CharacterController>();
        this.timer = base.GetComponent<Timer>();
        // Gives the movement object a reference back to this controller.
        this.movement.container = this;
        float screenScale = Utils.GetScreenScale();
        if (this.texSpeed != null)
        {
            this.joystickSpeed = new TextureLayer(0, new Rect(-50f * screenScale, Screen.height - this.texSpeed.height * 0.8f * screenScale, this.texSpeed.width * 0.8f * screenScale, this.texSpeed.height * 0.8f * screenScale), this.texSpeed);
        }
        if (this.texJump != null)
        {
            this.joystickJump = new TextureLayer(0, new Rect(Screen.width - this.texJump.width * screenScale + 50f * screenScale, Screen.height - this.texJump.height * 0.8f * screenScale, this.texJump.width * 0.8f * screenScale, this.texJump.height * 0.8f * screenScale), this.texJump);
        }
        this.fxTrail = base.transform.Find("Effect/Trail").gameObject;
        this.fxInAir = base.transform.Find("Effect/In Air").gameObject;
        this.fxPlatformDust = base.transform.Find("Effect/Platform Dust").gameObject;
        this.fxSpeedLine = base.transform.Find("Effect/Speed Line").gameObject;
        this.fxPowerUp = base.transform.Find("Effect/Power Up").gameObject;
        this.fxPowerUpStart = base.transform.Find("Effect/Power Up Start").gameObject;
        this.fxBooster = base.transform.Find("Effect/Booster").gameObject;
    }
    public void Start()
    {
    }
    /// <summary>
    /// Runs once per frame in a fixed order: input, horizontal movement, gravity, jumping, platform
    /// carry, controller move, landing, effects, timers, camera and button animation. Gravity runs
    /// before jumping, so a new jump's speed is first reduced on the next frame.
    /// </summary>
    public void Update()
    {
        // Pause skips the whole frame, input included; Win only keeps refreshing the camera,
        // passing zero velocity.
        if (this.status == CharacterStatus.Pause)
        {
            return;
        }
        if (this.status == CharacterStatus.Win)
        {
            this.UpdateCameraAttributes(default(Vector3));
            return;
        }
        this.UpdateTouchStatus();
        if (this.IsJumpButtonPressed() && this.canControl)
        {
            if (this.status == CharacterStatus.SaveLife)
            {
                this.SetStatus(this.statusNext);
            }
            else
            {
                // Buffers the press; ApplyJumping treats it as pending for jump.timeout seconds.
                this.jump.lastButtonTime = Time.time;
            }
        }
        // On a platform, input drives the platform; otherwise it steers the character.
        if (this.activePlatform != null)
        {
            this.UpdateActivePlatformMovement();
        }
        else
        {
            this.UpdateSmoothedMovementDirection();
        }
        this.ApplyGravity();
        this.ApplyJumping();
        // Carries the character by the platform's displacement this frame and records the
        // platform's velocity; for example, 0.1 units moved in 0.02 s gives 5 units/s.
        if (this.activePlatform != null)
        {
            Vector3 platformOffset = this.activePlatform.position - this.activePlatformLastPosition;
            base.transform.position += platformOffset;
            this.lastPlatformVelocity = platformOffset / Time.deltaTime;
        }
        else
        {
            this.lastPlatformVelocity = Vector3.zero;
        }
        Vector3 startPosition = base.transform.position;
        // Combines horizontal speed, vertical speed and in-air drift into one displacement. For
        // example, direction (1,0,0), speed 8, vertical -2 and dt 0.02 give a move of (0.16,
        // -0.04, 0).
        Vector3 motion = this.movement.direction * this.movement.speed + new Vector3(0f, this.movement.verticalSpeed, 0f) + this.movement.inAirVelocity;
        motion *= Time.deltaTime;
        this.movement.collisionFlags = this.controller.Move(motion);
        // Velocity is measured from the actual displacement, so it reflects collisions that cut
        // the move short.
        this.movement.velocity = (base.transform.position - startPosition) / Time.deltaTime;
        // Turns toward the movement direction only when it is non-zero, since LookRotation needs a
        // non-zero vector.
        if (this.movement.direction.sqrMagnitude > 0.01f)
        {
            base.transform.rotation = Quaternion.Slerp(base.transform.rotation, Quaternion.LookRotation(this.movement.direction), Time.deltaTime * this.movement.rotationSmoothing);
        }
        // Landing clears air drift. If a jump was in progress, it also ends the jump, resets the
        // jump count and sends DidLand to the GameObject's components.
        if (this.controller.isGrounded)
        {
            this.lastGroundedPosition = base.transform.position;
            this.movement.inAirVelocity = Vector3.zero;
            if (this.jump.jumping)
            {
                this.jump.jumping = false;
                this.jump.multipleJumpCount = 0f;
                base.SendMessage("DidLand", SendMessageOptions.DontRequireReceiver);
                Vector3 landingVelocity = this.movement.direction * this.movement.speed + this.movement.inAirVelocity;
                if (landingVelocity.sqrMagnitude > 0.01f)
                {
                    this.movement.direction = landingVelocity.normalized;
                }
            }
        }
        // Particle effects are driven only in Normal or in a status containing the AutoRun bits;
        // SetStatus switches them all off for other statuses.
        if (this.status == CharacterStatus.Normal || (this.status & CharacterStatus.AutoRun) == CharacterStatus.AutoRun)
        {
            this.UpdateEffect(this.fxInAir, this.jump.jumping);
            this.UpdateEffect(this.fxPlatformDust, !this.jump.jumping);
            this.UpdateEffect(this.fxSpeedLine, this.movement.speedModifier > 1f);
            this.UpdateEffect(this.fxPowerUp, this.IsSpeedUpButtonHold());
            this.UpdateEffect(this.fxPowerUpStart, this.IsSpeedUpButtonPressed());
            this.UpdateEffect(this.fxBooster, this.status == CharacterStatus.AutoRunNoFallBoost);
        }
        if (this.fallCliffAnimTick >= 0f)
        {
            this.fallCliffAnimTick += Time.deltaTime;
        }
        // Item progress runs from 1 down to 0 over the rocket time, and the warning flag turns on
        // in the final warning window. For example, rocketTime 5 and tick 2 give 0.6.
        if (this.boosterEffectTick >= 0f)
        {
            this.boosterEffectTick += Time.deltaTime;
            float rocketTime = ChickenMovementConfig.sRocketTime;
            float itemProgress = 1f - this.boosterEffectTick / rocketTime;
            this.matchInfo.UpdateItemProgress(itemProgress, this.boosterEffectTick >= rocketTime - GameConstants.KItemBoosterEffectGoneWarningAhead);
            this.matchInfoNew.UpdateItemProgress(itemProgress, this.boosterEffectTick >= rocketTime - GameConstants.KItemBoosterEffectGoneWarningAhead);
        }
        this.UpdateCameraAttributes(this.movement.velocity);
        // Only the SaveLife branch of SetStatus arms this countdown (3 seconds); when it runs out,
        // the character enters statusNext.
        if (this.statusElapse >= 0f && this.statusDuration > 0f)
        {
            this.statusElapse += Time.deltaTime;
            if (this.statusElapse >= this.statusDuration)
            {
                this.SetStatus(this.statusNext);
            }
        }
        // GameLogic is told about each frame that was not skipped, after any status change made in
        // this frame.
        this.gameLogic.OnCharacterStatusUpdate(base.gameObject);
        if (this.joystickSpeed != null && this.joystickSpeed.IsVisible() && this.joystickSpeed.IsAnimating())
        {
            this.joystickSpeed.Animate();
        }
        if (this.joystickJump != null && this.joystickJump.IsVisible() && this.joystickJump.IsAnimating())
        {
            this.joystickJump.Animate();
        }
    }
    /// <summary>
    /// Pins the character to z = 0 so motion stays in the 2D plane.
    /// </summary>
    public void FixedUpdate()
    {
        Vector3 position = base.transform.position;
        position.z = 0f;
        base.transform.position = position;
    }
    /// <summary>
    /// Draws the visible on-screen buttons in immediate-mode GUI coordinates, which have a top-left
    /// origin.
    /// </summary>
    public void OnGUI()
    {
        if (this.joystickSpeed != null && this.joystickSpeed.IsVisible())
        {
            this.joystickSpeed.Draw();
        }
        if (this.joystickJump != null && this.joystickJump.IsVisible())
        {
            this.joystickJump.Draw();
        }
    }
    /// <summary>
    /// Restarts the character at spawnPoint with fresh movement, jump and timer state. It ends in
    /// NoControl, so input stays off until another status is set, and statusLast is Normal so a
    /// later LastStatus resumes Normal.
    /// </summary>
    public void Spawn()
    {
        this.movement.Reset();
        this.jump.Reset();
        this.UpdateMoveSpeed(1f);
        base.transform.position = this.spawnPoint;
        this.lastGroundedPosition = this.spawnPoint;
        this.timer.Reset();
        this.ClearSaveLifeStatus();
        this.statusLast = CharacterStatus.Normal;
        this.SetStatus(CharacterStatus.NoControl);
        PlatformerPlayerAnimation playerAnimation = base.GetComponent<PlatformerPlayerAnimation>();
        playerAnimation.ResetMovement();
    }
    public void OnDeath()
    {
        this.gameLogic.OnDeath();
    }
    public CharacterStatus GetStatus()
    {
        return this.status;
    }
    public float GetSpeed()
    {
        return this.movement.speed;
    }
    public Vector3 GetVelocity()
    {
        return this.movement.velocity;
    }
    public bool IsMoving()
    {
        return this.movement.isMoving;
    }
    public bool IsJumping()
    {
        return this.jump.jumping;
    }
    /// <summary>
    /// Reads the flags from the most recent controller Move; ApplyGravity calls this before the
    /// frame's Move, so there it reflects the previous frame.
    /// </summary>
    public bool IsTouchingCeiling()
    {
        return (this.movement.collisionFlags & CollisionFlags.Above) != CollisionFlags.None;
    }
    public bool IsGrounded()
    {
        return this.controller.isGrounded;
    }
    public Vector3 GetDirection()
    {
        return this.movement.direction;
    }
    public float GetHangTime()
    {
        return this.movement.hangTime;
    }
    /// <summary>
    /// Switches status and applies its side effects: control and button flags, the timed-status
    /// countdown, save-life relocation, effects, timers, sounds and animation. Branch order
    /// matters, because the exact Pause, Win and FallCliff checks come before the NoControl bit
    /// test.
    /// </summary>
    public void SetStatus(CharacterStatus status)
    {
        // LastStatus is a marker. Status is set to it, then the saved statusLast is applied
        // recursively, and inside that call resumingLastStatus stops the fall-cliff death timer
        // and the boost timers from being restarted.
        if (status == CharacterStatus.LastStatus)
        {
            this.status = CharacterStatus.LastStatus;
            this.SetStatus(this.statusLast);
            return;
        }
        bool resumingLastStatus = this.status == CharacterStatus.LastStatus;
        // Pause remembers the current status in statusLast so SetStatus(LastStatus) can resume it,
        // and it leaves the status countdown untouched.
        if (status == CharacterStatus.Pause)
        {
            this.canControl = false;
            this.statusLast = this.status;
            this.UpdateJoystick(false, false);
        }
        else if (status == CharacterStatus.Win)
        {
            this.canControl = false;
            this.statusElapse = -1f;
            this.statusDuration = 0f;
            this.statusLast = this.status;
            this.UpdateJoystick(false, false);
        }
        else if (status == CharacterStatus.FallCliff)
        {
            this.canControl = false;
            this.statusElapse = -1f;
            this.statusDuration = 0f;
            this.statusLast = this.status;
            this.UpdateJoystick(false, false);
        }
        else if ((status & CharacterStatus.NoControl) == CharacterStatus.NoControl)
        {
            // Any status containing the NoControl bits disables input, stops the countdown and
            // clears a pending save-life.
            this.canControl = false;
            this.statusElapse = -1f;
            this.statusDuration = 0f;
            this.statusNext = CharacterStatus.Normal;
            this.UpdateJoystick(false, false);
            this.ClearSaveLifeStatus();
        }
        else if (status == CharacterStatus.SaveLife)
        {
            // Clears all motion and speed scaling, then moves the character 4 units above a renew
            // point and waits 3 seconds before entering AutoRun.
            this.movement.Reset();
            this.jump.Reset();
            this.UpdateMoveSpeed(1f);
            this.canControl = false;
            this.UpdateJoystick(false, false);
            // saveLifeFlag makes the respawn happen once per SaveLife; repeated SaveLife calls
            // reset movement but do not move the character again until ClearSaveLifeStatus clears
            // the flag.
            if (!this.saveLifeFlag)
            {
                this.statusElapse = 0f;
                this.statusDuration = 3f;
                this.statusLast = CharacterStatus.Normal;
                this.statusNext = CharacterStatus.AutoRun;
                Vector2 renewPoint = this.platformGenerator.FindSafeRenewPoint(this.lastGroundedPosition);
                // A negative x from the search means no point was found, so the level's
                // characterRenewPoint is used instead.
                if (renewPoint.x < 0f)
                {
                    base.transform.position = new Vector3(this.gameLogic.characterRenewPoint.x, this.gameLogic.characterRenewPoint.y, 0f) + new Vector3(0f, 4f, 0f);
                }
                else
                {
                    base.transform.position = new Vector3(renewPoint.x, renewPoint.y, 0f) + new Vector3(0f, 4f, 0f);
                }
                this.saveLifeFlag = true;
            }
        }
        else
        {
            // Every other status restores control. Jump input is disabled for AutoRunNoJump and
            // AutoRunNoFallBoost, and speed input follows speedModifierEnabled.
            this.canControl = true;
            this.statusElapse = -1f;
            this.statusDuration = 0f;
            this.statusNext = CharacterStatus.Normal;
            this.UpdateJoystick(this.movement.speedModifierEnabled, status != CharacterStatus.AutoRunNoJump && status != CharacterStatus.AutoRunNoFallBoost);
            this.ClearSaveLifeStatus();
        }
        this.status = status;
        // The trail shows in Normal and AutoRun statuses; any other status switches off every
        // effect and hides the rocket.
        if (status == CharacterStatus.Normal || (status & CharacterStatus.AutoRun) == CharacterStatus.AutoRun)
        {
            this.UpdateEffect(this.fxTrail, true);
        }
        else
        {
            this.UpdateEffect(null, false);
        }
        // The game timer is held only while paused, so the fall-cliff and boost timers wait out a
        // pause.
        if (status == CharacterStatus.Pause)
        {
            this.timer.Pause();
        }
        else
        {
            this.timer.Resume();
        }
        // FallCliff starts the 1.5 s death timer and the tick for the camera lift, which
        // UpdateCameraAttributes also spreads over 1.5 s.
        if (status == CharacterStatus.FallCliff)
        {
            if (!resumingLastStatus)
            {
                this.timer.AddTimer(TimerId.KFallCliffDeath, 1.5f);
            }
            this.fallCliffAnimTick = 0f;
        }
        else
        {
            this.fallCliffAnimTick = -1f;
        }
        // Entering the boost replaces any running boost timers. One ends the boost after the
        // rocket time; the other restores jump input earlier, by the warning time.
        if (status == CharacterStatus.AutoRunNoFallBoost)
        {
            if (!resumingLastStatus)
            {
                this.timer.RemoveTimer(TimerId.KAutoRunNoFallBoost);
                this.timer.RemoveTimer(TimerId.KAutoRunNoFallBoostRestoreJump);
                float rocketTime = ChickenMovementConfig.sRocketTime;
                this.timer.AddTimer(TimerId.KAutoRunNoFallBoost, rocketTime);
                this.timer.AddTimer(TimerId.KAutoRunNoFallBoostRestoreJump, rocketTime - GameConstants.KItemBoosterEffectGoneWarningAhead);
                this.boosterEffectTick = 0f;
            }
        }
        else if (status != CharacterStatus.Pause)
        {
            // Leaving the boost for anything but Pause cancels its timers, clears HUD progress and
            // hides the rocket. Pause keeps them, so resuming continues the boost.
            this.timer.RemoveTimer(TimerId.KAutoRunNoFallBoost);
            this.timer.RemoveTimer(TimerId.KAutoRunNoFallBoostRestoreJump);
            this.boosterEffectTick = -1f;
            this.matchInfo.UpdateItemProgress(-1f, false);
            if (m_rocketTransform != null)
            {
                m_rocketTransform.gameObject.SetActive(false);
            }
            this.matchInfoNew.UpdateItemProgress(-1f, false);
        }
        PlatformerPlayerAnimation playerAnimation = base.GetComponent<PlatformerPlayerAnimation>();
        if (status == CharacterStatus.SaveLife)
        {
            playerAnimation.ResetMovement();
        }
        else if (status == CharacterStatus.FallCliff)
        {
            Utils.PlaySfx("fall cliff", 1f);
            playerAnimation.DidFallCliff();
        }
        else if (status == CharacterStatus.Win)
        {
            Utils.PlaySfx("win joy", 1f);
            playerAnimation.DidWin();
        }
        else if (status == CharacterStatus.AutoRunNoFallBoost)
        {
            if (m_rocketTransform != null && !m_rocketTransform.gameObject.activeSelf)
            {
                m_rocketTransform.gameObject.SetActive(true);
            }
        }
        // Animation is stopped only while paused.
        playerAnimation.StartStopAnimation(status != CharacterStatus.Pause);
    }
    public void EnableSpeedControl(bool enable)
    {
        this.movement.speedModifierEnabled = enable;
    }
    public void EnableDoubleJump(bool enable)
    {
        // Sets how many jumps are allowed before landing and clears the current count so the
        // change applies at once.
        this.jump.maxMultipleJumpCount = enable ? 2 : 1;
        this.jump.multipleJumpCount = 0f;
    }
    /// <summary>
    /// Handles expiry of the timers added in SetStatus: fall-cliff death, boost end, and the
    /// earlier boost jump restore. The restore checks the current status, so a boost that is still
    /// running gets jump input back.
    /// </summary>
    public void OnTimer(TimerId id)
    {
        if (id == TimerId.KFallCliffDeath)
        {
            this.OnDeath();
            return;
        }
        if (id == TimerId.KAutoRunNoFallBoost)
        {
            this.RestoreFromBoost(false);
            return;
        }
        if (id == TimerId.KAutoRunNoFallBoostRestoreJump)
        {
            this.UpdateJoystick(this.movement.speedModifierEnabled, this.status != CharacterStatus.AutoRunNoJump);
        }
    }
    /// <summary>
    /// Turns horizontal input into direction and speed. On the ground it eases the speed modifier
    /// and speed toward their targets; in the air it only accumulates hang time and drift.
    /// </summary>
    private void UpdateSmoothedMovementDirection()
    {
        float inputAxisH = this.GetInputAxisH();
        if (!this.canControl)
        {
            inputAxisH = 0f;
        }
        this.movement.isMoving = (Mathf.Abs(inputAxisH) > 0.1f);
        if (this.movement.isMoving)
        {
            // Direction keeps the raw axis value, sign included, and stays unchanged when there is
            // no input.
            this.movement.direction = new Vector3(inputAxisH, 0f, 0f);
        }
        if (this.controller.isGrounded)
        {
            float previousSpeedModifier = this.movement.speedModifier;
            float targetSpeedModifier = 1f;
            if (this.IsSpeedUpButtonHold())
            {
                targetSpeedModifier = ChickenMovementConfig.sSpeedModifierMax;
            }
            // Moves 10·dt of the way toward the target each frame and snaps once within 0.001; for
            // example, from 1 toward 2 at dt 0.02 it becomes 1.2. Walk and run speeds are rescaled
            // only when the value changed.
            this.movement.speedModifier = Mathf.Lerp(this.movement.speedModifier, targetSpeedModifier, Time.deltaTime * 10f);
            if (Mathf.Abs(this.movement.speedModifier - targetSpeedModifier) < 0.001f)
            {
                this.movement.speedModifier = targetSpeedModifier;
            }
            if (this.movement.speedModifier != previousSpeedModifier)
            {
                this.UpdateMoveSpeed(this.movement.speedModifier);
            }
            float speedLerpFactor = this.movement.speedSmoothing * Time.deltaTime;
            float targetSpeed = Mathf.Min(Mathf.Abs(inputAxisH), 1f);
            // IsRunButtonHold returns true, so with control the target is the run speed; without
            // control the axis is already 0, giving a target of 0.
            if (this.IsRunButtonHold() && this.canControl)
            {
                targetSpeed *= this.movement.runSpeed;
            }
            else
            {
                targetSpeed *= this.movement.walkSpeed;
            }
            this.movement.speed = Mathf.Lerp(this.movement.speed, targetSpeed, speedLerpFactor);
            this.movement.hangTime = 0f;
            return;
        }
        // In the air, speed is kept as it was, and input adds drift at inAirControlAcceleration
        // per second in the input's direction.
        this.movement.hangTime += Time.deltaTime;
        if (this.movement.isMoving)
        {
            this.movement.inAirVelocity += new Vector3(Mathf.Sign(inputAxisH), 0f, 0f) * Time.deltaTime * this.movement.inAirControlAcceleration;
        }
    }
    /// <summary>
    /// Starts a jump when a press is still buffered and a jump is allowed: on the ground, after a
    /// timed boost end (forceAllowJump), during the boost, or while the count is below
    /// maxMultipleJumpCount. With a limit of 1 and a count of 0, walking off a ledge still allows
    /// one air jump.
    /// </summary>
    private void ApplyJumping()
    {
        // No new jump starts within repeatTime (0.05 s) of the last one.
        if (this.jump.lastTime + this.jump.repeatTime > Time.time)
        {
            return;
        }
        if (this.controller.isGrounded || this.jump.forceAllowJump || this.status == CharacterStatus.AutoRunNoFallBoost || this.jump.multipleJumpCount < this.jump.maxMultipleJumpCount)
        {
            if (this.jump.enabled && Time.time < this.jump.lastButtonTime + this.jump.timeout)
            {
                if (this.jump.forceAllowJump)
                {
                    this.jump.forceAllowJump = false;
                }
                // Jumping during the boost ends it early through RestoreFromBoost(true), and the
                // jump then proceeds.
                if (this.status == CharacterStatus.AutoRunNoFallBoost)
                {
                    this.RestoreFromBoost(true);
                }
                this.jump.multipleJumpCount += 1f;
                this.movement.verticalSpeed = this.CalculateJumpVerticalSpeed(this.jump.height);
                // The new jump inherits the platform velocity from the previous frame as drift.
                // DidJump, reached through SendMessage, marks the jump as started.
                this.movement.inAirVelocity = this.lastPlatformVelocity;
                base.SendMessage("DidJump", SendMessageOptions.DontRequireReceiver);
            }
        }
    }
    /// <summary>
    /// Computes this frame's vertical speed. While a jump rises with the button held, below
    /// lastStartHeight + extraHeight and not touching a ceiling, gravity is skipped and the speed
    /// stays constant. Otherwise rising uses 60% gravity and falling uses full gravity, capped at
    /// maxFallSpeed.
    /// </summary>
    private void ApplyGravity()
    {
        bool jumpHeld = this.IsJumpButtonHold();
        if (!this.canControl)
        {
            jumpHeld = false;
        }
        if (this.jump.jumping && !this.jump.reachedApex && this.movement.verticalSpeed <= 0f)
        {
            this.jump.reachedApex = true;
            base.SendMessage("DidJumpReachApex", SendMessageOptions.DontRequireReceiver);
        }
        bool extendingJump;
        if (this.jump.jumping && this.movement.verticalSpeed > 0f && jumpHeld && base.transform.position.y < this.jump.lastStartHeight + this.jump.extraHeight)
        {
            extendingJump = !this.IsTouchingCeiling();
        }
        else
        {
            extendingJump = false;
        }
        if (extendingJump)
        {
            return;
        }
        // On the ground, a small downward speed keeps the controller pressed to the floor; for
        // example, gravity 20 at dt 0.02 gives -0.4.
        if (this.controller.isGrounded)
        {
            this.movement.verticalSpeed = -this.movement.gravity * Time.deltaTime;
        }
        else if (this.movement.verticalSpeed >= 0f)
        {
            // For example, with gravity 20 and dt 0.02, rising loses 0.24 per frame and falling
            // gains 0.4.
            this.movement.verticalSpeed -= this.movement.gravity * 0.6f * Time.deltaTime;
        }
        else
        {
            this.movement.verticalSpeed -= this.movement.gravity * Time.deltaTime;
        }
        this.movement.verticalSpeed = Mathf.Max(this.movement.verticalSpeed, -this.movement.maxFallSpeed);
    }
    /// <summary>
    /// From v² = 2gh, returns the launch speed that reaches the given height under full gravity;
    /// for example, height 2 and gravity 20 give about 8.94. Rising uses 60% gravity in
    /// ApplyGravity, so the actual peak is higher.
    /// </summary>
    private float CalculateJumpVerticalSpeed(float targetJumpHeight)
    {
        return Mathf.Sqrt(2f * targetJumpHeight * this.movement.gravity);
    }
    /// <summary>
    /// Receives the DidJump message sent by ApplyJumping. It records the start time and height and
    /// consumes the buffered press. It spawns the power effect for the second and later jumps and
    /// the normal effect for the first, offset 1 unit forward when speed is at least 1.
    /// </summary>
    public void DidJump()
    {
        this.jump.jumping = true;
        this.jump.reachedApex = false;
        this.jump.lastTime = Time.time;
        this.jump.lastStartHeight = base.transform.position.y;
        this.jump.lastButtonTime = -10f;
        GameObject fxPrefab = null;
        if (this.jump.multipleJumpCount > 1f)
        {
            if (this.fxPowerJumpPrefab != null)
            {
                fxPrefab = this.fxPowerJumpPrefab;
            }
        }
        else if (this.fxJumpPrefab != null)
        {
            fxPrefab = this.fxJumpPrefab;
        }
        if (fxPrefab != null)
        {
            UnityEngine.Object.Instantiate(fxPrefab, base.transform.position + ((this.movement.speed >= 1f) ? new Vector3(1f, 0.5f, 0f) : new Vector3(0f, 0.5f, 0f)), Quaternion.identity);
        }
        Utils.PlaySfx("jump", 1f);
    }
    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset; here it tags the
    /// object Player.
    /// </summary>
    public void Reset()
    {
        base.gameObject.tag = "Player";
    }
    /// <summary>
    /// AutoRun statuses force full rightward input; otherwise the raw Horizontal axis is used.
    /// </summary>
    private float GetInputAxisH()
    {
        if ((this.status & CharacterStatus.AutoRun) == CharacterStatus.AutoRun)
        {
            return 1f;
        }
        return Input.GetAxisRaw("Horizontal");
    }
    /// <summary>
    /// Keyboard Jump counts only while jump input is enabled; when the key is not down, the touch
    /// edge flag decides. The speed-button checks below follow the same pattern with LeftShift.
    /// </summary>
    public bool IsJumpButtonPressed()
    {
        if (Input.GetButtonDown("Jump"))
        {
            return this.joystickJumpEnabled;
        }
        return this.touchJumpBegin;
    }
    public bool IsJumpButtonHold()
    {
        if (Input.GetButton("Jump"))
        {
            return this.joystickJumpEnabled;
        }
        return this.touchJump;
    }
    public bool IsRunButtonHold()
    {
        return true;
    }
    public bool IsSpeedUpButtonPressed()
    {
        if (Input.GetKeyDown(KeyCode.LeftShift))
        {
            return this.joystickSpeedEnabled;
        }
        return this.touchSpeedBegin;
    }
    public bool IsSpeedUpButtonHold()
    {
        if (Input.GetKey(KeyCode.LeftShift))
        {
            return this.joystickSpeedEnabled;
        }
        return this.touchSpeed;
    }
    /// <summary>
    /// Scales the configured walk and run speeds by factor and matches the animation speeds; factor
    /// 1 restores the base speeds.
    /// </summary>
    public void UpdateMoveSpeed(float factor)
    {
        this.movement.walkSpeed = ChickenMovementConfig.sWalkSpeed * factor;
        this.movement.runSpeed = ChickenMovementConfig.sRunSpeed * factor;
        PlatformerPlayerAnimation playerAnimation = base.gameObject.GetComponent<PlatformerPlayerAnimation>();
        playerAnimation.SetWalkAnimSpeedFactor(factor);
        playerAnimation.SetRunAnimSpeedFactor(factor);
    }
    /// <summary>
    /// Rebuilds the touch flags once per frame, before input is read. A hold flag is set by a touch
    /// on a visible button's hit rect or, when there is no button texture, inside a fallback screen
    /// region. A Begin flag is set only when nothing was held the frame before.
    /// </summary>
    private void UpdateTouchStatus()
    {
        bool wasTouchingSpeed = this.touchSpeedBegin || this.touchSpeed;
        bool wasTouchingJump = this.touchJumpBegin || this.touchJump;
        if (this.touchSpeedBegin)
        {
            this.touchSpeedBegin = false;
        }
        if (this.touchJumpBegin)
        {
            this.touchJumpBegin = false;
        }
        this.touchSpeed = false;
        this.touchJump = false;
        Rect[] hitRects = new Rect[1];
        Touch[] touches = Input.touches;
        for (int i = 0; i < touches.Length; i++)
        {
            Touch touch = touches[i];
            Vector2 p = touch.position;
            // Touch positions have a bottom-left origin; flipping y matches the top-left GUI
            // rects.
            p.y = Screen.height - p.y;
            if (this.joystickSpeed != null)
            {
                if (this.joystickSpeed.IsVisible() && touch.phase != TouchPhase.Canceled && touch.phase != TouchPhase.Ended)
                {
                    hitRects[0] = this.joystickSpeed.GetHitRect();
                    if (Utils.HitTest(p, hitRects) >= 0)
                    {
                        this.touchSpeed = true;
                    }
                }
            }
            else if (this.joystickSpeedEnabled && touch.phase != TouchPhase.Canceled && touch.phase != TouchPhase.Ended)
            {
                // Fallback speed region: the left 48% of the width, excluding the top 20% of the
                // screen.
                hitRects[0] = new Rect(0f, Screen.height * 0.2f, Screen.width * 0.48f, Screen.height * 0.8f);
                if (Utils.HitTest(p, hitRects) >= 0)
                {
                    this.touchSpeed = true;
                }
            }
            if (this.joystickJump != null)
            {
                if (this.joystickJump.IsVisible() && touch.phase != TouchPhase.Canceled && touch.phase != TouchPhase.Ended)
                {
                    hitRects[0] = this.joystickJump.GetHitRect();
                    if (Utils.HitTest(p, hitRects) >= 0)
                    {
                        this.touchJump = true;
                    }
                }
            }
            else if (this.joystickJumpEnabled && touch.phase != TouchPhase.Canceled && touch.phase != TouchPhase.Ended)
            {
                // Fallback jump region: the right 48% when speed input is enabled, otherwise the
                // full width, also excluding the top 20%.
                hitRects[0] = (this.joystickSpeedEnabled ? new Rect(Screen.width * 0.52f, Screen.height * 0.2f, Screen.width * 0.48f, Screen.height * 0.8f) : new Rect(0f, Screen.height * 0.2f, Screen.width, Screen.height * 0.8f));
                if (Utils.HitTest(p, hitRects) >= 0)
                {
                    this.touchJump = true;
                }
            }
        }
        // Pressed buttons are drawn at alpha 0.5, idle ones at 0.2.
        if (this.touchSpeed)
        {
            if (!wasTouchingSpeed)
            {
                this.touchSpeedBegin = true;
                if (this.joystickSpeed != null)
                {
                    this.joystickSpeed.Click();
                }
            }
            if (this.joystickSpeed != null)
            {
                this.joystickSpeed.SetAlpha(0.5f);
            }
        }
        else
        {
            this.touchSpeedBegin = false;
            if (this.joystickSpeed != null)
            {
                this.joystickSpeed.SetAlpha(0.2f);
            }
        }
        if (this.touchJump)
        {
            if (!wasTouchingJump)
            {
                this.touchJumpBegin = true;
                if (this.joystickJump != null)
                {
                    this.joystickJump.Click();
                }
            }
            if (this.joystickJump != null)
            {
                this.joystickJump.SetAlpha(0.5f);
                return;
            }
        }
        else
        {
            this.touchJumpBegin = false;
            if (this.joystickJump != null)
            {
                this.joystickJump.SetAlpha(0.2f);
            }
        }
    }
    /// <summary>
    /// Stores which inputs are enabled; these flags gate both keyboard and fallback-region touch
    /// input. The button layers are set hidden.
    /// </summary>
    private void UpdateJoystick(bool showSpeed, bool showJump)
    {
        this.joystickSpeedEnabled = showSpeed;
        if (this.joystickSpeed != null)
        {
            this.joystickSpeed.SetVisible(false);
        }
        this.joystickJumpEnabled = showJump;
        if (this.joystickJump != null)
        {
            this.joystickJump.SetVisible(false);
        }
    }
    private void UpdateCameraAttributes(Vector3 velocity)
    {
        CameraTargetAttributes cameraAttributes = base.GetComponent<CameraTargetAttributes>();
        if (cameraAttributes != null)
        {
            // The large-screen profile widens every distance modifier.
            bool largeScreen = Utils.GetScreenResProfile() == GameConstants.KScreenRes7681024;
            float distanceModifier = 1f;
            if (this.status != CharacterStatus.Win)
            {
                float speedX = Mathf.Abs(velocity.x);
                // During the boost the distance is fixed, independent of speed.
                if (this.status == CharacterStatus.AutoRunNoFallBoost)
                {
                    distanceModifier = (largeScreen ? 1.8f : 1.3f);
                }
                else
                {
                    float walkDistanceModifier = largeScreen ? 1.5f : 1.2f;
                    float runDistanceModifier = largeScreen ? 2.5f : 2f;
                    if (speedX <= this.movement.walkSpeed)
                    {
                        // Camera pulls out with speed: up to walkSpeed it eases towards
                        // walkDistanceModifier using speed / 5, beyond that towards
                        // runDistanceModifier over the next 10 units, e.g. speed 10 on a small screen
                        // gives Lerp(1.2, 2, 0.5) = 1.6.
                        distanceModifier = Mathf.Lerp(1f, walkDistanceModifier, speedX / 5f);
                    }
                    else
                    {
                        distanceModifier = Mathf.Lerp(walkDistanceModifier, runDistanceModifier, (speedX - 5f) / 10f);
                    }
                }
            }
            cameraAttributes.distanceModifier = distanceModifier;
            // Look-ahead drops to 0 without control and to 0.5 during the boost. During FallCliff
            // the height offset rises from 0 to 12 over 1.5 s, for example 6 at 0.75 s.
            cameraAttributes.lookAheadDistance = (this.canControl ? ((this.status == CharacterStatus.AutoRunNoFallBoost) ? 0.5f : 2f) : 0f);
            cameraAttributes.heightOffset = ((this.status == CharacterStatus.FallCliff) ? Mathf.Lerp(0f, 12f, this.fallCliffAnimTick / 1.5f) : 2f);
        }
    }
    /// <summary>
    /// Saves the platform position, then moves the platform at 5 units per second per unit of
    /// input, so Update can carry the character by the difference.
    /// </summary>
    private void UpdateActivePlatformMovement()
    {
        float inputAxisH = this.GetInputAxisH();
        this.activePlatformLastPosition = this.activePlatform.position;
        this.activePlatform.position += new Vector3(inputAxisH, 0f, 0f) * 5f * Time.deltaTime;
    }
    /// <summary>
    /// Clears the save-life flag and the ready countdown, only if a save-life was in progress.
    /// </summary>
    private void ClearSaveLifeStatus()
    {
        if (this.saveLifeFlag)
        {
            this.saveLifeFlag = false;
            this.matchInfo.ClearReadyCountDown();
        }
    }
    /// <summary>
    /// Passing null targets every effect at once. The trail is toggled by activation and the others
    /// by their legacy ParticleEmitter emit flag, with Power Up Start also driving two
    /// sub-emitters. Null with false also hides the rocket.
    /// </summary>
    private void UpdateEffect(GameObject go, bool show)
    {
        if (go == null || go == this.fxTrail)
        {
            this.fxTrail.SetActive(show);
        }
        if (go == null || go == this.fxInAir)
        {
            this.fxInAir.GetComponent<ParticleEmitter>().emit = show;
        }
        if (go == null || go == this.fxPlatformDust)
        {
            this.fxPlatformDust.GetComponent<ParticleEmitter>().emit = show;
        }
        if (go == null || go == this.fxSpeedLine)
        {
            this.fxSpeedLine.GetComponent<ParticleEmitter>().emit = show;
        }
        if (go == null || go == this.fxPowerUp)
        {
            this.fxPowerUp.GetComponent<ParticleEmitter>().emit = show;
        }
        if (go == null || go == this.fxPowerUpStart)
        {
            this.fxPowerUpStart.GetComponent<ParticleEmitter>().emit = show;
            this.fxPowerUpStart.transform.Find("Sub 1").GetComponent<ParticleEmitter>().emit = show;
            this.fxPowerUpStart.transform.Find("Sub 2").GetComponent<ParticleEmitter>().emit = show;
        }
        if (go == null || go == this.fxBooster)
        {
            this.fxBooster.GetComponent<ParticleEmitter>().emit = show;
        }
        if (go == null && !show)
        {
            if (this.m_rocketTransform != null && this.m_rocketTransform.gameObject.activeSelf)
            {
                this.m_rocketTransform.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Ends the boost: cancels its timers, returns to AutoRun with Normal as the resume status,
    /// hides the rocket, turns off connecting platforms and clears HUD progress. When the timer
    /// ended it (abort false), forceAllowJump grants one jump; when a jump ended it, that jump
    /// continues in ApplyJumping.
    /// </summary>
    private void RestoreFromBoost(bool abort)
    {
        this.timer.RemoveTimer(TimerId.KAutoRunNoFallBoost);
        this.timer.RemoveTimer(TimerId.KAutoRunNoFallBoostRestoreJump);
        this.statusLast = CharacterStatus.Normal;
        this.statusNext = CharacterStatus.AutoRun;
        this.SetStatus(this.statusNext);
        if (this.m_rocketTransform != null)
        {
            this.m_rocketTransform.gameObject.SetActive(false);
        }
        this.jump.forceAllowJump = !abort;
        this.platformGenerator.EnableConnectingPlatforms(false);
        this.matchInfo.UpdateItemProgress(-1f, false);
        this.matchInfoNew.UpdateItemProgress(-1f, false);
    }
    /// <summary>
    /// Takes the last child of Character/Models whose name contains "rocket" as the rocket model,
    /// switches all effects off and spawns at the home point.
    /// </summary>
    public void PlatformerController_InitAfterChickenHadInit()
    {
        this.m_chickenTransform = GameObject.Find("Character/Models").transform;
        for (int i = 0; i < this.m_chickenTransform.childCount; i++)
        {
            if (this.m_chickenTransform.GetChild(i).name.Contains("rocket"))
            {
                this.m_rocketTransform = this.m_chickenTransform.GetChild(i);
            }
        }
        this.UpdateEffect(null, false);
        this.spawnPoint = this.gameLogic.characterHomePoint;
        this.Spawn();
    }
}
