/*
 * Asks the player to confirm deleting a character. ShowPopup fills the texts and opens the popup,
 * and ButtonPressed reports the answer to CharacterSelection before closing it. Open and closed
 * states differ only in the flags and in position, z -700 versus x 2000.
 */
using UnityEngine;

public class DeleteValidationScript : InfrastructureComponentMonoBehaviour
{

    public TextSynchro headerText;
    public TextSynchro mainText;

    public  bool visible { get; set; }
    
    private bool m_isOpen = false;
    public bool IsOpen
    {
        get
        {
            return m_isOpen;
        }
    }

    public override void OnAwake()
    {
        if (RootStart.Instance != null)
        {
            transform.parent = RootStart.Instance.transform;
        }

        Leave();
    }

    void Update()
    {
    }

    public void ShowPopup(string header, string main)
    {
        headerText.Text = header;
        mainText.Text = main;
        Enter();
    }

    public void ButtonPressed(string param)
    {
        // Only the exact parameter accept confirms; every other value, null included, cancels.
        if (param == "accept")
        {
            DIContainer.GetGameComponentService().Get<CharacterSelection>().DeletionConfirmed();
        }
        else
        {
            DIContainer.GetGameComponentService().Get<CharacterSelection>().DeletionCanceled();
        }
        Leave();
    }

    internal void Enter()
    {
        m_isOpen = true;
        visible = true;

        transform.position = new Vector3(0, 0, -700f);
    }

    internal void Leave()
    {
        m_isOpen = false;
        visible = false;

        transform.position = new Vector3(2000f, 0, 0);
    }
}
