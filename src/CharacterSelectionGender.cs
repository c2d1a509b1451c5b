/// <summary>
/// Gender step of profile creation; stores the choice and then loads the name entry screen.
/// </summary>
public class CharacterSelectionGender : GameComponentMonoBehaviour {

    public override void OnAwake()
    {

        if (RootStart.Instance != null)
        {
            transform.parent = RootStart.Instance.m_LoadedMenuRoot;
        }

    }
    public override void Enter()
    {
        transform.localPosition = new UnityEngine.Vector3(0, 0, -450);
    }

    public override void Leave()
    {
        transform.localPosition = new UnityEngine.Vector3(2000, 0, 0);
    }

    public void GenderSelected(string param)
    {
        // param must be a number; int.Parse throws otherwise, and the value is cast to GenderEnum
        // unchecked.
        int gender = int.Parse(param);
        DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).Gender = (GenderEnum)gender;

        // Subscribed before loading starts, so this screen is destroyed only once the name screen
        // has finished loading.
        RootStart.AsyncLoadingCompleted += RootStart_AsyncLoadingCompleted;
        RootStart.Instance.StartAsyncLoading(GameStateEnum.CharacterSelectionName);
    }

    private void RootStart_AsyncLoadingCompleted()
    {
        // Unsubscribes first, because the event is static and would otherwise keep calling into a
        // destroyed object.
        RootStart.AsyncLoadingCompleted -= RootStart_AsyncLoadingCompleted;

        Destroy(this.gameObject);
    }

    public void BackButtonPressed(string param)
    {
        // we are going back to the character selection from here, we need an immediate switch
        RootStart.Instance.SwitchGameState(GameStateEnum.CharacterSelectionGender, GameStateEnum.CharacterSelection);

        // destroy this game object - after the state switch - all destroys are called upon the next MonoBehaviour::Update() - thus will be asynchronous
        Destroy(this.gameObject);

    }
}
