/*
 * Drives one running character in a floor-based vertical level, either the lead hero or a
 * following companion, through physics callbacks and mouse input. Awake wires
 * CharacterController2D collision events to handlers that turn the character at walls, score
 * trodden bricks, apply spike damage and pick up eggs, coins and warps. Update reads the mouse and
 * casts short lines ahead of and behind the body to turn or crush it. FixedUpdate integrates
 * velocity, bounces at the edges and checks death conditions. Shared totals live in GameStatus and
 * the ordered character list in HeroSkill._heroList, and warping runs as a chain of Invoke timers
 * ending in walk().
 */
using UnityEngine;
using Prime31;

public class HeroController : MonoBehaviour
{
    public bool isDead;
    public bool isWarp;
    public bool jumping;

    public CharacterStatus status;
    private SplitAnimation _animator;
    public IconSkill iconSkill;
    [SerializeField]
    private GameObject soulPrefab;
    [SerializeField]
    private GameObject[] effPrefab;
    [SerializeField]
    protected GameObject hero;
    [SerializeField]
    private Animator _touchbar;

    protected CharacterController2D _controller;
    protected BoxCollider2D _boxCollider;
    /// <summary>
    /// Carried between FixedUpdate steps: it is overwritten by the controller's resulting velocity
    /// after each move, and its vertical part is zeroed whenever Update sees the character
    /// grounded.
    /// </summary>
    protected Vector3 _velocity;

    protected RaycastHit2D _heroSeeArea;
    protected RaycastHit2D _heroHitArea1;
    protected RaycastHit2D _heroFront;
    protected RaycastHit2D _heroBack;
    protected EggShadow _eggShadow;

    private BlCreate blCreate;
    private GameObject blWarpExit;
    private GameObject effWarpOut;
    /// <summary>
    /// Door number of the warp exit being travelled to; warpComplete resets it to -1 on arrival.
    /// </summary>
    private int warpToFloor;
    /// <summary>
    /// Time.time of the press that started a jump, compared in Update to detect a hold longer than
    /// 0.2 seconds.
    /// </summary>
    private float clickTime;

    /// <summary>
    /// Set when a spike hit leaves life above zero, so later BlDanger contacts are ignored; this
    /// class never clears it except through the isImmune property.
    /// </summary>
    private bool _isImmune;

    [SerializeField]
    protected HeroSkill heroskill;

    public string tid = "n001";

    [SerializeField]
    protected bool isHero;
    public bool isFriend;
    public string idkeep = string.Empty;
    protected bool isClickHold;

    public float gravity = -100f;
    public float runSpeed = 5f;
    public float jumpHeight = 1.5f;
    /// <summary>
    /// Speed restored by walk() and reapplied each FixedUpdate when no click is held and the
    /// character is moving.
    /// </summary>
    public float runCoef = 5f;

    /// <summary>
    /// Facing sign, 1 or -1; it multiplies horizontal velocity, localScale.x and every linecast
    /// offset.
    /// </summary>
    [HideInInspector]
    public int direction = 1;
    protected float scoreconst = 1f;

    void Awake()
    {
        // The hero child holds the SplitAnimation and SpriteRenderer, while the root holds the
        // collider and controller.
        _animator = hero.GetComponent<SplitAnimation>();
        _boxCollider = GetComponent<BoxCollider2D>();
        _controller = this.GetComponent<CharacterController2D>();
        // Dead unsubscribes only the horizontal handler, just before the object is destroyed.
        _controller.onCollidedHorizontalEvent += this.onCollidedHorizontal;
        _controller.onCollidedVerticalEvent += this.onCollidedVertical;
        _controller.onKeepObjectEvent += this.onKeepObjectEvent;
    }

