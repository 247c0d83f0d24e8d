/// <summary>
/// A boss monster: an EnemyObject; CharacterManager switches it off on the copy shown in the boss intro.
/// </summary>
public class Nebiros : EnemyObject
{
}
