/*
 * Scrolls named textures on one object's material: Start copies each entry's current offset, then
 * every frame Update adds speed times frame time and writes it back.
 */
using UnityEngine;
using System.Collections.Generic;

public class CUVScroller : MonoBehaviour {

	[System.Serializable]
	public class TextureScroll
	{
		public Vector2 m_scrollSpeed	= Vector2.zero;
		public string m_textureName		= string.Empty;
		
		//STORED INTERNALY
		[HideInInspector]
		public Vector2 m_offset			= Vector2.zero;	
	}
	
	public List<TextureScroll>	m_textureScrolls;
	public GameObject			m_goToAnimate;
	
	void Start()
	{
		foreach(TextureScroll textureScroll in m_textureScrolls)
			textureScroll.m_offset = m_goToAnimate.renderer.material.GetTextureOffset(textureScroll.m_textureName);
	}
	
	void Update()
	{
		foreach(TextureScroll textureScroll in m_textureScrolls)
			AnimUV(Time.deltaTime, textureScroll);
	}

	void AnimUV(float deltaTime, TextureScroll scroll)
	{
		scroll.m_offset	+= scroll.m_scrollSpeed * deltaTime;
		// Wraps the offset within one tile, e.g. 0.9 + 0.3 = 1.2 becomes 0.2; with a negative
		// speed the offset stays negative, since % keeps the sign.
		scroll.m_offset.x %=1f;
		scroll.m_offset.y %=1f;

		m_goToAnimate.renderer.material.SetTextureOffset(scroll.m_textureName,scroll.m_offset);
	}
}