	// Use this for initialization
	void Start ()
    {
        // Prefers the player's own copy of the character record and falls back to the static
        // catalogue when the player has none.
        status = PlayerStatus.GetCharacterByID(tid);
        if (status == null)
        {
            status = CharacterStatusList.GetCharacterByID(tid);
        }
        Transform live = transform.Find("herolive");
        live.GetComponent<Animator>().SetBool("isLive", true);
        transform.localScale = new Vector3(direction, transform.localScale.y, 1f);
        blCreate = GameObject.Find("_Controller_Game").GetComponent<BlCreate>();
        _eggShadow = GameObject.Find("_eggShadow").GetComponent<EggShadow>();
        _animator.tid = tid;
        heroskill = GameObject.FindGameObjectWithTag("GameController").GetComponent<HeroSkill>();
        if (isHero)
        {
            // With default values this is sqrt(2 × 1.5 × 100) ≈ 17.3 units per second, the same
            // launch formula FixedUpdate uses for jumps.
            _velocity.y = Mathf.Sqrt(2f * jumpHeight * -gravity); //สำหรับฮีโร่ตัวแรกๆ ที่ให้เริ่มต้นใช้ความเร็วเท่ากัน
            hero.GetComponent<SpriteRenderer>().sortingOrder = 1;
            // Heroes are inserted at index 0, so _heroList[0] is the character that companions
            // chase in FixedUpdate.
            heroskill._heroList.Insert(0, this);
        }
        else
        {
            // Companions stand still (runSpeed 0) until something calls walk(); scoreconst drops
            // to 0.8 unless the record's tid equals GhostStatusList.CTID.
            if (status.tid != GhostStatusList.CTID)
                scoreconst = 0.8f;
            runSpeed = 0;
            heroskill._heroList.Add(this);
        }
        // Some idkeep values swap this character's identity at spawn through Incarnate; p017
        // applies only when the current record is n007.
        if (idkeep == "p027")
        {
            Incarnate("p027");
        }
        else if (idkeep == "p017" && status.tid == "n007")
        {
            Incarnate("p017");
        }
        // HeroSkill recomputes its bonuses here and again in OnDestroy, so they stay current as
        // characters are added or removed.
        checkBonus();
    }

    void OnDestroy()
    {
        checkBonus();
    }

    /// <summary>
    /// Returns a character to normal movement after spawn, warp arrival or a wall turn. It clears
    /// the warp and jump flags, zeroes velocity, shows the sprite, restores runCoef and resets the
    /// touch-bar animations. Clearing blWarpExit makes a still-pending warpExit call do nothing.
    /// </summary>
    public void walk()
    {
        isWarp = false;
        jumping = false;
        _velocity = Vector3.zero;
        hero.gameObject.SetActive(true);
        _animator.Walk = true;
        runSpeed = runCoef;
        blWarpExit = null;
        if (_touchbar)
        {
            _touchbar.SetBool("isJumpHigh", false);
            _touchbar.SetBool("isJump", false);
        }
    }

    /// <summary>
    /// Stops the character in place; Update turns it around and restarts it once its front linecast
    /// meets a Floor.
    /// </summary>
    public void dle()
    {
        runSpeed = 0;
        _animator.Walk = false;
    }

    private void onCollidedHorizontal(RaycastHit2D hit)
    {
        // A side hit against a brick or warp exit reverses direction and nudges the body half a
        // unit away.
        if (hit.collider != null && (hit.collider.tag == "Floor" || hit.collider.tag == "WarpExit"))
            Flip(false);
    }

