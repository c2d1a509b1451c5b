/// <summary>
/// Internal cursor kinds; values run 0 to 2, then Loading is 4 and Help is 5.
/// </summary>
internal enum HardwareCursorTypes
{
    Arrow,
    HandOpen,
    HandGrabbing,
    Loading = 4,
    Help
}
