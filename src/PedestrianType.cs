/// <summary>
/// Pedestrian kinds by name.
/// </summary>
public enum PedestrianType { Normal, Punk, Hippie, Proper };
