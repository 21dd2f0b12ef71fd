/*
 * Pools particle-effect objects by type. Awake preloads five of each common effect and one of each
 * rarer effect. Play reuses the first available object of the requested type and otherwise loads a
 * new one from Resources. New objects are added to the pool for good, so it grows with demand and
 * never shrinks.
 */
using UnityEngine;
using System.Collections.Generic;

public class PfxPoolMngr : MonoManager<PfxPoolMngr>
{
	private List<PfxObject> m_listPfx = null;

	protected override void Awake()
	{
		base.Awake();

		m_listPfx = new List<PfxObject>();
		PreloadPfx(PfxImpactType.ImpactCoins, 5);
		PreloadPfx(PfxImpactType.Dust, 5);
		PreloadPfx(PfxImpactType.BallDust, 5);
		PreloadPfx(PfxImpactType.Destruction01, 5);
		PreloadPfx(PfxImpactType.DestructionMedium, 5);
		PreloadPfx(PfxImpactType.Glass, 5);
		PreloadPfx(PfxImpactType.GlassBig, 5);
		PreloadPfx(PfxImpactType.Leaves, 1);
		PreloadPfx(PfxImpactType.LeavesBlossom, 1);
		PreloadPfx(PfxImpactType.Sparkles, 1);
		PreloadPfx(PfxImpactType.Sparks, 1);
		PreloadPfx(PfxImpactType.UfoGlass, 1);
		PreloadPfx(PfxImpactType.UfoLightsDestroyed, 1);
	}

	public void Play(PfxImpactType p_type, Vector3 p_position)
	{
		// The enum's zero value means no effect, and nothing is played for it.
		if (p_type == default(PfxImpactType))
			return;
		
		PfxObject freePfx = null;
		
		// find
		foreach(PfxObject pfx in m_listPfx)
		{
			// Scans in creation order, so preloaded objects are tried before any added later.
			if (pfx.Type == p_type && pfx.IsAvailable)
			{
				freePfx = pfx;
				break;
			}
		}
		
		if (freePfx == null)
		{
			freePfx = CreatePfx(p_type);
		}
		
		freePfx.Play(p_position);
	}
	
	private void PreloadPfx(PfxImpactType p_type, int p_count = 1)
	{
		for (int i=0; i<p_count; ++i)
		{
			CreatePfx(p_type);
		}
	}
	
	private PfxObject CreatePfx(PfxImpactType p_type)
	{
		// The prefab name must match the enum member name exactly; for example, Glass loads
		// "Prefabs/Particles/Glass". The new object is parented under this manager.
		PfxObject newPfx = Utilities.InstantiateResource<PfxObject>("Prefabs/Particles/" + p_type.ToString(), transform);
		m_listPfx.Add(newPfx);

		return newPfx;
	}
}
