/*
 * Shows one save slot in the character-selection menu, either as an empty new-profile button or
 * filled with the stored player's name, level, stars, boost power and gender icon. The delete
 * control is disabled for new slots and set to normal for existing ones.
 */
using UnityEngine;


public class ProfileButton : MonoBehaviour {

	public StateManager m_StateMgr;

	public TextSynchro m_PlayerName;
	public TextSynchro m_PlayerLevel;
	public TextSynchro m_Stars;
	public TextSynchro m_BoostboardLevel;

	public StateManager m_DeleteProfileMgr;

    public Sprite m_CharacterPicture;

    public void SetNewProfileState()
    {
        m_StateMgr.ChangeState("ProfileButtonStates", "NewProfile");
        m_DeleteProfileMgr.ChangeState("CancelButtonStates", "Disabled");
    }

    public void SetExistingProfileState(string profileName)
    {

        // The state change runs only when the existing-profile state is not already active, but
        // the displayed values are refreshed on every call.
        if (!m_StateMgr.IsCurrentStateActive("ProfileButtonStates", "ExistingProfile"))
        {
            m_StateMgr.ChangeState("ProfileButtonStates", "ExistingProfile");
            m_DeleteProfileMgr.ChangeState("CancelButtonStates", "Normal");
        }

        SetProfileValues(profileName);
    }

    private void SetProfileValues(string profileName)
    {
        m_PlayerName.Text = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(profileName).Name;
        m_PlayerLevel.Text = "Level " + DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(profileName).CharacterLevel.ToString();
        // Stars are shown against a fixed total of 150, for example "42/150".
        m_Stars.Text = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(profileName).Stars.ToString() + "/150";
        m_BoostboardLevel.Text = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(profileName).BoostPower.ToString();

        if (DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(profileName).Gender == GenderEnum.Female)
        {
            m_CharacterPicture.ChangeTextureAtlasTexture("Gen_Icon_Hero_ThiefFemale");
        }
        else
        {
            m_CharacterPicture.ChangeTextureAtlasTexture("Gen_Icon_Hero_ThiefMale");
        }
    }
}
