/// <summary>
/// Kind of a challenge. MetaDef gives each type its title, description and icon, and two
/// consecutive challenge events never share a type.
/// </summary>
public enum ChallengeType
{
    DEFAULT,
    TIMED,
    BOSS,
}
