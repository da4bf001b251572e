// The game's AttackType, missing from the source and written from its callers (SpineFindTarget): a melee
// attack or a shot.
public enum AttackType
{
    Attack,
    Shot
}
