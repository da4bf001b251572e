// The game's ePopupType, missing from the source and written from its callers: what a shop popup shows.
// The names are Localization keys. SKILL_1 is 10 ((int)type - 10 is the skill index); GUN_n and SWORD_n
// are consecutive (type - GUN_1 + 1 is the weapon number).
public enum ePopupType
{
    PLAYER,
    UNIT_1,
    UNIT_2,
    UNIT_3,
    UNIT_4,
    UNIT_5,
    UNIT_6,
    SKILL_1 = 10,
    SKILL_2,
    SKILL_3,
    SKILL_4,
    SKILL_5,
    SKILL_6,
    SKILL_7,
    SKILL_8,
    SKILL_9,
    GUN_1,
    GUN_2,
    GUN_3,
    GUN_4,
    GUN_5,
    SWORD_1,
    SWORD_2,
    SWORD_3,
    SWORD_4,
    SWORD_5
}