    private void onCollidedVertical(RaycastHit2D hit)
    {
        if (hit.collider != null)
        {
            Transform _floorChild = hit.collider.transform;
            // The 0.99 margin counts only contacts from above. The character must stand about one
            // unit over the brick's parent row, so striking a brick from below does not tread it.
            if (hit.collider.tag == "Floor" && transform.position.y >= _floorChild.parent.position.y + 0.99f)
            {
                // Scoring and the floor check run only when heroTread reports true in First.
                if (_floorChild.GetComponent<BlStatus>().heroTread().First)
                {
                    GameStatus.BRICK++;
                    GameStatus.SCORE += Mathf.FloorToInt(heroskill._bonusSpacialBonus * GameStatus.G_BXSCORE);
                    Transform _floor = _floorChild.parent.transform;
                    // Counts the bricks in this row already hit; exactly nine hit children counts
                    // as a completed floor.
                    int floorFull = 0;
                    for (int i = 0; i < _floor.childCount; i++)
                    {
                        BlStatus _blstatus = _floor.GetChild(i).GetComponent<BlStatus>();
                        if (_blstatus.isHit)
                            floorFull++;
                    }
                    if (floorFull == 9)
                    {
                        GameStatus.FLOOR++;
                        GameStatus.G_FLOORFULL++;
                        blCreate.recreiveBonus(heroskill._diamond);
                        // Skill flags queue extra bonus drops: one flag adds a drop after 0.05 s,
                        // and the other adds a drop after 0.05 s plus a recreiveBonusHalf call
                        // after 0.1 s.
                        if (heroskill.isWhenBrickJassy)
                            Invoke("recreiveBonus", 0.05f);
                        if (heroskill.isWhenBrickUwargg)
                        {
                            Invoke("recreiveBonus", 0.05f);
                            Invoke("recreiveBonusHalf", 0.1f);
                        }
                    }
                    else if (floorFull + 5 >= 9 && heroskill.isWhenBrickAndy)
                    {
                        for (int i = 0; i < _floor.childCount; i++)
                        {
                            BlStatus _blstatus = _floor.GetChild(i).GetComponent<BlStatus>();
                            _blstatus.heroTread();
                        }
                        GameStatus.FLOOR++;
                        GameStatus.G_FLOORFULL++;
                        blCreate.recreiveBonus(heroskill._diamond);
                    }
                }
            }
            else if (hit.collider.tag == "BlDanger" && !_isImmune)
            {
                // For tid p031 the spike is retagged so it cannot trigger again, a special effect
                // spawns at it and its BlSpike component is removed; life is still reduced below.
                if (tid == "p031")
                {
                    hit.collider.tag = "Untagged";
                    deadSpacial("p031s", hit.collider.transform);
                    Destroy(hit.collider.gameObject.GetComponentInParent<BlSpike>());
                }
                // Life is decremented before the test. From 2 it becomes 1: the character turns
                // immune, shows its effect and bonuses are rechecked after 0.5 s. From 1 it
                // reaches 0 and Dead runs.
                if((status.life-=1) > 0)
                {
                    _isImmune = true;
                    isEffect(tid, true);
                    Invoke("checkBonus", 0.5f);
                }
                else{
                    Dead();
                }
            }
        }
    }

    private void recreiveBonus()
    {
        blCreate.recreiveBonus(heroskill._diamond);
    }

    private void recreiveBonusHalf()
    {
        // Cancels any further queued calls of this method before granting, so overlapping
        // schedules yield a single grant.
        CancelInvoke("recreiveBonusHalf");
        blCreate.recreiveBonus(heroskill._diamond, 4);
    }

    private void onKeepObjectEvent(RaycastHit2D hit)
    {
        // A RaycastHit2D converts to false when nothing was hit, which guards the collider access
        // below.
        if(!hit) return;
        if (hit.collider.tag == "Egg") pickupGhost (hit.collider.gameObject);
        else if (hit.collider.tag == "Coin") pickupCoin (hit.collider.gameObject);
        else if (hit.collider.tag == "WarpEntry") WarpEntry(hit.collider.gameObject);
        else if (hit.collider.tag == "WarpExtra") WarpExtra(hit.collider.gameObject);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
    }

    private void onTriggerEnterEvent(Collider2D col)
    {
    }

    /// <summary>
    /// Extra warps report the door to BlCreate, then run the normal entry; after 1.5 s the lead
    /// hero also creates a brick.
    /// </summary>
    private void WarpExtra(GameObject obj)
    {
        blCreate.extraWarp(obj.GetComponent<BlWarp>().door);
        WarpEntry(obj);
        Invoke("WarpExtraComplete", 1.5f);
    }

    private void WarpExtraComplete()
    {
        CancelInvoke("WarpExtraComplete");
        if (isHero)
            blCreate.CreateBrick();
    }

