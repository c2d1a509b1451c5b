/// <summary>
/// Event handler signature taking a sender and AIPlacedWordEventArgs.
/// </summary>
public delegate void AIPlacedWordHandler(object sender, AIPlacedWordEventArgs args);
