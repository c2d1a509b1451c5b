using UnityEngine;

/// <summary>
/// The StageUnlockScript script is attached to the "Anchor_Unlock_Stages" object which holds all zone lists that contain the corresponding stages on the map.
/// </summary>
public class StageUnlockScript : MonoBehaviour
{
  // We store all zone lists in a publix array ...
  public StateManager[] Zone1Stages;
  public StateManager[] Zone2Stages;
  public StateManager[] Zone3Stages;
  public StateManager[] Zone4Stages;
  public StateManager[] Zone5Stages;

  private bool nextBlocked = false;

  void Awake()
  {
    // attach to root start...
    if(RootStart.Instance != null)
    {
      RootStart.Instance.m_StageUnlockScript = this;
    }
  }
  void Start()
  {

  }
  void Update()
  {

  }

  public void Init()
  {
  }

  public void OnEnable()
  {
    Init();
  }

  /// <summary>
  /// Activates the star of a unlocked stage.
  /// </summary>
  /// <param name="trans">the stage</param>
  private void SetDotColor(StateManager trans)
  {
    // Only direct children are checked here, not deeper descendants.
    foreach (Transform child in trans.transform) // iterate over all difficulty children of a stage
    {
      StateManager stateManager = child.GetComponent<StateManager>();
      if(stateManager != null && !stateManager.name.Contains("Prefab_TreasureChest") && stateManager.name != "LevelButton")
      {
        stateManager.ChangeState("StageDotStates", "Unlocked");
      }
    }
  }
  
  public void TryUnlockTreasurChest(StateManager trans)
  {
    foreach (Transform child in trans.transform) // iterate over all difficulty children of a stage
    {
      StateManager stateManager = child.GetComponent<StateManager>();
      // The chest index comes from the third '_'-separated part of the child's name.
      if(stateManager != null && stateManager.name.Contains("Prefab_TreasureChest"))
      {
        char[] delimiterChars = { '_' };
        string[] words = stateManager.name.Split(delimiterChars);
        int chestIndex = System.Int32.Parse(words[2]);
        
        
        if(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).IsTreasureChestLooted(chestIndex))
        {
          stateManager.ChangeState("TreasureChestStates", "Looted");
          continue;
        }
        else
        {
          // A chest that is not saved as looted but is already shown as Looted stays Looted.
          // Otherwise it is set to Closed.
          if(!stateManager.IsCurrentStateActive("TreasureChestStates", "Looted"))
          {
            stateManager.ChangeState("TreasureChestStates", "Closed");
          }
          else
          {
            stateManager.ChangeState("TreasureChestStates", "Looted");
          }
        }
      }
    }
  }
}