    /// <summary>
    /// Begins a warp: the character stops and hides, then moves 1.1 units above the WarpExit with
    /// the same door number. warpToFloor stores that door, and BlCreate.floor is raised to two
    /// below it, so door 7 with floor 3 sets floor to 5. With no matching exit the position stays
    /// put and blWarpExit stays null.
    /// </summary>
    private void WarpEntry(GameObject obj)
    {
        // Blocks re-entry while a warp is under way; walk() clears the flag on arrival.
        if (isWarp) return;
        isWarp = true;
        SoundManager.PlaySFX("holeIn");
        BlWarp _blwarp = obj.GetComponent<BlWarp>();
        GameObject effPerson = _blwarp.heroTread().Second;
        effPerson.GetComponent<BlHeroWarp>().tid = this.tid;
        int _door = _blwarp.door;

        _animator.Walk = false;
        runSpeed = 0;
        hero.SetActive(false);
        GameObject[] _warpexits = GameObject.FindGameObjectsWithTag("WarpExit");
        foreach(GameObject _warpexit in _warpexits)
        {
            BlWarp _blwarpExit = _warpexit.GetComponent<BlWarp>();
            if(_blwarpExit.door == _door)
            {
                Vector3 _pos = _warpexit.transform.position;
                blWarpExit = _warpexit;
                transform.position = new Vector3(_pos.x, _pos.y + 1.1f);
                warpToFloor = _blwarpExit.door;
                Debug.Log("door : " + _blwarpExit.door + ", warpToFloor : " + blCreate.floor);
                if (blCreate.floor < warpToFloor - 2)
                    blCreate.floor = warpToFloor - 2;
                break;
            }
        }
        isWarp = true;
        // After one second warpExit plays the exit sound and effect; FixedUpdate detects arrival
        // itself through warpComplete.
        Invoke("warpExit", 1f);
    }

    private void warpExit()
    {
        CancelInvoke("warpExit");
        if (blWarpExit != null)
        {
            SoundManager.PlaySFX("holeOut");
            effWarpOut = blWarpExit.GetComponent<BlWarp>().heroTread().Second;
            effWarpOut.GetComponent<BlHeroWarp>().tid = this.tid;
            if (tid == "p029")
                blCreate.recreiveBonus(heroskill._diamond);
        }
    }

    /// <summary>
    /// FixedUpdate calls this once BlCreate.floor reaches warpToFloor. It finishes only when
    /// floorfinished is one below the target: door 7 waits for floorfinished 6, then walks and
    /// removes the exit effect.
    /// </summary>
    private void warpComplete()
    {
        if (blCreate.floorfinished == warpToFloor - 1)
        {
            warpToFloor = -1;
            walk();
            Destroy(effWarpOut);
        }
    }

    private void pickupCoin(GameObject obj)
    {
        BlStatus _blStats = obj.GetComponent<BlStatus>();
        // Worked example: coin score 10 with _score 1.5 gives 15. A _bonus of 0.2 adds ceil(3) = 3
        // for 18, and G_BXSCORE 2 makes 36 points.
        int score = Mathf.CeilToInt(_blStats.score * heroskill._score);
        GameStatus.SCORE += Mathf.RoundToInt((score + Mathf.CeilToInt(heroskill._bonus*score)) * GameStatus.G_BXSCORE);
        GameStatus.COIN += _blStats.gold;
        GameStatus.DIAMOND += _blStats.diamond;
        // Coins worth more than one gold get the larger pickup sound.
        if (_blStats.gold > 1)
            SoundManager.PlaySFX("pickupCoinBig");
        else
            SoundManager.PlaySFX("pickupCoinSmall");
        Destroy(obj.gameObject);
    }

    private void pickupGhost(GameObject obj)
    {
        SoundManager.PlaySFX("pickupSoul");
        // EggShadow turns the egg into a companion controller that faces this character's
        // direction; its walk call is handed to Dispatcher.Instance.Invoke instead of running
        // here.
        HeroController _controller = _eggShadow.KeepGhost(obj.transform, obj.transform.parent.position, direction, string.Empty, tid);
        Dispatcher.Instance.Invoke(() => _controller.walk());
    }

    [System.Diagnostics.Conditional( "DEBUG_CC2D_RAYS" )]
    private void DrawRay( Vector3 start, Vector3 dir, Color color )
    {
        Debug.DrawRay( start, dir, color );
    }
    
