/*
 * Shows a popup that announces either a boost-board unlock or up to three newly gained letters,
 * each drawn at the player's current quality for that letter. Both show methods set the title and
 * message, switch the unlock object, fill or turn off the three letter slots and call Enter. Enter
 * plays the sound and animation and schedules the particle chains that Update fires one by one.
 * Leave hides the popup by moving it to x 2000.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopUpShopScript : InfrastructureComponentMonoBehaviour 
{
    public TextSynchro m_TitleText;
    public TextSynchro m_MessageText;
    public LetterScript[] m_Letter;

    public Animation m_Animation;
    public ChainedParticleScript[] m_ParticleChains;
    public float[] m_ParticleChainDelay;
    private float currentDelay;

    public GameObject m_BoostBoardUnlockObject;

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

    public void ShowBoostBoardUnlockPopup(string header, string main)
    {
        m_TitleText.Text = header;
        m_MessageText.Text = main;

        m_BoostBoardUnlockObject.SetActiveRecursively(true);

        // All three letter slots are turned off so only the unlock object is shown.
        m_Letter[0].active = false;
        m_Letter[1].active = false;
        m_Letter[2].active = false;

        Enter();
    }

    public void ShowPopup(string header, string main, List<char> letterList)
    {
        m_TitleText.Text = header;
        m_MessageText.Text = main;
        m_BoostBoardUnlockObject.SetActiveRecursively(false);

        SetLetters(letterList);         
        Enter();
    }

    private void SetLetters(List<char> letterList)
    {
        // Letters are centred: one letter uses slot 1, two use the outer slots 0 and 2, three fill
        // all. Any other count leaves the slots as the previous popup set them.
        if (letterList.Count == 1)
        {
            m_Letter[0].active = false;
            SetLetter(m_Letter[1], letterList[0]);
            m_Letter[2].active = false;
        }
        else if (letterList.Count == 2)
        {
            SetLetter(m_Letter[0], letterList[0]);
            m_Letter[1].active = false;
            SetLetter(m_Letter[2], letterList[1]);
        }
        else if (letterList.Count == 3)
        {
            SetLetter(m_Letter[0], letterList[0]);
            SetLetter(m_Letter[1], letterList[1]);
            SetLetter(m_Letter[2], letterList[2]);
        }
    }

    private void SetLetter(LetterScript letter, char c)
    {
        Letter l = LetterHelper.GetLetter(c);
        // The Letter from LetterHelper gets the selected profile's quality for this character
        // before the slot displays it.
        l.SetQuality(DIContainer.GetPlayerService().GetPlayer<HumanCharacter>(RootStart.Instance.SelectedProfile).GetLetterQuality(c));
        letter.SetLetter(l, false);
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

        // m_ParticleChainDelay[i] is the wait before chain i plays, so it needs at least as many
        // entries as m_ParticleChains.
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
