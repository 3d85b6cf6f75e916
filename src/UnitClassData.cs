/*
 * Asset holding a unit class's sprites, sounds and base stats. Unit.LoadUnitClassData copies the
 * stats and sprites, and Unit picks one takeDamageSFX clip at random per hit.
 */
using UnityEngine;
using UnityEngine.UIElements;

[CreateAssetMenu(fileName = "UnitClass", menuName = "ScriptableObjects/UnitClass", order = 1)]
public class UnitClassData : ScriptableObject
{
    public Sprite idleSprite;
    public Sprite attackSprite;
    public Sprite movementSprite;
    public Sprite doctorUniqueSprite;

    public AudioClip[] takeDamageSFX;
    public AudioClip[] dealDamageSFX;
    public AudioClip deathSFX;
    public AudioClip moveSFX;
    public AudioClip healSFX;

    public bool isEnemy;
    public int maxHealth;
    public int attack;
    public int movement;
    public int initiative;
    public int attackRange;
}
