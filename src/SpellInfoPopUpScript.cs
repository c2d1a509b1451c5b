/*
 * Shows name, cost, cooldown, description and icon for a skill looked up by id; Awake registers
 * the popup on the root object, and Enter and Leave move it on or off screen.
 */
using UnityEngine;
public class SpellInfoPopUpScript : MonoBehaviour 
{
    [SerializeField]
    private Sprite m_Icon;

    [SerializeField]
    private TextSynchro m_NameText;
    [SerializeField]
    private TextSynchro m_CostText;
    [SerializeField]
    private TextSynchro m_CooldownText;

    [SerializeField]
    private TextSynchro m_DescriptionText;

    public void Awake()
    {
        // Requires RootStart.Instance to be set when Awake runs.
        RootStart.Instance.m_SpellInfoPopUpScript = this;
        this.transform.parent = RootStart.Instance.transform;
        Leave();
    }

    public void ShowPopUp(int id)
    {
        Enter();
        Skill skill = RootStart.Instance.m_GameLogic.GetSkill(id);

        // Each text is written only when it differs from the one displayed.
        if(skill.Name != m_NameText.Text)
        {
            m_NameText.Text = skill.Name;
        }

        if(m_CostText.Text != skill.Cost.ToString())
        {
            m_CostText.Text = skill.Cost.ToString();
        }

        // The cooldown shown is one less than the stored value, floored at 0: 3 shows "2", 0 shows
        // "0".
        int cdown = skill.Cooldown -1;
        if(cdown < 0)
        {
            cdown = 0;
        }
        if(m_CooldownText.Text != cdown.ToString())
        {
            m_CooldownText.Text = cdown.ToString();
        }

        if(m_DescriptionText.Text != skill.Description)
        {
            m_DescriptionText.Text = skill.Description;
        }
        
		var iconStr = skill.Image;
		m_Icon.ChangeTextureAtlasTexture(iconStr);
    }

    internal void Enter()
    {
        this.transform.position = new Vector3(0, 0, -650);
    }


    internal void Leave()
    {
        this.transform.position = new Vector3(2000, 0, 0);
    }

    public void HidePopUp()
    {
        Leave();
    }


}
