/*
 * Plays a placed tower's effects. Start caches the Animation and sets it to play once,
 * SetupAnimRun replays it, and UpgradeEffectRun plays both upgrade particle systems together.
 */
using UnityEngine;

public class tower_container : MonoBehaviour
{
	public ParticleSystem 	setupEffect;
	public ParticleSystem 	upgradeHardnessEffect;
	public ParticleSystem 	upgradeDamageEffect;


	UnityEngine.Animation	m_mainAnimation;

	void Start ()
	{
		m_mainAnimation = GetComponent<UnityEngine.Animation>();
		m_mainAnimation.wrapMode = UnityEngine.WrapMode.Once;
	}

	public void SetupAnimRun()
	{
		m_mainAnimation.Play();
	}

	void SetupEffect()
	{
		setupEffect.Play();
	}

	public void UpgradeEffectRun()
	{
		upgradeHardnessEffect.Play();
		upgradeDamageEffect.Play();
	}
}
