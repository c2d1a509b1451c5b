/// <summary>
/// NOT_COMPLETED is 0, EASY 1 and MEDIUM 2; HARD is set to 4, so 3 is skipped.
/// </summary>
public enum DifficultLevel
{
    NOT_COMPLETED,
    EASY,
    MEDIUM,
    HARD = 4
}
