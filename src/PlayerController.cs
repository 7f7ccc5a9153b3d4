/*
 * Controls the player in a 2D side view. Update reads input, checks the ground, drives the
 * animator and footstep audio, and regenerates mana, then handles facing, rolling and attacking
 * unless a roll or attack is running. FixedUpdate turns the stored input into velocity. The static
 * flags isDead, inputEnabled and isRolling are shared with other scripts that stop, restart or
 * protect the player. Attacks spend mana, and the mana bar is refilled one point per interval and
 * reported to PlayerInterface.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(Collider2D))]
public class PlayerController : MonoBehaviour
{
    private Rigidbody2D _rb;
    public Animator animator;
    private static PlayerController instance;

    [Header("Movement Settings")]
    public float moveSpeed;
    public float jumpSpeed;
    private float _xInput;
    private float _jumpInput;

    [Header("Ground Check")]
    public float overlapOffset;
    public Vector2 overlapBoxSize;
    public LayerMask groundLayer;
    private bool _grounded;

    private PlayerCombat playerCombat;

    [Header("Attack Settings")]
    public Transform firePoint;
    public GameObject arrowPrefab;
    public bool isAttacking = false;
    private bool wasAttackingInAir = false;


    [Header("Roll Settings")]
    public float rollSpeed;
    public float attackAnimDur = 0.3f;
    public bool _facingRight = true;
    public float rollDuration = 0.5f;
    public bool isRollAvailable = true;
    public float rollCoolDown = 2f;
    public int playerLayer = 6;
    public int invencibleLayer = 4;
    public static bool isDead = false;
    public static bool inputEnabled = true;
    public static bool isRolling = false;


    [Header("Mana Settings")]
    public int maxMana = 12;
    public int currentMana;
    public float manaRegenRate = 0.4f; // tempo entre regenerações, em segundos

    private float regenTimer;



    private void Awake()
    {
        _rb = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        playerCombat = GetComponent<PlayerCombat>();
        GetComponent<AudioSource>().Pause();


        // The first PlayerController persists across scene loads, and any later one destroys its
        // own object.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
            Destroy(gameObject);

        currentMana = maxMana;
        // PlayerInterface.Instance must already exist when this Awake runs.
        PlayerInterface.Instance.SetMaxMana(maxMana);
        PlayerInterface.Instance.SetMana(currentMana);
    }

    void Update()
    {
        if (isDead || !inputEnabled)
        {
            // Only the horizontal speed is zeroed, so a dead or frozen player still falls. Mana
            // regeneration also stops because it comes after this return.
            _rb.linearVelocity = new Vector2(0, _rb.linearVelocity.y);
            animator.SetFloat("Speed", 0f);
            GetComponent<AudioSource>().Pause();
            return;
        }

        _xInput = Input.GetAxisRaw("Horizontal");
        _jumpInput = Input.GetAxisRaw("Jump");
        _grounded = isGrounded();

        animator.SetFloat("Y", _rb.linearVelocity.y);
        animator.SetFloat("Speed", Mathf.Abs(_rb.linearVelocity.x));

        if (_xInput != 0 && _grounded)
            GetComponent<AudioSource>().UnPause();
        else
            GetComponent<AudioSource>().Pause();

        // With manaRegenRate 0.4 and maxMana 12, refilling from empty takes about 12 × 0.4 = 4.8
        // s. Any time past the threshold is dropped when the timer resets.
        regenTimer += Time.deltaTime;

        if (regenTimer >= manaRegenRate)
        {
            RegenerateMana();
            regenTimer = 0f;
        }

        // Mana regeneration and the animator still update during a roll or attack, because these
        // checks come after them.
        if (isRolling)      // impede fazer outras ação enquanto o player rola
            return;

        if (isAttacking)      // impede fazer outras ação enquanto o player ataca
            return;

        if (_xInput > 0 && !_facingRight)
            Flip();
        else if (_xInput < 0 && _facingRight)
            Flip();


        if (Input.GetButtonDown("Fire2") && isRollAvailable)
            StartCoroutine(Roll());

        if (Input.GetButtonDown("Fire1"))
            Attack();
    }

    void FixedUpdate()
    {
        if (isDead || !inputEnabled)
        {
            _rb.linearVelocity = new Vector2(0, _rb.linearVelocity.y);
            animator.SetFloat("Speed", 0f);
            return;
        }

        if (isRolling)      // impede fazer outras ação enquanto o player rola
            return;

        if (isAttacking) 
        {
            // An air attack keeps its momentum until landing, and then horizontal movement stops.
            // Ground attacks were already stopped in Attack.
            if (wasAttackingInAir && _grounded)
            {
                _rb.linearVelocity = new Vector2(0, _rb.linearVelocity.y);
                return;
            }
            return;
        }

        float xVelocity = _xInput * moveSpeed;
        float yVelocity = _rb.linearVelocity.y;

        // GetAxisRaw gives -1, 0 or 1, so a jump needs exactly 1 while grounded. Holding the
        // button jumps again each time the player lands.
        if (_jumpInput.Equals(1) && _grounded)
        {
            yVelocity = jumpSpeed;
        }
        _rb.linearVelocity = new Vector2(xVelocity, yVelocity);
    }

    public void EnableInput(bool enabled)
    {
        inputEnabled = enabled;
    }

    void Flip()
    {
        _facingRight = !_facingRight;

        transform.Rotate(0f, 180f, 0f);
    }

    IEnumerator Roll() {
        isRolling = true;
        // The invencibleLayer swap lasts for the roll, and PlayerHealth also ignores damage while
        // isRolling is true.
        gameObject.layer = invencibleLayer;
        animator.SetTrigger("Roll");

        isRollAvailable = false;
        PlayerInterface.Instance.UpdateRollCooldown(0f); // cooldown cheio ao iniciar rolagem

        // Set once only. FixedUpdate returns early while isRolling is true, so this velocity is
        // not overwritten by input.
        _rb.linearVelocity = new Vector2((_facingRight ? 1 : -1) * rollSpeed, _rb.linearVelocity.y);
        yield return new WaitForSeconds(rollDuration);
        isRolling = false;
        gameObject.layer = playerLayer;

        // The cooldown starts only after the roll ends, so with the defaults the roll is
        // unavailable for 0.5 + 2 = 2.5 s. The interface bar goes from 0 to 1.
        float timer = 0f;
        while (timer < rollCoolDown)
        {
            timer += Time.deltaTime;
            float progresso = Mathf.Clamp01(timer / rollCoolDown);
            PlayerInterface.Instance.UpdateRollCooldown(progresso);
            yield return null;
        }

        isRollAvailable = true;
        PlayerInterface.Instance.UpdateRollCooldown(1f);
    }

    void Attack()
    {
        if (playerCombat.currentWeapon == null)
            return;

        int cost = playerCombat.currentWeapon.manaCost;

        // Mana is spent before the attack starts. A failed payment leaves the player free to move.
        if (!UseMana(cost))
            return;

        isAttacking = true;
        animator.SetTrigger("Attack");

        if (_grounded)
        {
            _rb.linearVelocity = new Vector2(0f, _rb.linearVelocity.y);
            wasAttackingInAir = false;
        }
        else 
        {
            wasAttackingInAir = true;
        }
        
        StartCoroutine(ResetAttack());
    }

    public void Arrow()
    {
        // Uses firePoint's rotation, which follows facing because Flip rotates the object 180° on
        // Y.
        Instantiate(arrowPrefab, firePoint.position, firePoint.rotation);
    }

    IEnumerator ResetAttack()
    {
        yield return new WaitForSeconds(attackAnimDur);
        isAttacking = false;
    }

    public bool isGrounded()
    {
        // Casts the box downward along -transform.up for overlapOffset units, and OnDrawGizmos
        // draws the box at the end of that cast. The Y rotation from Flip leaves transform.up
        // unchanged.
        if (Physics2D.BoxCast(transform.position, overlapBoxSize, 0, -transform.up, overlapOffset, groundLayer))
        {
            return true;
        }
        else
            return false;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube((transform.position - transform.up * overlapOffset), overlapBoxSize);
    }

    public void KnockBack(Vector2 force)
    {
        if (isDead) return;
        _rb.linearVelocity = Vector2.zero;
        _rb.AddForce(force, ForceMode2D.Impulse);
        // DisableControl sets isAttacking and isRolling for 0.2 s, which stops FixedUpdate from
        // overwriting the impulse. Because isRolling is set, PlayerHealth also ignores damage
        // during that time.
        StartCoroutine(DisableControl(0.2f));
    }

    IEnumerator DisableControl(float duration)
    {
        isAttacking = true;
        isRolling = true;
        yield return new WaitForSeconds(duration);
        isAttacking = false;
        isRolling = false;
    }

    void RegenerateMana()
    {
        if (currentMana < maxMana)
        {
            currentMana += 1;
            PlayerInterface.Instance.SetMana(currentMana);
        }
    }

    public bool UseMana(int amount)
    {
        // With 3 mana and a cost of 4, it returns false, flashes the warning and spends nothing. A
        // cost of 0 always succeeds.
        if (currentMana >= amount)
        {
            currentMana -= amount;
            PlayerInterface.Instance.SetMana(currentMana);
            return true;
        }
        else
        {
            PlayerInterface.Instance.FlashManaWarning();
            return false;
        }
    }
}
