/*
 * Switches continuous emission of the heal and damage particle emitters on or off, singly or
 * together; an emitter keeps emitting from when its flag is set true until it is set false.
 */
using UnityEngine;

public class MagicCoins : MonoBehaviour
{
	public ParticleEmitter	lifeParticles;
	public ParticleEmitter	damageParticles;
	
	private void HealCoinsActivate()
	{
		lifeParticles.emit = true;
	}
	
	private void HealCoinsDectivate()
	{
		lifeParticles.emit = false;
	}
	
	private void DamageCoinsActivate()
	{
		damageParticles.emit = true;
	}
	
	private void DamageCoinsDectivate()
	{
		damageParticles.emit = false;
	}
	
	private void AllCoinsActivate()
	{
		damageParticles.emit = true;
		lifeParticles.emit = true;
	}
	
	private void AllCoinsDectivate()
	{
		damageParticles.emit = false;
		lifeParticles.emit = false;
	}
}
