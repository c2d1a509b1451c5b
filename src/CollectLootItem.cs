using System;
using UnityEngine;

/// <summary>
/// This class is used to handle the nice FX and sounds, when a loot item gets collected by the player.
/// It also collects/reward the player for it.
/// </summary>
public class CollectLootItem : MonoBehaviour
{
    /// <summary>
    /// Gets or sets the item data.
    /// This should be null if it is a normal Letter
    /// </summary>
    /// <value>The item data.</value>
    internal LootItemData ItemData { get; set; }

    /// <summary>
    /// Gets or sets the loot count.
    /// </summary>
    /// <value>The loot count.</value>
    internal int LootCount { get; set; }

    /// <summary>
    /// The item root.
    /// </summary>
    public GameObject m_ItemRoot;

    /// <summary>
    /// Resolved in Awake from this same GameObject, so CollectLoot fails if no EventManager sits
    /// beside this component.
    /// </summary>
    private EventManager m_eventMgr;
    public LetterScript m_LetterScript;
    internal char m_MagicLetterCharacter;
    /// <summary>
    /// Only a scratch out-parameter for statistic lookups; its value is never read.
    /// </summary>
    private ulong m_trackerValue = 0;
    internal char MagicLetterCharacter
    {
        get
        {
            return m_MagicLetterCharacter;
        }
        set
        {
            // Anything outside 'A'..'Z' (including '\0') destroys the letter visual and leaves the
            // stored character unchanged, so such loot stays coin loot unless ItemData is set.
            if ((value - 'A') < 0 || (value - 'A') >= LetterHelper.m_AlphabetLength)
            {
                GameObject.Destroy(m_LetterScript.gameObject);
            }
            else
            {
                // Hides this object's own renderer so only the letter visual shows.
                this.renderer.enabled = false;

                Letter letter = LetterHelper.GetLetter(value);
                // The letter takes the quality the player currently owns for that character, read
                // at assignment time.
                letter.SetQuality(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).GetLetterQuality(value));
                m_LetterScript.SetLetter(letter, false);
                m_MagicLetterCharacter = value;
            }
        }
    }

    public bool IsCoinLoot
    {
        get
        {
            // Coin loot is defined by absence: no item data and no valid letter ever assigned.
            if (ItemData == null && MagicLetterCharacter.Equals('\0'))
            {
                return true;
            }
            return false;
        }
    }

    private void Awake()
    {
        m_eventMgr = gameObject.GetComponent<EventManager>();
    }

    public void CollectLoot(string param)
    {
        SoundManager.Instance.PlaySound(Resources.Load(@"SFX/sfx_collect_loot") as AudioClip);
        bool triggerTutorialEnd = false;
        HumanCharacter player = DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile);
        // Either branch ends the first-loot tutorial: the step-6 check succeeding, or the
        // collect_first_loot statistic existing while that tutorial has not ended yet.
        if (InfrastructureComponentContainer.Get<TutorialManager>().CheckToSetTutorialStepDone(player, TutorialStep.loottutorial_one_coins) || (player.m_StatisticsTracker.GetStatistic("collect_first_loot", out m_trackerValue)
            && !player.m_StatisticsTracker.GetStatistic("tutorial_first_loottutorial_end", out m_trackerValue)))
        {
            // just the first loot stuff finished - go to tutorial map
            triggerTutorialEnd = true;
            player.m_StatisticsTracker.Track("tutorial_first_loottutorial_end", 1);
            player.m_StatisticsTracker.Track("tutorial_mixing_started", 1);
            player.SaveCurrentSelectedCharacter();
            // The dialogue is shown before the remaining loot is destroyed below.
            InfrastructureComponentContainer.Get<CharacterDialogueMgr>().ShowCharacterDialogue(10000, true);
        }
        // Runs only once per profile, because tutorial_collected_loot_two is tracked inside and
        // then blocks re-entry.
        if (player.m_StatisticsTracker.GetStatistic("tutorial_second_loottutorial_started", out m_trackerValue) && player.m_StatisticsTracker.GetStatistic("tutorial_lootchest_opened", out m_trackerValue)
            && !player.m_StatisticsTracker.GetStatistic("tutorial_collected_loot_two", out m_trackerValue))
        {
            // just the second loot stuff (chest) finished - show tutorial dialog 2
            InfrastructureComponentContainer.Get<TutorialManager>().CheckToSetTutorialStepDone(player, TutorialStep.loottutorial_chest_pressed);
            InfrastructureComponentContainer.Get<CharacterDialogueMgr>().ShowCharacterDialogue(10002, true);
            player.m_StatisticsTracker.Track("tutorial_collected_loot_two", 1);
            player.m_StatisticsTracker.Track("tutorial_go_to_boostboard", 1);
            player.SaveCurrentSelectedCharacter();
            triggerTutorialEnd = true;
        }

        // When a tutorial ends, all loot is destroyed instead of being moved, so this item is not
        // flown to purse or inventory and ItemArrived is not reached through the move events.
        if (triggerTutorialEnd)
        {
            DIContainer.GetGameComponentService().Get<WorldMapControl>().DestroyAllLoot();
        }    
        else if (IsCoinLoot)
        {
            m_eventMgr.TriggerEvent("MoveToPurse");
        }
        else
        {
            m_eventMgr.TriggerEvent("MoveToInventory");
        }
    }

    public void OnDestroy()
    {
        // The map control may already be gone during scene teardown, so loot is emitted only while
        // it exists.
        if (DIContainer.GetGameComponentService().Get<WorldMapControl>() != null)
        {
            DIContainer.GetGameComponentService().Get<WorldMapControl>().EmitLoot(this.transform.position);
        }
    }
    /// <summary>
    /// Called when the move animation finishes; grants the reward, saves, then removes the whole
    /// item root.
    /// </summary>
    internal void ItemArrived()
    {
        if (ItemData == null)
        {
            if (IsCoinLoot)
            {
                // Sets gold without animation to LootCount; the value passed is LootCount itself,
                // not current gold plus LootCount.
                DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).SetCurrentGoldWithoutAnimation(LootCount);
                DIContainer.GetGameComponentService().Get<WorldMapControl>().GetComponentElement<WorldMapMenu>("WorldMapMenu").UpdateCoins();
                
            }
            else
            {
                DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).AddPermanentLetter(MagicLetterCharacter);
            }
        }
        else
        {
            // Item ID is converted with Convert.ToInt32, which throws on non-numeric IDs.
            DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).m_Inventory.AddItem(ItemData.Name, LootCount , ItemData.Type, System.Convert.ToInt32(ItemData.ID) );
        }
        // Saved after every reward so a collected item survives a quit.
        DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).SaveCurrentSelectedCharacter();
        GameObject.Destroy(m_ItemRoot);
    }
}
