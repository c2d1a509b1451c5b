/*
 * Fires a chain of particle emitters one after another. Play emits the first, and Update waits
 * that emitter's m_Delays entry before emitting the next. m_Delays needs an entry per emitter.
 * With delays [0.5, 1], emitters fire at 0 and 0.5 seconds, and the chain ends at 1.5 seconds,
 * optionally destroying the object.
 */
using UnityEngine;

public class ChainedParticleScript : MonoBehaviour
{
	public ParticleEmitter[] m_Emitter;
	public float[] m_Delays;
	public bool m_StartOnAwake;

	/// <summary>
	/// -1 means idle. Otherwise it holds the emitter that last fired.
	/// </summary>
	int currentParticleIndex = -1;
	float currentDelay;
    public bool m_KillOnEnd;
	
	void Start ()
	{
        if (m_StartOnAwake)
        {
            Play();
        }
	}
	
	void Update ()
	{
	    if (currentParticleIndex >= 0)
        {
            currentDelay -= Time.deltaTime;
            if (currentDelay <= 0)
            {
                currentParticleIndex++;
                if (currentParticleIndex >= m_Emitter.Length)
                {
                    currentParticleIndex = -1;

                    if(m_KillOnEnd)
                    {
                        Destroy(gameObject);
                    }

                    return;
                }
                m_Emitter[currentParticleIndex].Emit();
                currentDelay = m_Delays[currentParticleIndex];
            }
        }
	}

    public void Play()
    {
        currentParticleIndex = 0;
        m_Emitter[currentParticleIndex].Emit();
        currentDelay = m_Delays[currentParticleIndex];
    }
}
