/// <summary>
/// Holds a word's commonness value as a plain public field.
/// </summary>
public class DictionaryWordProperties {
	public int commoness;


	public DictionaryWordProperties() {}
}
