/*
 * Caches the child particle systems in Start and, for each one, the size of its first burst. Emit
 * then fires that many particles from every system at once, as a one-shot effect.
 */
using Random = UnityEngine.Random;
using UnityEngine;

public class ParticleEffect : MonoBehaviour
{
    private ParticleSystem[] particleSystems;
    private int[] particleAmount;

    // Use this for initialization
    private void Start () 
	{
        particleSystems = transform.GetComponentsInChildren<ParticleSystem>();
        particleAmount = new int[particleSystems.Length];
	    for (int j = 0; j < particleSystems.Length; ++j)
	    {
	        ParticleSystem.Burst[] bursts = new ParticleSystem.Burst[particleSystems[j].emission.burstCount];
	        particleSystems[j].emission.GetBursts(bursts);
            if (bursts.Length > 0)
            {
                // Only the first burst's minimum count is used. For example, a burst of 10 to 20
                // gives 10 particles per Emit, and a system with no bursts emits 0.
                particleAmount[j] = bursts[0].minCount;
            }
            else
            {
                particleAmount[j] = 0;
            }
	    }
	}

    // Particle System: Emit predefined quantity of particles
    public void Emit()
    {
        for (int i = 0; i < particleSystems.Length; ++i)
        {
            particleSystems[i].Emit(particleAmount[i]);
        }
    }
}
