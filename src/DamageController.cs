using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Strength of a body. Blast damage from ExplosionManager and hard collisions lower m_strength;
/// whoever sees it used up calls fracture, which hands on to the owner through notifyFracture.
/// Collisions at m_impactMinVelocity or faster are reported through notifyImpact.
/// </summary>
public class DamageController : MonoBehaviour
{
	public class DamageInfo
	{
		// True for a bomb's blast, false for a collision.
		public bool m_isBombSender;
		// Contact normal of the collision that used up the strength.
		public Vector3 m_normal;
	}

	public delegate void delegateFracture(DamageInfo damageInfo);
	public delegate void delegateImpact();

	public float m_strength = 100.0f;
	// Every damage taken is multiplied by this.
	public float m_levelDamage = 1.0f;
	// Damage this body deals, per unit of speed, to a body it hits.
	public float m_impactDeltaDamage;
	// Slower collisions are ignored: no sound, no damage.
	public float m_impactMinVelocity = 2.0f;
	// Damage taken per unit of speed on hitting something without a Rigidbody (the ground).
	public float m_selfImpactGroundDeltaDamage;
	// Damage taken per unit of force (speed times the other body's mass) on hitting a moving body,
	// when the force reaches m_selfImpactDynMinCForce.
	public float m_selfImpactDynDeltaDamage;
	public float m_selfImpactDynMinCForce;

	// Free value for the owner; BlockManager stores the fragment count less one on fragments.
	[HideInInspector]
	public int m_data;
	[HideInInspector]
	public delegateFracture notifyFracture;
	[HideInInspector]
	public delegateImpact notifyImpact;
	// Bombs whose blast reached this body, so a fracture can push the pieces away from them.
	[HideInInspector]
	public List<Bomb> m_senderBombs = new List<Bomb>();

	// A bomb that reached the body longer ago than this no longer counts as a sender.
	const float m_senderTime = 1.0f;

	public void damage(float damageValue, Bomb bomb)
	{
		addImpactBomb(bomb);
		m_strength -= damageValue * m_levelDamage;
	}

	public bool isNullStrength()
	{
		return m_strength <= 0.0f;
	}

	public void fracture(DamageInfo damageInfo)
	{
		if (notifyFracture != null)
			notifyFracture(damageInfo);
	}

	public void addImpactBomb(Bomb bomb)
	{
		bomb.m_addSenderTime = Time.time;
		if (!m_senderBombs.Contains(bomb))
			m_senderBombs.Add(bomb);
	}

	/// <summary>
	/// Drops senders that are destroyed or whose blast came too long ago.
	/// </summary>
	public void checkSenderBobms()
	{
		m_senderBombs.RemoveAll(bomb => !bomb || Time.time - bomb.m_addSenderTime > m_senderTime);
	}

	void OnCollisionEnter(Collision collision)
	{
		// Collisions reach disabled scripts too; a disabled controller takes no more hits.
		if (!enabled)
			return;

		float velocity = collision.relativeVelocity.magnitude;
		if (velocity < m_impactMinVelocity)
			return;

		if (notifyImpact != null)
			notifyImpact();

		float damageValue = 0.0f;
		if (!collision.rigidbody)
		{
			damageValue = velocity * m_selfImpactGroundDeltaDamage;
		}
		else
		{
			float force = velocity * collision.rigidbody.mass;
			if (force >= m_selfImpactDynMinCForce)
				damageValue = force * m_selfImpactDynDeltaDamage;

			DamageController other = collision.rigidbody.GetComponent<DamageController>();
			if (other)
				damageValue += velocity * other.m_impactDeltaDamage;
		}
		m_strength -= damageValue * m_levelDamage;

		if (isNullStrength())
		{
			DamageInfo damageInfo = new DamageInfo();
			damageInfo.m_normal = collision.contacts[0].normal;
			fracture(damageInfo);
			enabled = false;
		}
	}
}
