/// <summary>
/// Plain holder for one skill level's values, all stored as strings; damage and duringtime are
/// passed through Descryption and parsed where they are used.
/// </summary>
public class SkillDataArr
{
    public string id;

    public string level;

    public string damage;

    public string cooldown;

    public string duringtime;

    public string price;
}
