using UnityEngine;

/// <summary>
/// One enemy of the current encounter in the scene. Its stats live in creatureData (a runtime copy
/// made by CreatureSpawnData.init); this component shows it, leans into its attacks and flashes
/// when hit.
/// </summary>
public class Creature : MonoBehaviour
{
    public CreatureData creatureData;
    public bool shouldAttack = true;
    public SpriteRenderer spriteRenderer;

    /// <summary>
    /// The sprite leans this many degrees toward its target at the middle of an attack.
    /// </summary>
    public float swingAngle = 30f;
    public float hitFlashTime = 0.2f;

    private float attackTimer;
    private float attackTime;
    private float attackDirection = 1f;
    private float hitTimer;

    public void SetCreatureData(CreatureData data)
    {
        creatureData = data;
        shouldAttack = true;
        spriteRenderer.sprite = creatureData.Sprite;
        spriteRenderer.color = Color.white;
    }

    private void Update()
    {
        if (attackTimer < attackTime)
        {
            attackTimer += Time.deltaTime;
            // Out and back: the lean peaks at half the attack and is gone when it ends.
            float progress = Mathf.Min(attackTimer / attackTime, 1f);
            float angle = swingAngle * attackDirection * (1f - Mathf.Abs(2f * progress - 1f));
            transform.localRotation = Quaternion.Euler(0f, 0f, angle);
        }

        if (hitTimer > 0)
        {
            hitTimer -= Time.deltaTime;
            spriteRenderer.color = hitTimer > 0 ? Color.red : Color.white;
        }
    }

    /// <summary>
    /// Starts an attack of the given length toward target; a near-zero time ends any attack at once.
    /// </summary>
    public void Attack(float time, Vector2 target)
    {
        attackTime = time;
        attackTimer = 0;
        attackDirection = target.x < transform.localPosition.x ? 1f : -1f;
    }

    public void TakeHit()
    {
        hitTimer = hitFlashTime;
        spriteRenderer.color = Color.red;
    }

    /// <summary>
    /// The creature stops attacking and leaves its blood sprite where it stood.
    /// </summary>
    public void Die()
    {
        shouldAttack = false;
        attackTime = 0;
        hitTimer = 0;
        transform.localRotation = Quaternion.identity;
        spriteRenderer.color = Color.white;
        if (creatureData.BloodSprite != null)
        {
            spriteRenderer.sprite = creatureData.BloodSprite;
        }
    }
}
