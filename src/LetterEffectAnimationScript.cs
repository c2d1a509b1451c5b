/*
 * Moves one sprite from a start point to an end point over a set time, after an optional delay,
 * then applies a damage or energy change to one character GUI. Update waits for
 * SetAnimationDetails, and the object destroys itself on arrival, or when the battle or that GUI
 * is gone.
 */
using UnityEngine;

public class LetterEffectAnimationScript : MonoBehaviour 
{
	public Sprite sprite;
	public ParticleEmitter[] m_ParticleEmitter;

	private Vector3 m_Start;
	private Vector3 m_End;
	private float m_delay = 0f;
	private Vector3 m_StepSize;

	private int m_particleIndex = 0;
	private int m_guiIndex = 0;
	
	private bool initDone = false;

	private float m_timeLeft = -1f;

	public GameObject m_TrailRendererEnergy;
	public GameObject m_TrailRendererDamage;

	public void SetAnimationDetails(Vector3 start, Vector3 end, float time, string texture, float delay, int guiIndex)
	{
		m_Start = start;
		m_End = end;
		// End takes the start depth so the sprite moves only in its plane.
		m_End.z = m_Start.z;
		m_timeLeft = time;
		m_delay = delay;
		sprite.ChangeTextureAtlasTexture( texture);
		m_particleIndex = 0;
		transform.position = start;
		renderer.enabled = false;

		GameObject trail = null;
		// A texture name containing energy selects emitter 1 and the energy trail; any other
		// selects emitter 0 and the damage trail.
		if( texture.Contains( "energy"))
		{
			m_particleIndex = 1;
			trail = GameObject.Instantiate( m_TrailRendererEnergy) as GameObject;
		}
		else
		{
			trail = GameObject.Instantiate( m_TrailRendererDamage) as GameObject;
		}
		trail.transform.parent = transform;
		trail.transform.localPosition = new Vector3( 0, 0, -1);

		Vector3 distance = m_End - start;
		// Velocity per second: (100,0,0) over 0.5 seconds gives (200,0,0).
		m_StepSize = distance / (float)time;

		m_guiIndex = guiIndex;

		initDone = true;
	}
	
	void Update()
	{
		if(	InfrastructureComponentContainer.Get<Battle>() == null
			|| 	InfrastructureComponentContainer.Get<Battle>().m_CharacterGUI[m_guiIndex] == null)
		{
			Destroy (gameObject);
			return;
		}

		if( !initDone)
			return;

		// Even a zero delay holds one frame: the first subtraction drops it below zero, the sprite
		// appears with a start burst, and movement begins next frame.
		if ( m_delay >= 0f)
		{
			m_delay -= Time.deltaTime;
			if ( m_delay < 0)
			{
				renderer.enabled = true;
				m_ParticleEmitter[m_particleIndex].Emit();
			}
			
			return;
		}

		// Substract deltatime from timer for time-based animation is done
		m_timeLeft -= Time.deltaTime;		
		transform.Translate( m_StepSize * Time.deltaTime);

		// check if done
		if( m_timeLeft <= 0.0f)
		{
			transform.position = m_End;
			int sign = 1;
			if( m_particleIndex == 1)
				sign = -1;

			InfrastructureComponentContainer.Get<Battle>().m_CharacterGUI[m_guiIndex].PlayFXOneShot( m_particleIndex, sign); // fx

			// play character animation if we got damage on the opponent
			if( m_particleIndex == 0)
			{
				if( m_guiIndex == 0)
				{
					if( !InfrastructureComponentContainer.Get<CharacterDialogueMgr>().m_LeftCharacterAnimation.isPlaying)
						InfrastructureComponentContainer.Get<CharacterDialogueMgr>().m_LeftCharacterAnimation.Play();
				}
				else
				{
					if( !InfrastructureComponentContainer.Get<CharacterDialogueMgr>().m_RightCharacterAnimation.isPlaying)
						InfrastructureComponentContainer.Get<CharacterDialogueMgr>().m_RightCharacterAnimation.Play();
				}
			}

			InfrastructureComponentContainer.Get<Battle>().m_CharacterGUI[m_guiIndex].SetStat( m_particleIndex, sign); // value

			m_ParticleEmitter[m_particleIndex].Emit();
			Destroy( this.gameObject);
		}

	}
}
