/*
 * Builds and runs the credits roll. CreateCredits instantiates one copy of a template
 * VisualCreditItem per loaded CreditItem, styling its header by level and replacing "[Heroname]"
 * with the selected player's name, and stacks the copies downward. A trigger object goes below the
 * last entry; when CreditsEndTrigger fires, Leave stops scrolling, records that credits were shown
 * and loads the world map. Enter resets the root, builds the items and turns on the shared scroll
 * flag.
 */
using UnityEngine;


public class ShowCredits : InfrastructureComponentMonoBehaviour {

    public CreditsLoader m_CreditsLoader;

    public VisualCreditItem m_DefaultCreditsPrefab;

    public Transform m_CreditsParent;

    public TextAsset m_H1Font;
    public Material m_H1Material;
    public Material m_H1MaterialGlow;
    public Material m_H1MaterialEpilogue;
    public Material m_H1MaterialEpilogueGlow;
    public int m_H1Size;

    public TextAsset m_H2Font;
    public Material m_H2Material;
    public Material m_H2MaterialGlow;
    public int m_H2Size;

    public TextAsset m_H3Font;
    public Material m_H3Material;
    public Material m_H3MaterialGlow;
    public int m_H3Size;

    /// <summary>
    /// Spawn position for the next item; starts at y -500 and moves down after each one.
    /// </summary>
    private Vector3 prefabPosition = new Vector3(0, -500, 0);

    private float offset = 0.0f;

    /// <summary>
    /// World position of the most recently spawned item, used to place the end trigger.
    /// </summary>
    private Vector3 lastPrefabPosition;

    // root transform that holds all credit items
    [SerializeField]
    private Transform m_creditsRoot;

    private bool m_playCredits;

    public override void OnAwake()
    {
        // Subscribed in OnAwake and removed by the first Leave that runs while credits play.
        CreditsEndTrigger.CreditsFinished += Leave;

        if (RootStart.Instance != null)
        {
            m_creditsRoot.parent = RootStart.Instance.m_LoadedMenuRoot;
        }

    }

    /// <summary>
    /// Main and glow text get the same font and size so they stay aligned; only H1 has separate
    /// epilogue materials, and H4 or any other level keeps the template's current font.
    /// </summary>
    private void SetHeaderFont(TextSynchro currentHeaderText, Header currentHeaderSize, bool isEpilogue)
    {
        switch (currentHeaderSize)
        {
            case Header.H1:

                if (!isEpilogue)
                {
                    currentHeaderText.m_stText.SetFont(m_H1Font, m_H1Material);
                    currentHeaderText.GlowText.SetFont(m_H1Font, m_H1MaterialGlow);
                }
                else
                {
					currentHeaderText.m_stText.SetFont(m_H1Font, m_H1MaterialEpilogue);
					currentHeaderText.GlowText.SetFont(m_H1Font, m_H1MaterialEpilogueGlow);
				}

                // set character size
                currentHeaderText.m_stText.SetCharacterSize(m_H1Size);
                currentHeaderText.GlowText.SetCharacterSize(m_H1Size);

                break;
            case Header.H2:
                currentHeaderText.m_stText.SetFont(m_H2Font, m_H2Material);
                currentHeaderText.GlowText.SetFont(m_H2Font, m_H2MaterialGlow);

                // set character size
                currentHeaderText.m_stText.SetCharacterSize(m_H2Size);
                currentHeaderText.GlowText.SetCharacterSize(m_H2Size);

                break;
            case Header.H3:
                currentHeaderText.m_stText.SetFont(m_H3Font, m_H3Material);
                currentHeaderText.GlowText.SetFont(m_H3Font, m_H3MaterialGlow);

                // set character size
                currentHeaderText.m_stText.SetCharacterSize(m_H3Size);
                currentHeaderText.GlowText.SetCharacterSize(m_H3Size);

                break;
            case Header.H4:
                break;
            default:
                break;
        }
    }

    public string FormatedText(string textToFormat)
    {
        string formattedText = textToFormat;
        
        // sets the name of the player
        formattedText = formattedText.Replace("[Heroname]", DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).Name);

        return formattedText;
    }

    public void CreateCredits()
    {
        foreach (CreditItem credits in m_CreditsLoader.m_CreditsItems)
        {
            // The template itself is edited before each Instantiate, so each copy takes the text
            // and fonts set just for it, and the template keeps the last entry's values.
            SetHeaderFont(m_DefaultCreditsPrefab.m_Header, credits.header, credits.epilogue);
            // LocaHelper.Tr gets the raw config string as both key and fallback.
            m_DefaultCreditsPrefab.m_Header.Text = FormatedText(LocaHelper.Tr(credits.headerText, credits.headerText));
            m_DefaultCreditsPrefab.m_Text.Text = FormatedText(LocaHelper.Tr(credits.text, credits.text));

            GameObject creditsItem = Instantiate(m_DefaultCreditsPrefab.gameObject, prefabPosition, Quaternion.identity) as GameObject;

            // parent them
            creditsItem.transform.parent = m_CreditsParent;

            offset = credits.spacing;
            // Each step down is the text's pixel height plus the entry's spacing; for example text
            // 80 high with spacing 200 moves the next spawn from -500 to -780.
            prefabPosition.y -= m_DefaultCreditsPrefab.m_Text.m_stText.PixelSize.y;
            prefabPosition.y -= offset;
            lastPrefabPosition = creditsItem.transform.position;
        }

        // adds a trigger at the end of all credits
        GameObject collider = new GameObject("CreditsEnd");
        // The trigger sits one spacing below the last item, using the final entry's spacing; with
        // an empty list lastPrefabPosition stays the zero vector.
        collider.transform.position = new Vector3(0, (lastPrefabPosition.y - offset), 0);
        collider.transform.parent = m_CreditsParent;
        BoxCollider boxCollider = collider.AddComponent<BoxCollider>();
        // A Rigidbody with gravity turned off lets the physics engine report contacts on this
        // collider without it falling.
        Rigidbody rigidBody = collider.AddComponent<Rigidbody>();
        rigidBody.useGravity = false;
        boxCollider.size = new Vector3(128, 128, 128);
    }

    internal void Enter()
    {
        //init size and position for the credits root object
        m_creditsRoot.transform.position = new Vector3();

        CreateCredits();

        CreditsScroll.m_ScrollEnabled = true;
        m_playCredits = true;
    }

    internal void Leave()
    {
        // The m_playCredits guard stops a second CreditsFinished, or a Leave before Enter, from
        // tracking and switching state again.
        if (m_playCredits)
        {
            CreditsEndTrigger.CreditsFinished -= Leave;

            CreditsScroll.m_ScrollEnabled = false;
            // The credits are moved to y 2000 out of view rather than destroyed.
            m_creditsRoot.transform.position = new Vector3(0, 2000, 0);


            // mark the credits as viewed
            DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).m_StatisticsTracker.Track("credits_shown",1,true);

            m_playCredits = false;

            // do the proper switching between levels now (are we transiting through loading screen or not)
            RootStart.Instance.StartLoadingChainAndSwitchGameState(GameStateEnum.WorldMap, GameStateEnum.Loading);
        }
    }
}
