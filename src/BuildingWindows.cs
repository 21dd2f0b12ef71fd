/*
 * Spawns glass shards and impact effects around each assigned window sprite when the building
 * breaks, parenting the shards to this object and tracking them so RemoveGlassShards can destroy
 * them on refresh.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildingWindows : MonoBehaviour {
	[SerializeField]
	private SpriteRenderer[] m_windows;
	
	private Transform m_transform;
	
	private List<GameObject> m_listShards;
	
	private bool m_bShattered;
	
	public void Awake()
	{
		m_transform = transform;
		m_listShards = new List<GameObject>();
	}
	
	public void ShowGlassShards()
	{
		// Shattering happens at most once until RemoveGlassShards clears the flag.
		if(m_bShattered)
			return;
		
		m_bShattered = true;
		foreach(SpriteRenderer sr in m_windows)
		{
			// sr = Null when Prefab
			if(sr == null)
				continue;
			
			
			// Show Pallet. Glass PFX			
			int index = Random.Range(0,5);
			// Integer Random.Range excludes its upper bound, so index is 0 to 4; a 4, one chance
			// in five, leaves this window without a shard.
			if(index > 3)
				continue;
			
			// Index 0 to 3 picks one of four shard prefabs by the digit at the end of the resource
			// path; a null result skips the window.
			GameObject shard = Instantiate(Resources.Load("Prefabs/GameScreen/GlassShards/glassShard0" + index)) as GameObject;
			if(shard == null)
				continue;
			
			m_listShards.Add(shard);
			
			Transform tr = shard.transform;
			Transform windowTransform = sr.transform;
			Vector2 dir = Vector2.one;
			Vector2 dirScale = Vector2.one;
			
			// 1사분면(오른쪽위), 2사분면(왼쪽위), 3사분면(왼쪽아래), 4사분면(오른쪽아래)
			float xSign = Random.Range(0,2) == 0 ? -1f : 1f;
			// Each sign is -1 or 1 with even odds; the signs set both the offset direction below
			// and the mirroring of the shard through dirScale.
			float ySign = Random.Range(0,2) == 0 ? -1f : 1f;
			// The index chooses how the signs combine into the offset; case 1 keeps a full-length
			// x but a random y between -0.85 and 0.65 times ySign.
			switch(index)
			{
			case 0: // 2사분면(왼쪽위)
				dir = new Vector2(-xSign, -ySign);
				break;
			case 1: // 3 | 1
				dir = new Vector2(xSign, Random.Range(-0.85f, 0.65f) * ySign);
				break;
			case 2: // 4사분면(왼쪽아래)
				dir = new Vector2(xSign, ySign);
				break;
			case 3 : // 4사분면(오른쪽아래)
				dir = new Vector2(xSign, -ySign);
				break;
			default :
				break;
			}
			
			dirScale.x *= xSign;
			dirScale.y *= ySign;
			
			tr.parent = m_transform;
			tr.localScale = dirScale;
			// Offset is dir scaled per axis by the window's local scale, times 0.16; for dir (-1,
			// 1) and a window scale of (2, 1) the shard sits at the window plus (-0.32, 0.16).
			tr.localPosition = (Vector2)windowTransform.localPosition + new Vector2(dir.x * windowTransform.localScale.x, dir.y * windowTransform.localScale.y) *0.16f;
			
			
			// Effects play only when the pool manager exists; the shards above are placed either
			// way.
			if(PfxPoolMngr.Instance != null)
			{
				PfxPoolMngr.Instance.Play((Random.Range(0,2) > 0 ? PfxImpactType.Glass : PfxImpactType.GlassBig), windowTransform.position);
				// 몸체 부딪혀 깨질때와 차이를 주기 위해 파편 이펙트 추가
				PfxPoolMngr.Instance.Play(PfxImpactType.DestructionMedium, windowTransform.position);
			}
		}
	}
	
	public void RemoveGlassShards()
	{
		m_bShattered = false;
		foreach(GameObject shard in m_listShards)
		{
			Destroy(shard);
		}
	}	
	
}