    void Update()
    {
        if (!isDead)
        {
            // A press while grounded and not already jumping starts a jump; FixedUpdate keeps
            // setting the launch velocity while jumping stays true.
            if (Input.GetMouseButtonDown(0))
            {
                if (!jumping)
                {
                    clickTime = Time.time;
                    if (_controller.isGrounded)
                    {
                        jumping = true;
                        // From the first jump on, each launch is sqrt(2 × 0.45 × 100) ≈ 9.5 units
                        // per second in FixedUpdate.
                        jumpHeight = 0.45f;
                        SoundManager.PlaySFX("jump");
                        if (_touchbar)
                            _touchbar.SetBool("isJump", true);
                    }
                }
            }
            if (Input.GetMouseButton(0) && jumping)
            {
                // Holding longer than 0.2 s clears jumping, so FixedUpdate stops forcing upward
                // velocity. It also sets isClickHold, which speeds companions in FixedUpdate.
                if ((Time.time - clickTime) > 0.2)
                {
                    isClickHold = true;
                    jumpHeight = 0.45f;
                    jumping = false;
                    SoundManager.PlaySFX("highJump");
                    clickTime = 0f;
                    if (_touchbar)
                        _touchbar.SetBool("isJumpHigh", true);
                }
            }
            // Releasing clears both flags and resets the touch-bar animations.
            if (Input.GetMouseButtonUp(0))
            {
                isClickHold = false;
                jumping = false;
                if (_touchbar)
                {
                    _touchbar.SetBool("isJumpHigh", false);
                    _touchbar.SetBool("isJump", false);
                }
            }

            if (runSpeed > 0)
                _animator.Walk = true;
            else
                _animator.Walk = false;

            // Zeroing vertical velocity on the ground stops gravity from building up between
            // steps.
            if (_controller.isGrounded)
            {
                _animator.isJump = false;
                _velocity.y = 0;
            }
            else
                _animator.isJump = true;

            // Four short linecasts start at the collider's leading or trailing edge and are
            // mirrored by direction. For a collider one unit wide at x = 0 facing right, the front
            // line runs from 0.52 to 0.62 at 0.1 below centre. The back line runs from -0.55 to
            // -0.15 at 0.45 below centre.
            Vector3 _boxColliderPos = transform.position;
            Vector2 _boxColliderBound = new Vector2(_boxColliderPos.x + (_boxCollider.size.x * 0.5f + 0.02f) * direction, _boxColliderPos.y);
            Vector2 _seeAreaVector = _boxColliderBound;
            _seeAreaVector.x += direction * 1;
            Vector2 _hitAreaVector = _boxColliderBound;
            _hitAreaVector.x += 0.1f * direction;
            Debug.DrawLine(_boxColliderBound, _seeAreaVector, Color.white);
            _heroSeeArea = Physics2D.Linecast(_boxColliderBound, _seeAreaVector);
            Vector2 _hitAreaDirPos = _boxColliderBound;
            _hitAreaDirPos.x -= 0.5f * direction;
            Debug.DrawLine(_hitAreaDirPos, _hitAreaVector, Color.yellow);
            _heroHitArea1 = Physics2D.Linecast(_boxColliderBound, _hitAreaVector);

            _boxColliderBound = new Vector2(_boxColliderPos.x - (_boxCollider.size.x * 0.5f + 0.05f) * direction, _boxColliderPos.y - 0.45f);
            Vector2 _backAreaVector = _boxColliderBound;
            _backAreaVector.x += 0.4f * direction;
            Debug.DrawLine(_boxColliderBound, _backAreaVector, Color.black);
            _heroBack = Physics2D.Linecast(_boxColliderBound, _backAreaVector);

            _boxColliderBound.x = _boxColliderPos.x + (_boxCollider.size.x * 0.5f + 0.02f) * direction;
            _boxColliderBound.y = _boxColliderPos.y - 0.1f;
            Vector2 _frontAreaVector = _boxColliderBound;
            _frontAreaVector.x += 0.1f * direction;
            Debug.DrawLine(_boxColliderBound, _frontAreaVector, Color.cyan);
            _heroFront = Physics2D.Linecast(_boxColliderBound, _frontAreaVector);

            // Only the front and back results decide behaviour here; the see and hit areas are
            // kept in fields.
            Tuple<Collider2D, string> isFront = HitTest(_heroFront);
            Tuple<Collider2D, string> isBack = HitTest(_heroBack);

            // A standing character with a brick directly in front turns around and starts walking.
            if (isFront != null && isFront.Second == "Floor" && runSpeed == 0)
            {
                Flip(true);
                walk();
            }

            // A brick at the back pushes the character to one unit ahead of that brick's position
            // in the facing direction. With bricks both behind and in front, the character is
            // crushed and dies.
            if (isBack != null && isBack.Second == "Floor")
            {
                Vector3 _isBack = transform.TransformDirection(isBack.First.transform.position);
                transform.position = new Vector3(_isBack.x + direction * 1.0f, transform.position.y);
                if (runSpeed == 0 && !isWarp)
                {
                    walk();
                }
                if(isFront != null && isFront.Second == "Floor")
                {
                    Dead();
                }
            }
        }
    }

