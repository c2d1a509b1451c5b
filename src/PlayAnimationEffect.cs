using UnityEngine;

// PlayAnimationEffect animates an animation
[System.Serializable]
public class PlayAnimationEffect : StateAction
{
	// Properties
	public Animation	m_Animation;
	public string 		m_AnimationName;
	public bool			m_TimeScaleIndependent = false;
	
	public float		m_MinDelay	= 0f;	// If defined, animation(s) will be started a bit later after sequence has started
	public float		m_MaxDelay	= 0f;	// random delay between min-max
	public string		m_StateGroupNeeded;
	public string		m_StateNeeded;
	private float		m_AnimationDelayTimer	= 0f;
	
	// Constructor
	public PlayAnimationEffect() 
	{
	}
	
	// StartAction, starting up the animation time
	public override bool StartAction()
	{
		// The action starts only if the named clip exists on the Animation. Otherwise StartAction
		// returns false.
		if(m_Animation != null && m_AnimationName.Equals(string.Empty) == false && m_Animation[m_AnimationName] != null)
		{
			base.StartAction ();
			
			// Calculate random animation delay if wanted
			if(m_MaxDelay > m_MinDelay)
				m_AnimationDelayTimer = Random.Range(m_MinDelay, m_MaxDelay);
			
			return true;
		}
		
		return false;
	}
	
	// Stops animation
	public override bool StopAction()
	{
		if(m_Animation != null)
			m_Animation.Stop();
		
		return base.StopAction();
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
		
		// Count down delayer for animation play and wait
		if(m_AnimationDelayTimer > 0f)
		{
			// Play runs on the frame after the timer reaches zero or below, not in the same frame.
			m_AnimationDelayTimer -= Time.deltaTime;
		}
		else
		{
			// Play Animation
			m_Animation.Rewind();
			if(m_TimeScaleIndependent == false)
				m_Animation.Play(m_AnimationName);
			else
				TimeScaleIndependentAnimator.PlayOnce(m_Animation[m_AnimationName]);
			// The clip is only triggered once, and the action does not wait for the clip to
			// finish.
			m_Done = true;
		}
	}
}
