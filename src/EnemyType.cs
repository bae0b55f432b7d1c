/// <summary>
/// Enemy kinds by name.
/// </summary>
public enum EnemyType { Generic, Shark, Flyer, Reaper, Sword};
