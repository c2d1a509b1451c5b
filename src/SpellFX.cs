/*
 * Announces a cast spell with its name, icon, value, sound and ring colour, then starts the stat
 * countdown on both character panels. The handler also writes into the shared Battle component:
 * the turn step, a 4-second spell delay, the cast spell and, for the opponent, the enemy-cast
 * flag.
 */
using UnityEngine;

public class SpellFX : MonoBehaviour {

    public TextSynchro m_SpellNameText;
    public Sprite m_SpellSprite;
    public TextSynchro m_SpellValue;

    public Sprite m_SpellValueSprite;
    public StateManager m_StateMgr;
    public new Animation animation;
    public ParticleEmitter m_Particles;
    public EventManager m_EventMgr;


    public GameObject FX_Circle_InnerRing;
    public GameObject FX_Circle_OuterRing;
    public ParticleAnimator FX_Sparkles_Bottom;
    public ParticleAnimator FX_Sparkles_Top;

    private Color[] m_playerSparkles;
    private Color m_playerColor;
    public Color m_EnemyColor;
    public ParticleAnimator m_EnemySparkles;
	
	/// <summary>
	/// Stores the ring colour and sparkle colours set in the scene, so the player's colour can be
	/// restored after an enemy cast has tinted the rings.
	/// </summary>
	void Awake()
	{
		m_playerColor = FX_Circle_InnerRing.renderer.material.GetColor("_Color");
		m_playerSparkles = FX_Sparkles_Bottom.colorAnimation;

	}
	
	/// <summary>
	/// Tints both rings with the stored player colour or with m_EnemyColor, depending on who cast.
	/// </summary>
	private void SetSpellColor(SpellCastedEventArgs args)
	{
      
		if(args.m_IsPlayer)
		{
            FX_Circle_InnerRing.renderer.material.SetColor("_Color", m_playerColor);
            FX_Circle_OuterRing.renderer.material.SetColor("_Color", m_playerColor);
		}
		else
		{
            FX_Circle_InnerRing.renderer.material.SetColor("_Color", m_EnemyColor);
            FX_Circle_OuterRing.renderer.material.SetColor("_Color", m_EnemyColor);
		}
	}
	
    public void OnSpellCastedEventHandler(SpellCastedEventArgs args) 
    {

        InfrastructureComponentContainer.Get<Battle>().m_turnStep = TurnStep.Spell;
        InfrastructureComponentContainer.Get<Battle>().SpellDelay = 4.0f;

        if (!args.m_IsPlayer)
        {
            InfrastructureComponentContainer.Get<Battle>().m_enemyCasted = true;
        }
        m_SpellNameText.Text = args.m_Spell.Name;
        m_SpellValue.Text = string.Empty;

        // Player casts and opponent skill index 1000 use Icons_big; other opponent spells use
        // Icons_Big_Enemy. The texture is loaded and the atlas XML re-read only when the current
        // texture name differs, so repeat casts from the same atlas skip the reload.
        if (args.m_IsPlayer)
        {
            if (m_SpellSprite.renderer.material.mainTexture.name != "Icons_big")
            {
                m_SpellSprite.renderer.material.mainTexture = Resources.Load("Textures/PC/Generic/Icons_big") as Texture2D;
                m_SpellSprite.ReadTextureAtlasXML();
            }
        }
        else 
        {
            if (args.m_Spell.Index != 1000)
            {
                if (m_SpellSprite.renderer.material.mainTexture.name != "Icons_Big_Enemy")
                {
                    m_SpellSprite.renderer.material.mainTexture = Resources.Load("Textures/PC/Generic/Icons_Big_Enemy") as Texture2D;
                    m_SpellSprite.ReadTextureAtlasXML();
                }
            }
            else 
            {
                if (m_SpellSprite.renderer.material.mainTexture.name != "Icons_big")
                {
                    m_SpellSprite.renderer.material.mainTexture = Resources.Load("Textures/PC/Generic/Icons_big") as Texture2D;
                    m_SpellSprite.ReadTextureAtlasXML();
                }
            }
        }

        string spellTexture = args.m_Spell.Image;
        m_SpellSprite.ChangeTextureAtlasTexture(spellTexture);
        
        // Only positive values are shown; zero or negative leaves the field blank.
        if (args.m_Spell.Value1 > 0)
        {
            m_SpellValue.Text = args.m_Spell.Value1.ToString();
        }
        else 
        {
            m_SpellValue.Text = string.Empty;
        }

        // Ids of 10000 or more are divided by ten first: index 10023 becomes 1002 and loads
        // "SFX/sfx_spell_ID_1002".
        int spellID = args.m_Spell.Index;
        if (spellID >= 10000)
        {
            spellID = spellID / 10;
        }

        AudioClip announceSound = Resources.Load("SFX/sfx_spell_ID_" + spellID) as AudioClip;
        SoundManager.Instance.PlaySound(announceSound);

        InfrastructureComponentContainer.Get<Battle>().SpellDelay = 4.0f;
        InfrastructureComponentContainer.Get<Battle>().m_CastedSpell = args.m_Spell;
        if (args.m_IsPlayer)
        {
            SetSpellColor(args);
            m_EventMgr.TriggerEvent("HeroSpell");
        }
        else
        {
            SetSpellColor(args);
            m_EventMgr.TriggerEvent("HeroSpell");
        }
        // Each panel counts down the changes gathered through its SetStat calls since its last
        // run.
        InfrastructureComponentContainer.Get<Battle>().m_CharacterGUI[0].StartStatAnimations();
        InfrastructureComponentContainer.Get<Battle>().m_CharacterGUI[1].StartStatAnimations();
    }
}