    void FixedUpdate()
    {
        if (!isDead)
        {
            // Past the ±4 edge, direction is forced outward and Flip then negates it. At x = -4.2,
            // direction ends as 1 and the character heads back inward, without the half-unit
            // nudge.
            if (transform.position.x < -4)
            {
                direction = -1;
                Flip(true);
            }
            else if (transform.position.x > 4)
            {
                direction = 1;
                Flip(true);
            }

            // A Lerp factor of 1 returns the target, so horizontal velocity is set straight to
            // direction × runSpeed.
            _velocity.x = Mathf.Lerp(_velocity.x, direction * runSpeed, 1);
            _velocity.y += gravity * Time.deltaTime;
            if (jumping)
                _velocity.y = Mathf.Sqrt(2f * jumpHeight * -gravity);
            _controller.move(_velocity * Time.deltaTime);
            // Reads back the controller's velocity, so movement blocked by collisions carries into
            // the next step.
            _velocity = _controller.velocity;
            if (_touchbar)
            {
                if (_controller.isGrounded)
                {
                    _touchbar.SetBool("isJumpHigh", false);
                    _touchbar.SetBool("isJump", false);
                }
            }

            // While the click is held, each companion more than 0.5 units horizontally from
            // _heroList[0] gains 0.1 speed per step. Once within that band it is set back to 5.
            if(isClickHold)
            {
                if (!isHero)
                {
                    if (transform.position.x < heroskill._heroList[0].transform.position.x-0.5f ||
                        transform.position.x > heroskill._heroList[0].transform.position.x + 0.5f)
                    {
                        runSpeed += 0.1f;
                    }
                    else
                    {
                        runSpeed = 5f;
                    }
                }
            }
            else if (runSpeed > 0)
                runSpeed = runCoef;

            // Falling 7.5 units below the camera or passing x = ±4.75 kills the character.
            if (transform.position.y < Camera.main.transform.position.y - 7.5f || (transform.position.x < -4.75f || transform.position.x > 4.75f))
            {
                Dead();
            }

            if (isWarp && blCreate.floor >= warpToFloor)
            {
                warpComplete();
            }

            // Dies once the finished floor level sits far enough above the character: a gap of 0.6
            // rounds to 1 and kills, while 0.4 rounds to 0 and does not.
            if (Mathf.Round(blCreate.floorfinished - transform.position.y) * 10 / 10 > 0)
            {
                Dead();
            }
        }
    }

    protected Collider2D HitTest(RaycastHit2D hit1, string tag)
    {
        if (hit1.collider != null && hit1.collider.tag == tag)
        {
            return hit1.collider;
        }
        return null;
    }

    /// <summary>
    /// Returns the hit collider paired with its tag, or null when the line met nothing.
    /// </summary>
    protected Tuple<Collider2D, string> HitTest(RaycastHit2D hit1)
    {
        if (hit1.collider != null)
        {
            return new Tuple<Collider2D, string>(hit1.collider, hit1.collider.tag);
        }
        return null;
    }

    /// <summary>
    /// Reverses facing and mirrors the sprite and touch bar. A wall bump (isWall false) also shifts
    /// the body 0.5 units in the new direction, so it leaves the brick it hit.
    /// </summary>
    private void Flip(bool isWall = false)
    {
        direction *= -1;
        transform.localScale = new Vector3(direction, transform.localScale.y, 1f);
        if (!isWall)
        {
            Vector3 _transform = transform.position;
            _transform.x += 0.5f * direction;
            transform.position = _transform;
        }
        SoundManager.PlaySFX("hit");
        if (_touchbar)
            _touchbar.transform.localScale = new Vector3(direction, 1f, 1f);
    }

