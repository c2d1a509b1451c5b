/*
 * Drives the loading overlay through the ActivationState of a StateManager: Enter closes open
 * popups, and OnAwake leaves the overlay inactive. The display objects stay off until
 * SetLoadingVisible, a rotating element spins every frame, and the backdrop material is chosen by
 * index, with index 0 also showing the standard loader objects.
 */
using UnityEngine;

public class LoadingScreen : InfrastructureComponentMonoBehaviour
{   
    internal StateManager m_StateMgr;

    public Transform m_Rotater;

    [SerializeField]
    private Material[] m_loadingTextureMaterial;
    [SerializeField]
    private Sprite m_loadingScreen;

    public GameObject[] m_LoadingDisplayObjects;

    public Transform[] m_StandardLoader;
    
    public override void OnAwake()
    {
        if (RootStart.Instance != null)
        {
            transform.parent = RootStart.Instance.transform;
        }
	    m_StateMgr = this.GetComponent<StateManager>();
        Leave();
    }

    public void Enter()
    {
        RootStart.Instance.CloseAnyOpenPopUps();
        m_StateMgr.ChangeState("ActivationState", "Active");
        foreach(GameObject go in m_LoadingDisplayObjects)
        {
            go.active = false;
        }
    }

    public void SetLoadingVisible()
    {
        foreach (GameObject go in m_LoadingDisplayObjects)
        {
            go.active = true;
        }
    }

    public void Leave()
    {
        m_StateMgr.ChangeState("ActivationState", "Inactive");
    }

    void Update()
    {
        // Turns at -100 degrees per second around z, scaled by frame time so the speed does not
        // depend on frame rate.
        m_Rotater.Rotate(new Vector3(0, 0, 1), -100 * Time.deltaTime);
    }

    void StandardLoader(bool state)
    {
        foreach (Transform t in m_StandardLoader)
        {
            t.gameObject.active = state;
        }
    }

    internal void SetZeroTexture()
    {
        m_loadingScreen.renderer.sharedMaterial = m_loadingTextureMaterial[0];
    }

    internal void SetLoadingScreenTexture(int textureIndex)
    {
        if (textureIndex == 0)
        {
            StandardLoader(true);
        }
        else
        {
            StandardLoader(false);
        }
        // An out-of-range index keeps the current material but still hides the standard loaders.
        if (textureIndex >= 0 && textureIndex < m_loadingTextureMaterial.Length)
        {
            m_loadingScreen.renderer.sharedMaterial = m_loadingTextureMaterial[textureIndex];
        }
    }
}
