/*
 * Shows one static atlas sprite. Setup reuses or adds a UISprite on the object, points it at the
 * sprite data's atlas and frame, and sizes it to the frame's native pixel size.
 */
using UnityEngine;

public class IMSprite : MonoBehaviour 
{
    EngineData.SpriteData       m_sourceSpriteData;
    private UISprite            m_sprite;

    public void Setup(EngineData.SpriteData spriteData)
    {
        m_sprite = gameObject.GetComponent<UISprite>();
        if (m_sprite == null)
        {
            m_sprite = gameObject.AddComponent<UISprite>();
        }
        
        m_sourceSpriteData = spriteData;

        UIAtlas spriteAtlas = m_sourceSpriteData.textureAtlasData.nguiAtlas;
        m_sprite.atlas = spriteAtlas;
        m_sprite.SetAtlasSprite(m_sourceSpriteData.uiSpriteData);
        m_sprite.MakePixelPerfect();
    }

	void Update()
	{
	}
}
