/*
 * Builds one NGUI sprite per cell of tiled sprite data and positions each cell so the whole image
 * is centered on this object. CreateSprites reuses existing UISprite components in children order,
 * adds child objects for the rest and disables leftovers. Show and depth changes are applied to
 * every cell in the tile list.
 */
using UnityEngine;

public class IMTiledSprite : MonoBehaviour 
{
    EngineData.SpriteTiledData  m_tiledSpriteData;
    private UISprite[]          m_sprites;
    private int                 m_depth;

    public UISprite FirstSprite
    {
        get
        {
            if(m_sprites == null || m_sprites.Length == 0)
            {
                return null;
            }
            return m_sprites[0];
        }
    }

    public void SetTiledSprite(EngineData.SpriteTiledData tiledData)
    {
        m_tiledSpriteData = tiledData;
        CreateSprites();
    }

    private void CreateSprites()
    {
        // One sprite per offset in the tiled data.
        m_sprites = new UISprite[m_tiledSpriteData.m_offsets.Length];

        UIAtlas spriteAtlas = m_tiledSpriteData.textureAtlasData.nguiAtlas;

        // Includes components on this object itself, which are reused before new children are
        // made.
        UISprite[] spriteComponents = gameObject.GetComponentsInChildren<UISprite>();

        for(int offset = 0; offset < m_sprites.Length; offset++)
        {
            UISpriteData sd = m_tiledSpriteData.GetuiSpriteData(offset);
            EngineData.AtlasSpriteData cellSd = m_tiledSpriteData.GetCellSprite(offset);
            if(offset < spriteComponents.Length)
            {
                m_sprites[offset] = spriteComponents[offset];
                m_sprites[offset].gameObject.name = cellSd.m_spriteName;
                m_sprites[offset].enabled = true;
            }
            else
            {
                GameObject go = new GameObject();
                go.name = cellSd.m_spriteName;
                go.layer = gameObject.layer;

                m_sprites[offset] = go.AddComponent<UISprite>();

                go.transform.parent = this.transform;
            }
            m_sprites[offset].atlas = spriteAtlas;
            m_sprites[offset].SetAtlasSprite(sd);
            m_sprites[offset].MakePixelPerfect();
            // Each cell is grown one pixel taller than its native size.
            m_sprites[offset].height += 1;
            Int2 offsetInCells = m_tiledSpriteData.m_offsets[offset];

            // Cell center measured from the image's top-left, then shifted to be image-centered
            // and y negated. For example, cell size 64, column 1, row 0, a 64x64 cell and a 128x64
            // image give (32, 0).
            float xpos = offsetInCells.c*m_tiledSpriteData.m_cellSize + cellSd.m_originalWidth*.5f;
            float ypos = offsetInCells.r*m_tiledSpriteData.m_cellSize + cellSd.m_originalHeight*.5f;

            xpos -= m_tiledSpriteData.m_imageWidth * 0.5f;
            ypos -= m_tiledSpriteData.m_imageHeight * 0.5f;

            m_sprites[offset].gameObject.transform.localPosition = new Vector3(xpos, -ypos, 0f);
        }

        // turn off any excess sprite components
        for(int offset = m_sprites.Length; offset < spriteComponents.Length; offset++)
        {
            // Leftover components aren't in m_sprites, so ShowSprite and Depth leave them
            // disabled.
            spriteComponents[offset].enabled = false;
        }
    }
    public void ShowSprite(bool show)
    {
        if (m_sprites != null)
        {
            foreach (UISprite sprite in m_sprites)
            {
                sprite.enabled = show;
            }
        }
    }
    private void UpdateDepths()
    {
        if(m_sprites != null)
        {
            foreach(UISprite sprite in m_sprites)
            {
                // Every cell shares one depth.
                sprite.depth = m_depth;
            }
        }
    }

	public int Depth
	{
		get
		{
			return m_depth;
		}		
		set
		{
            m_depth = value;
            UpdateDepths();
        }
    }
}
