/*
 * Collects child renderers and lights into serialized lists and sorts each renderer's MeshFilter
 * into solid or transparent by its shader's render queue. This runs from Reset, which Unity also
 * calls in the editor, or from Awake when the culling manager forces tile updates.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileProperties : MonoBehaviour {

	public LOSMaterialType tileMaterial;
	
	public List<MeshFilter> solidMesh;
	public List<MeshFilter> transparentMesh;

	public List<MeshRenderer> meshRenderers;

	public List<Light> lights;

	private void Awake() {

		if (EvilCullingManager.Self.forceTilesUpdate)
		{
			Reset();
		}
	}

	private void GatherInfos()
	{
		MeshRenderer[]	m_gfx	= GetComponentsInChildren<MeshRenderer>(true);
		
		for (int i=0;i<m_gfx.Length;i++) {
			meshRenderers.Add(m_gfx[i]);
			
			Material m_material = m_gfx[i].sharedMaterial;
			
			if (m_material == null)
			{
				Debug.LogError("1: "+m_gfx[i].name);
			}
			else
			{
				int		renderQueue = m_material.shader.renderQueue;
				
				MeshFilter m_meshFilter = m_gfx[i].transform.GetComponent<MeshFilter>();
				
				// 3000 is the Transparent queue, so e.g. an AlphaTest shader at 2450 counts as
				// solid; the shader's queue is read, not a per-material override.
				if (renderQueue >= 3000) {
					transparentMesh.Add(m_meshFilter);
				} else {
					solidMesh.Add(m_meshFilter);
				}
			}
		}
		
		Light[]	m_lights	= GetComponentsInChildren<Light>(true);
		
		for (int i=0;i<m_lights.Length;i++) {
			lights.Add(m_lights[i]);
		}
	}

	private void Reset()
	{
		GatherInfos();
	}

}
