/// <summary>
/// States shared by the house resident and the police officer.
/// </summary>
public enum CharactorStates
{
    Idel,
    LookUp,
    Chaseing,
    Attacking
}
