/*
 * Shows a modal error popup with a header and body text: ShowPopup fills both texts and opens it,
 * and any button press closes it. Opening and closing only set the two flags and move the object
 * between z -500 and x 2000.
 */
using UnityEngine;

public class BoostErrorPopUpScript : InfrastructureComponentMonoBehaviour
{
    public TextSynchro headerText;
    public TextSynchro mainText;
    public Sprite icon;

    public  bool visible { get; set; }
    
    private bool m_isOpen = false;
    public bool IsOpen
    {
        get
        {
            return m_isOpen;
        }
    }

    /// <summary>
    /// Reparents under the root when one exists, then closes so the popup starts hidden.
    /// </summary>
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

    public void ShowPopup(string header, string main, string iconStr = "empty")
    {
        headerText.Text = header;
        mainText.Text = main;
        Enter();
    }

    public void ButtonPressed(string param)
    {
        Leave();
    }

    internal void Enter()
    {
        m_isOpen = true;
        visible = true;

        transform.position = new Vector3(0, 0, -500f);
    }

    internal void Leave()
    {
        m_isOpen = false;
        visible = false;

        transform.position = new Vector3(2000f, 0, 0);
    }
}
