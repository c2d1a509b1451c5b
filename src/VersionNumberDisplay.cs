using UnityEngine;

/// <summary>
/// Shows the game's version on the main menu. The version is set in the inspector as
/// "major.minor.build"; missing or unreadable parts count as 0.
/// </summary>
public class VersionNumberDisplay : MonoBehaviour
{
    public string m_VersionNumber = "1.0.0";
    public TextSynchro m_VersionText;

    private string m_fullVersionString = string.Empty;

    public string FullVersionString
    {
        get { return m_fullVersionString; }
    }

    public void ParseVersionNumber()
    {
        string[] parts = m_VersionNumber.Split('.');
        int[] numbers = new int[3];
        for (int i = 0; i < numbers.Length && i < parts.Length; i++)
        {
            int.TryParse(parts[i].Trim(), out numbers[i]);
        }
        m_fullVersionString = numbers[0] + "." + numbers[1] + "." + numbers[2];
        if (m_VersionText != null)
        {
            m_VersionText.Text = "v" + m_fullVersionString;
        }
    }
}
