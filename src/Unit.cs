/*
 * A battle unit takes its stats and sprites from a UnitClassData asset, keeps the GridTile it
 * stands on marked as occupied, and animates moves, hits and heals with coroutines. After each
 * animation it hands control back to BattleManager: moves open the action panel for player units,
 * hits check level completion, and heals start a new turn. UnitState snapshots position, health
 * and facing so that SaveUnitState and LoadUnitState can restore a unit.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Snapshot written by SaveUnitState. The two-argument constructor for dead units leaves position
/// at (0,0) and facing at 0.
/// </summary>
public struct UnitState
{
    public Vector2Int gridPos;
    public int health;
    public bool isAlive;
    public int facingDirection;

    public UnitState(bool isAlive, Vector2Int gridPos, int health, int facingDirection)
    {
        this.isAlive = isAlive;
        this.gridPos = gridPos;
        this.health = health;
        this.facingDirection = facingDirection;
    }
    public UnitState(bool isAlive, int health)
    {
        this.isAlive = isAlive;
        this.health = health;
        this.gridPos = new Vector2Int();
        this.facingDirection = 0;
    }
}

public class Unit : MonoBehaviour
{
    public UnitClassData unitClassData;
    UnitState savedState;

    public int maxHealth;
    public int currentHealth;
    public int attack;
    public bool isEnemy;
    public int braveNum;
    public int initiativeValue;
    public int movementStat;
    public int attackRange;
    public float movementSpeed;
    public float turnSpeed;
    public AudioSource audioSource;
    /// <summary>
    /// Sign of the sprite's x scale: 1 keeps the drawn orientation, and -1 mirrors it horizontally.
    /// </summary>
    private int facingDirection = 1;
    public float bossSpriteScale = 0.33f;

    public bool IsAlive {
        get {
            if (currentHealth > 0) return true;
            else return false;
        }
    }

    public Pathfinding pathfinding;
    public Vector2Int gridStartPos;
    GridTile endTile;
    public GridTile currentTile;
    public SpriteRenderer sprite;
    Sprite idleSprite, attackSprite, moveSprite;
    public BattleManager battle;

    private void Awake()
    {
        // Units without class data skip both stat loading and placement, so they have no
        // currentTile until SetCurrentTileTo is called.
        if (unitClassData != null)
        {
            LoadUnitClassData(unitClassData);
            SetCurrentTileTo(pathfinding.battleGrid.GetTile(gridStartPos));
        }
    }

    private void Start()
    {
        if (battle == null)
        {
            battle = BattleManager.Instance;
        }
        audioSource = GetComponent<AudioSource>();
    }
    
    public void MoveUnit(GridTile end)
    {
        endTile = end;
        AStarPath path = Pathfinding.Instance.FindPath(currentTile, endTile);
        StartCoroutine(AnimateUnit(path));

    }

    public void KillUnit()
    {
        currentTile.isOccupied = false;
        currentTile = null;
        sprite.enabled = false;

        audioSource.PlayOneShot(unitClassData.deathSFX);
    }

    IEnumerator AnimateUnit(AStarPath newPath)
    {
        transform.position = newPath.startTile.transform.position;
        sprite.sprite = moveSprite;
        for (int i = 0; i < newPath.waypoints.Count; i++)
        {
            audioSource.PlayOneShot(unitClassData.moveSFX);
            float t = 0f;
            var currentPos = transform.position;

            // The sprite is mirrored when the next waypoint lies to the left of the current
            // position.
            if (currentPos.x > newPath.waypoints[i].x)
            {
                SetSpriteFacing(-1);
            }
            else SetSpriteFacing(1);

            // movementSpeed is the seconds per waypoint segment, since t gains deltaTime /
            // movementSpeed each frame; 0.5 finishes a segment in about half a second.
            while (t < 1f)
            {
                //linear interpolation
                t += Time.deltaTime / movementSpeed;
                transform.position = Vector3.Lerp(currentPos, newPath.waypoints[i], AnimationCurve.EaseInOut(0f, 0f, 1f, 1f).Evaluate(t));
                yield return null;
            }
            yield return new WaitForSeconds(turnSpeed);
        }
        
        // The tile left behind stays occupied for the whole walk and is freed only on arrival at
        // endTile.
        currentTile.isOccupied = false;
        SetCurrentTileTo(endTile);
        sprite.sprite = idleSprite;

        if(!isEnemy)
        {
            battle.MakeActionPanel();
            battle.actionsPanel.moveButton.interactable = false;
        }
        
        yield return null;
    }

    public void TakeDamage(int value)
    {
        // Health is clamped to 0..maxHealth, so 5 health and 8 damage gives 0. Death, resetting
        // the acting unit's sprite and the level check all wait for AnimateDamage.
        currentHealth = Mathf.Clamp(currentHealth - value, 0, maxHealth);
        StartCoroutine(AnimateDamage());
        audioSource.PlayOneShot(unitClassData.takeDamageSFX[UnityEngine.Random.Range(0, unitClassData.takeDamageSFX.Length)]);
        BattleManager.Instance.UpdateCurrentUnitInfoUI();
    }

    /// <summary>
    /// Unlike TakeDamage, the heal flash ends by starting a new turn.
    /// </summary>
    public void HealDamage(int value)
    {
        currentHealth = Mathf.Clamp(currentHealth + value, 0, maxHealth);
        StartCoroutine(AnimateColorFlash(Color.green)); 
        audioSource.PlayOneShot(unitClassData.healSFX);
        BattleManager.Instance.UpdateCurrentUnitInfoUI();
    }

    public void SetSpriteAttack()
    {
        sprite.sprite = attackSprite;
    }

    public void SetSpriteIdle()
    {
        sprite.sprite = idleSprite;
    }

    IEnumerator AnimateColorFlash(Color color)
    {
        float t = 0f;
        sprite.color = color;

        while (t < 1f)
        {
            //linear interpolation
            t += Time.deltaTime / movementSpeed;
            sprite.color = Color.Lerp(color, Color.white, AnimationCurve.EaseInOut(0f, 0f, 1f, 1f).Evaluate(t));
            yield return null;
        }
        sprite.color = Color.white;

        yield return new WaitForSeconds(turnSpeed);
        battle.NewTurn();
    }

    IEnumerator AnimateDamage()
    {
        float t = 0f;
        sprite.color = Color.red;
        
        while (t < 1f)
        {
            //linear interpolation
            t += Time.deltaTime / movementSpeed;
            sprite.color = Color.Lerp(Color.red, Color.white, AnimationCurve.EaseInOut(0f, 0f, 1f, 1f).Evaluate(t));
            yield return null;
        }
        sprite.color = Color.white;

        yield return new WaitForSeconds(turnSpeed);
        // Death is checked only after the flash and the turnSpeed wait, so the unit stays visible
        // and on its tile until then.
        if (!IsAlive)
        {
          KillUnit();
        }
        // Resets the sprite of the battle's current unit rather than this one.
        battle.currentUnit.SetSpriteIdle();
        battle.CheckLevelComplete();
    }

    /// <summary>
    /// Green-flash variant of AnimateDamage that starts a new turn instead of checking for death.
    /// </summary>
    IEnumerator AnimateHeal()
    {
        float t = 0f;
        sprite.color = Color.green;

        while (t < 1f)
        {
            //linear interpolation
            t += Time.deltaTime / movementSpeed;
            sprite.color = Color.Lerp(Color.green, Color.white, AnimationCurve.EaseInOut(0f, 0f, 1f, 1f).Evaluate(t));
            yield return null;
        }
        sprite.color = Color.white;

        yield return new WaitForSeconds(turnSpeed);
        battle.NewTurn();
    }

    /// <summary>
    /// Frees the old tile before taking the new one, so moving onto the same tile leaves it
    /// occupied. The Unity bool check skips freeing when there is no tile, as after KillUnit.
    /// </summary>
    public void SetCurrentTileTo(GridTile tile)
    {
        if (currentTile)
            currentTile.isOccupied = false;

        currentTile = tile;
        currentTile.isOccupied = true;
        transform.position = tile.transform.position;
    }
    public void SetCurrentTileTo(Vector2Int gridPos)
    {
        SetCurrentTileTo(BattleGrid.Instance.GetTile(gridPos));
    }

    /// <summary>
    /// Only maxHealth is copied; currentHealth keeps its own value until ResetPlayerUnit refills
    /// it.
    /// </summary>
    public void LoadUnitClassData(UnitClassData data)
    {
        if (data)
        {
            idleSprite = data.idleSprite;
            attackSprite = data.attackSprite;
            moveSprite = data.movementSprite;

            maxHealth = data.maxHealth;
            movementStat = data.movement;
            attack = data.attack;
            initiativeValue = data.initiative;
            attackRange = data.attackRange;
            isEnemy = data.isEnemy;

            sprite.sprite = data.idleSprite;
        }
    }

    public void SaveUnitState()
    {
        // A dead unit has no currentTile after KillUnit, so only health and isAlive are saved for
        // it.
        if (IsAlive)
        {
            savedState = new UnitState(IsAlive, currentTile.gridPos, currentHealth, facingDirection);
        }
        else
        {
            savedState = new UnitState(IsAlive, currentHealth);
        }
    }

    public void LoadUnitState()
    {
        // Only living snapshots are restored. Before any save, the default struct has isAlive
        // false, so nothing happens.
        if (savedState.isAlive)
        {
            SetCurrentTileTo(savedState.gridPos);
            currentHealth = savedState.health;
            sprite.enabled = true;
            SetSpriteFacing(savedState.facingDirection);
        }
    }

    public void SetSpriteFacing(int i)
    {
        facingDirection = i;
        // Flipping the x scale sign mirrors the sprite, so facing -1 gives (-0.18, 0.18, 0.18).
        // The asset named BossEnemy uses bossSpriteScale instead.
        sprite.transform.localScale = new Vector3(0.18f * facingDirection, 0.18f, 0.18f);
        if (unitClassData.name == "BossEnemy")
        {
            sprite.transform.localScale = new Vector3(bossSpriteScale * facingDirection, bossSpriteScale, bossSpriteScale);
        }
    }

    public void ResetPlayerUnit()
    {
        currentHealth = maxHealth;
        sprite.enabled = true;
        SetSpriteFacing(1);
        SetCurrentTileTo(gridStartPos);
    }
}
