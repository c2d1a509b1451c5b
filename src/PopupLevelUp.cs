/*
 * Single-message level-up popup with a header, main text, bonus value and icon. On Start it
 * registers itself as the root's level-up popup and closes. ButtonPressed removes the first entry
 * of m_LevelUpRewards when the popup is closed on the world map, so that list acts as a queue
 * emptied one entry per dismissal.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupLevelUp : MonoBehaviour 
{
    //Components
    public TextSynchro headerText;
    public TextSynchro mainText;
	public TextSynchro bonusValue;
	public Sprite icon;

    public Animation m_Animation;
    public ChainedParticleScript[] m_ParticleChains;
    public float[] m_ParticleChainDelay;
    private float currentDelay;

    public bool visible { get; set; }
    private bool m_isOpen;
    public bool IsOpen { get { return m_isOpen; } }

    internal List<string> m_LevelUpRewards = new List<string>();

    private int particleIndex = -1;

    void Start()
    {
        if(RootStart.Instance != null)
        {
            RootStart.Instance.m_LevelupPopup = this;
            this.transform.parent = RootStart.Instance.transform;
        }
        // Applies the same removal rule as a button press, so on the world map the first queued
        // reward is dropped at startup.
        ButtonPressed(string.Empty);
        Leave();
    }

    void Update()
    {
        if (particleIndex >= 0)
        {
            currentDelay -= Time.deltaTime;
            if(currentDelay < 0)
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

    //Set PopUp Menu
	public void ShowLevelUpPopup(string header, string main, string bonus, string iconStr = "empty")
    {
        headerText.Text = header;
        mainText.Text = main;
        bonusValue.Text = bonus;

        

        Enter();

		// The icon is set after Enter; without an icon argument the texture name "empty" is
		// requested.
		icon.ChangeTextureAtlasTexture(iconStr);
    }

    //Something Pressed
    public void ButtonPressed(string param)
    {
        if(RootStart.Instance != null && RootStart.Instance.CurrentGameState == GameStateEnum.WorldMap && m_LevelUpRewards.Count > 0)
        {
            // Only the head is removed, and only in the world-map state; in other states the queue
            // is kept.
            m_LevelUpRewards.RemoveAt(0);
        }
        Leave();
    }

    internal void Enter()
    {
        m_isOpen = true;
        visible = true;
        this.transform.position = new Vector3(0, 0, -800);
        m_Animation.Play();

        if(m_ParticleChainDelay.Length > 0)
        {
            particleIndex = 0;
            currentDelay = m_ParticleChainDelay[particleIndex];
        }
    }

    internal void Leave()
    {
        m_isOpen = false;
        visible = false;
        this.transform.position = new Vector3(2000, 0, 0);
    }
}
