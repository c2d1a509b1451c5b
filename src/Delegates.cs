/// <summary>
/// Event handler signatures for square changes and spell effect triggers.
/// </summary>
public delegate void SquareChangedHandler(object sender, SquareChangedEventArgs e);

public delegate void TriggerSpellEffectsEventHandler(object sender, TriggerSpellEffectsEventArgs e);