    /// <summary>
    /// The isDead guard makes repeated calls do nothing. Death snaps the position to a grid cell
    /// before recording a ghost there: x is clamped to ±4 or rounded, and y is rounded. A y of -0.3
    /// becomes 0 and then 1, while a positive multiple of BOXFIX drops by one.
    /// </summary>
    public virtual void Dead()
    {
        if (!isDead)
        {
            isDead = true;
            SoundManager.PlaySFX("death");

            _animator.Walk = false;
            _animator.isDead = true;
            // p026 grants a bonus drop, and p024 with the Hoody skill adds 100000 scaled by
            // G_BXSCORE.
            if (tid == "p026")
                blCreate.recreiveBonus(heroskill._diamond);
            else if (tid == "p024" && heroskill.isHoody)
                GameStatus.SCORE += Mathf.FloorToInt(100000 * GameStatus.G_BXSCORE);

            Vector3 _position = transform.position;
            if (_position.x < -4f)
                _position.x = -4f;
            else if (_position.x > 4f)
                _position.x = 4f;
            else
                _position.x = Mathf.RoundToInt(_position.x);
            _position.y = Mathf.RoundToInt(_position.y);
            if ((_position.y % GameStatus.BOXFIX) == 0f && _position.y > 0)
                _position.y--;
            else if (_position.y < 1)
                _position.y = 1;
            if (!isFriend)
            {
                // Friends leave no ghost. For p001, when AddGhost returns false and GetGhost finds
                // a p001 ghost at that cell, 5% of the current score, scaled by G_BXSCORE, is
                // added.
                bool isGhost = GhostStatusList.AddGhost(this.tid, _position);
                if (!isGhost && GhostStatusList.GetGhost("p001", _position) && this.tid == "p001")
                    GameStatus.SCORE += Mathf.FloorToInt(GameStatus.SCORE * 0.05f * GameStatus.G_BXSCORE);
                Debug.Log("#DEAD ->> isGhost:" + isGhost +", TID:" + this.tid + ", position:" + _position);
            }
            GameStatus.LIFE--;
            _controller.onCollidedHorizontalEvent -= this.onCollidedHorizontal;
            Vector3 _posEffectDead = transform.position;
            if (_posEffectDead.x > 4f)
                _posEffectDead.x = 4f;
            else if (_posEffectDead.x < -4f)
                _posEffectDead.x = -4f;
            // The soul effect uses the unrounded position clamped to ±4 and is parented beside the
            // character.
            GameObject _soulCreate = Instantiate(soulPrefab, _posEffectDead, Quaternion.identity);
            _soulCreate.transform.parent = transform.parent;
            // When the lead hero dies, EggShadow supplies a replacement controller, which is set
            // walking if one is returned; a companion just removes its own shadow.
            if (isHero)
            {
                HeroController _controller = _eggShadow.swapShadowToHero();
                if (_controller != null)
                    _controller.walk();
            }
            else
                _eggShadow.removeShadow(transform);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Spawns the named prefab from Resources half a unit above the given transform, copying that
    /// transform's scale and parent.
    /// </summary>
    private void deadSpacial(string id_type, Transform trans)
    {
        Vector3 _pos = trans.position + new Vector3(0f, 0.5f, 0f);
        GameObject obj = Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/Game/char/" + id_type), _pos, Quaternion.identity);
        obj.transform.localScale = trans.localScale;
        obj.transform.parent = trans.parent;
    }

    public bool isImmune
    {
        get { return _isImmune; }
        set { _isImmune = value; }
    }

    private void checkBonus()
    {
        heroskill.checkBonus();
    }

    /// <summary>
    /// Only p006 and p015 react. On true they play the bomb effect and switch to the skin with an
    /// "s" suffix, and on false they revert; other ids do nothing.
    /// </summary>
    public void isEffect(string id_type, bool isEff)
    {
        switch (id_type)
        {
            case "p006":
            case "p015":
                if (isEff)
                {
                    BombEff(0);
                    _animator.tid = id_type + "s"; //hero's skin changed!
                }
                else
                {
                    _animator.tid = id_type;
                }
                break;
        }
    }

    /// <summary>
    /// Replaces the character's identity: it plays the bomb effect, swaps the skin, and reloads
    /// status and tid from the catalogue entry for newid.
    /// </summary>
    public void Incarnate(string newid)
    {
        BombEff(0);
        _animator.tid = newid; //hero's skin changed!
        status = CharacterStatusList.GetCharacterByID(newid);
        tid = status.tid;
    }

    private void BombEff(int i)
    {
        GameObject _go = Instantiate(effPrefab[i], transform.position, Quaternion.identity);
        _go.transform.parent = transform.parent;
    }
}
