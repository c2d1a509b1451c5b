/*
 * Shows the level-up popup with its list of rewards. ShowPopup puts the player's current level
 * into the title, ParseRewards picks a layout from the reward strings, and Enter brings the popup
 * on screen and starts the sound, the animation and the staggered particle chains. Each reward
 * string has a one-letter type prefix: entries starting with "h" or "e" are dropped, a "d" entry
 * switches to the difficulty layout, and the rest appear as item icons in a one-, two- or
 * three-slot layout. Showing and hiding move the transform rather than deactivating the object, so
 * Update keeps running the particle sequence.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopUpLevelUpMultiEntrys : InfrastructureComponentMonoBehaviour 
{
    public List<string> LevelUpRewards = new List<string>();

    public TextSynchro m_TitleText;
    public TextSynchro m_MessageText;

    public Sprite[] m_Sprite3Entry;
    public Sprite[] m_Sprite2Entry;
    /// <summary>
    /// Parallel to m_DifficultyLocks and m_DifficultyStarFinished: index i in all three arrays is
    /// the same difficulty slot, so the other two arrays need at least this length.
    /// </summary>
    public GameObject[] m_DifficultyObjects;
    public GameObject[] m_DifficultyLocks;
    public GameObject[] m_DifficultyStarFinished;

    public Animation m_Animation;
    public ChainedParticleScript[] m_ParticleChains;
    /// <summary>
    /// Seconds to wait before each entry of m_ParticleChains plays, counted from the previous chain
    /// (or from Enter for the first); needs at least as many entries as m_ParticleChains.
    /// </summary>
    public float[] m_ParticleChainDelay;
    private float currentDelay;

    public bool visible { get; set; }
    private bool m_isOpen;
    public bool IsOpen { get { return m_isOpen; } }

    private int particleIndex = -1;

    public override void OnAwake()
    {
        if (RootStart.Instance != null)
        {
            this.transform.parent = RootStart.Instance.transform;
        }
        Leave();
    }

    public void ShowPopup(string header, List<string> rewardList)
    {
        // [VALUE1] becomes the selected profile's character level, e.g. "Level [VALUE1]" at level
        // 7 gives "Level 7".
        m_TitleText.Text = header.Replace("[VALUE1]", DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).CharacterLevel.ToString());
        ParseRewards(rewardList);
        Enter();
    }

    private void ParseRewards(List<string> rewardList)
    {
        // Health and energy entries are stripped first so the counts below see only displayable
        // rewards; e.g. four entries, one starting with "h" and one with "e", leave two and select
        // SetDoubleReward.
        SetHealthAndEnergy(ref rewardList);

        // An empty list hides every slot and falls through; below, only the branch that blanks the
        // message matches zero entries.
        if (rewardList.Count == 0)
        {
            DeactivateBonuses();

        }

        // A difficulty entry takes precedence: its layout replaces the icon layouts and the method
        // returns, so other rewards in the list are not shown.
        if (CheckIfRewardContainsDifficulty(rewardList))
        {
            SetDifficultyUnlockReward(rewardList);
            m_MessageText.Text = LocaHelper.Tr("desc_level_up_reward_main_difficulty", "New Level Up this are ur bonuses:");
            return;
        }

        if (rewardList.Count == 0)
        {
            m_MessageText.Text = string.Empty;
        }
        else
        {
            m_MessageText.Text = LocaHelper.Tr("desc_level_up_reward_main_formula", "New Level Up this are ur bonuses:");
        }


        // Only counts 1 to 3 choose an icon layout; with more entries none runs and the slots keep
        // their earlier state.
        if (rewardList.Count == 1)
        {
            SetSingleReward(rewardList);
        }
        else if (rewardList.Count == 2)
        {
            SetDoubleReward(rewardList);
        }
        else if (rewardList.Count == 3)
        {
            SetTrippleReward(rewardList);
        }

    }

    private void DeactivateBonuses()
    {
        foreach (var dif in this.m_DifficultyObjects)
        {
            dif.SetActiveRecursively(false);
        }

        foreach (var icon in m_Sprite2Entry)
        {
            icon.gameObject.active = false;
        }
        foreach (var icon in m_Sprite3Entry)
        {
            icon.gameObject.active = false;
        }

        m_MessageText.Text = string.Empty;

    }

    /// <summary>
    /// Reads the single digit after the prefix of the "d" entry. Example: "d2" marks slots 0 and 1
    /// finished, opens slot 2 and locks the rest.
    /// </summary>
    private void SetDifficultyUnlockReward(List<string> rewardList)
    {
        int newDiff = System.Convert.ToInt32(rewardList.Find(reward => reward.StartsWith("d")).Substring(1, 1));
        foreach (var icon in m_Sprite2Entry)
        {
            icon.gameObject.active = false;
        }
        foreach (var icon in m_Sprite3Entry)
        {
            icon.gameObject.active = false;
        }
        // Every difficulty slot is switched on first, then the loop sets each slot's lock and star
        // by its position relative to newDiff; if newDiff is at least the slot count, every slot
        // ends as finished.
        foreach (var dif in this.m_DifficultyObjects)
        {
            dif.SetActiveRecursively(true);
        }
        for (int i = 0; i < m_DifficultyObjects.Length; i++)
        {
            if (i < newDiff)
            {
                Debug.Log("set Completed " + i);

                this.m_DifficultyLocks[i].active = false;
                this.m_DifficultyStarFinished[i].active = true;
            }
            else if(i == newDiff)
            {
                Debug.Log("set unlocked " + i);

                this.m_DifficultyLocks[i].active = false;
                this.m_DifficultyStarFinished[i].active = false;
            }
            else
            {
                Debug.Log("set locked " + i);
                this.m_DifficultyLocks[i].active = true;
                this.m_DifficultyStarFinished[i].active = false;
            }
        }
    }

    private bool CheckIfRewardContainsDifficulty(List<string> rewardList)
    {
        foreach (string reward in rewardList)
        {
            if (reward.StartsWith("d"))
                return true;
        }
        return false;
    }

    private void SetSingleReward(List<string> rewardList)
    {
        foreach (var icon in m_Sprite2Entry)
        {
            icon.gameObject.active = false;
        }
        foreach (var dif in this.m_DifficultyObjects)
        {
            dif.SetActiveRecursively(false);
        }
        // Needs at least three entries in m_Sprite3Entry; the lone reward goes to the centre slot
        // while the two outer ones are hidden.
        m_Sprite3Entry[0].gameObject.active = false;
        m_Sprite3Entry[2].gameObject.active = false;
        m_Sprite3Entry[1].gameObject.active = true;
        m_Sprite3Entry[1].ChangeTextureAtlasTexture(GetIconTextureName(rewardList[0]));
    }

    private void SetDoubleReward(List<string> rewardList)
    {
        foreach (var dif in this.m_DifficultyObjects)
        {
            dif.SetActiveRecursively(false);
        }
        foreach (var icon in m_Sprite2Entry)
        {
            icon.gameObject.active = true;
        }
        foreach (var icon in m_Sprite3Entry)
        {
            icon.gameObject.active = false;
        }
        // Loops over the slots, not the list, so the list needs at least as many entries as
        // m_Sprite2Entry; the caller guarantees two. The three-slot layout below follows the same
        // rule.
        for (int i = 0; i < m_Sprite2Entry.Length; i++)
        {
            m_Sprite2Entry[i].ChangeTextureAtlasTexture(GetIconTextureName(rewardList[i]));
        }
    }

    private void SetTrippleReward(List<string> rewardList)
    {
        foreach (var dif in this.m_DifficultyObjects)
        {
            dif.SetActiveRecursively(false);
        }
        foreach (var icon in m_Sprite2Entry)
        {
            icon.gameObject.active = false;
        }
        foreach (var icon in m_Sprite3Entry)
        {
            icon.gameObject.active = true;
        }
        for (int i = 0; i < m_Sprite3Entry.Length; i++)
        {
            m_Sprite3Entry[i].ChangeTextureAtlasTexture(GetIconTextureName(rewardList[i]));
        }
    }

    private void SetHealthAndEnergy(ref List<string> rewardList)
    {
        // Walks backward so RemoveAt does not shift entries still to be checked. The list object
        // itself changes, so the caller's list loses these entries too.
        for (int i = rewardList.Count - 1; i >= 0; i--)
        {
            if (rewardList[i].StartsWith("h") || rewardList[i].StartsWith("e"))
            {
                rewardList.RemoveAt(i);
            }
        }
    }

    private string GetIconTextureName(string reward)
    {
        // The first character is the type prefix; everything after it is the item id, and that
        // item's Image name picks the atlas texture.
        AlchemyItemData item = DIContainer.GetItemRepositoryService().GetItem<AlchemyItemData>(reward.Substring(1, reward.Length - 1));
        return item.Image;
    }

    /// <summary>
    /// Returns the number after the first character of the first entry starting with ident, or 0 if
    /// none matches; e.g. ident "h" on ["h25"] gives 25.
    /// </summary>
    private int ParseReward(List<string> rewardList, string ident)
    {
        foreach (var reward in rewardList)
        {
            if (reward.StartsWith(ident))
            {
                return System.Convert.ToInt32(reward.Substring(1, reward.Length - 1));
            }
        }
        return 0;
    }

    public void ButtonPressed(string param)
    {
        Leave();
    }

    internal void Enter()
    {
        m_isOpen = true;
        visible = true;
        this.transform.position = new Vector3(0, 0, -750);

        AudioClip popupSfx = Resources.Load("SFX/sfx_level_up") as AudioClip;
        SoundManager.Instance.PlaySound(popupSfx);
        m_Animation.Play();

        if (m_ParticleChainDelay.Length > 0)
        {
            particleIndex = 0;
            currentDelay = m_ParticleChainDelay[particleIndex];
        }
    }

    void Update()
    {
        if (particleIndex >= 0)
        {
            // Example with delays {0.5, 0.2}: the first chain plays 0.5 s after Enter, the second
            // 0.2 s after the frame the first fired, then the index returns to -1.
            currentDelay -= Time.deltaTime;
            if (currentDelay < 0)
            {
                m_ParticleChains[particleIndex].Play();
                ++particleIndex;
                if (particleIndex >= m_ParticleChains.Length)
                {
                    particleIndex = -1;
                }
                else
                {
                    currentDelay = m_ParticleChainDelay[particleIndex];
                }
            }
        }
    }

    internal void Leave()
    {
        m_isOpen = false;
        visible = false;
        this.transform.position = new Vector3(2000, 0, 0);
    }
}
