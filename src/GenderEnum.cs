/// <summary>
/// Gender choice; Male has value 0, so it is the enum's default value.
/// </summary>
public enum GenderEnum
{
    Male,
    Female
}
