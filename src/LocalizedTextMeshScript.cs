using UnityEngine;

/// <summary>
/// This class is meant to be attached to textmesh objects, to immediatly organize the translation of object texts based on
/// the current language. Don't use this on global static objects, like buttons (put this on the inside of the button)
/// </summary>
public class LocalizedTextMeshScript : MonoBehaviour {
	
	public string   m_LocaIdent; 
	public string   m_DummyText;
	private TextMesh    m_TextMesh;

	/// <summary>
	/// Text is set both on Awake and on every OnEnable, so a language change made while the object
	/// was inactive shows up once it is enabled again.
	/// </summary>
	public void Awake() {
		InitText();
	}

	private void InitText()
	{
		// cache components on first use
		
		if ( null == m_TextMesh )
		{
			m_TextMesh    = (TextMesh)    transform.GetComponent( typeof ( TextMesh ) );
		}
	
        if ( null != m_TextMesh )
		{
        	m_TextMesh.text = LocaHelper.Tr(m_LocaIdent, m_DummyText);
		} else {
            Debug.LogError("no textmesh found on: " + gameObject.name);
        }
	}

    private void OnEnable()
    {
        InitText();
    }

	//This should not have to be done while in game, should reinitialize the localization in the load screen before this is even required.
	internal void ReloadLoca () {
		
		if ( null != m_TextMesh ) {		
			m_TextMesh.text = LocaHelper.Tr(m_LocaIdent, m_DummyText);	
		}
	}
}
