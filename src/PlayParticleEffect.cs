using UnityEngine;

// PlayParticleEffect animates a particle effect
[System.Serializable]
public class PlayParticleEffect : StateAction
{
	// members
	private bool	m_bActionStarted		= false;
	// Timer to wait until state changes back
	private float	m_PlayTimer;		// Animation time length in seconds
	private float	m_LoopTimer;		// Loop time / delay length in seconds
	private float	m_EmitTimer;		// How long is particleeffect playing
	
	// Properties
	public ParticleEmitter		m_ParticleEmitter;
	public float				m_EmitTime;			// How long should the emitter be active in seconds
	public float				m_LoopTime;			// Delay time between loops in seconds
	public bool					m_OneShot	= false;// should actually use ParticleAnimator component, but does not work, see bug
	
	public string				m_StateGroupNeeded;
	public string				m_StateNeeded;
	
	// Constructor
	public PlayParticleEffect() 
	{
	}
	
	// StartAction, starting up the animation time
	public override bool StartAction()
	{
		if(m_ParticleEmitter != null)
		{
			base.StartAction ();
			m_bActionStarted = true;
			return true;
		}
		else
			return false;
	}
	
	// Reason, manage animation or keep in
	// playing mode
	public override void Reason(GameObject goObject)
	{
		if(m_Done == true)
			return;
	}
	
	public override void Act(GameObject goObject)
	{
		if(m_Done == true)
			return;
		
		if(m_bActionStarted)
		{
			// The first Act emits immediately and starts the loop countdown.
			m_LoopTimer = m_LoopTime;
			StartEmitting();
			m_bActionStarted = false;
		}
		
		if(m_Loop)
		{
			// Each loop emits for m_EmitTime, then waits for the next one.
			m_EmitTimer -= Time.deltaTime;
			if(m_EmitTimer < 0f)
				m_ParticleEmitter.emit = false;
			
			// Once the timer goes below zero without being reset, looping stops for good.
			if(m_LoopTimer >= 0)
			{
				for(int i = 0; i < m_GameObjects.Count; i++)
				{
					StateManager cStateManager = m_GameObjects[i].GetComponent<StateManager>();
					// The countdown only advances for objects whose StateManager has the required
					// state active. Each active object subtracts deltaTime, so several of them
					// shorten the interval.
					if(cStateManager.IsCurrentStateActive(m_StateGroupNeeded, m_StateNeeded) == false)
						continue;
					
					m_LoopTimer -= Time.deltaTime;
					if(m_LoopTimer <= 0)
					{
						StartEmitting();
						m_LoopTimer = m_LoopTime;
					}
				}
			}
		}
		else
		{
			// In the non-loop mode, emission stops once m_EmitTime has run out.
			m_EmitTimer -= Time.deltaTime;
			
			if(m_EmitTimer < 0f)
			{
				m_ParticleEmitter.emit = false;
				m_Done = true;
			}
		}
	}
	
	private void StartEmitting()
	{
		if(m_OneShot == false)
			m_ParticleEmitter.emit = true;
		else
			m_ParticleEmitter.Emit();
		
		m_EmitTimer = m_EmitTime;
	}
}
