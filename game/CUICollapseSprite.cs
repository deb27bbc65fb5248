/*
 * Draws an atlas sprite that shrinks vertically, or grows back, as a timed animation. Collapse
 * sets the speed and offset, and OnUpdate advances the collapse amount each frame and flags the
 * geometry for rebuild. OnFill then draws a single trimmed quad in place of the normal sprite
 * until ClearCollapse restores default drawing. The optional callback runs once when the amount
 * reaches its limit.
 */
using UnityEngine;

public class CUICollapseSprite : UISprite
{
    public delegate void CollapseCallbackDelegate();

    private enum CollapseState
    {
        kNormal,
        kCollapsing,
        kCollapsed
    }

    private CollapseState m_collapseState = CollapseState.kNormal;

    private float m_collapseAmount = 0;
    private float m_collapseSpeed = 0;
    private float m_collapseOffset = 0;
	private CollapseCallbackDelegate m_callback = null;

	public void Collapse( float speed, float collapseOffset, CollapseCallbackDelegate cb )
    {
        m_collapseSpeed = speed;
		m_collapseState = CollapseState.kCollapsing;
        m_collapseAmount = 0;
        m_collapseOffset = collapseOffset;
		m_callback = cb;
		// A negative speed starts fully collapsed, at the sprite's height plus bottom padding
		// minus one, and counts down toward zero to expand the sprite again.
		if ( m_collapseSpeed < 0 )
        {
            m_collapseAmount = mSprite.height + mSprite.paddingBottom-1;
        }
    }

    public void ClearCollapse()
    {
        if (m_collapseState != CollapseState.kNormal)
        {
            m_collapseState = CollapseState.kNormal;
            mChanged = true;
        }
    }

    protected override void OnUpdate()
    {
        if ( m_collapseState == CollapseState.kCollapsing && mSprite != null )
        {
            float height = mSprite.height + mSprite.paddingBottom;
            m_collapseAmount += m_collapseSpeed * Time.deltaTime;

            // For a positive speed the limit is one unit short of the full height, the same value
            // a negative-speed collapse starts from.
            if (m_collapseSpeed > 0 && m_collapseAmount >= height-1)
            {
                m_collapseAmount = height-1;
                m_collapseState = CollapseState.kCollapsed;
				if ( m_callback != null )
				{
					m_callback();
				}
            }
            else if( m_collapseSpeed < 0 && m_collapseAmount <= 0 )
            {
                m_collapseAmount = 0;
                m_collapseState = CollapseState.kCollapsed;
				if ( m_callback != null )
				{
					m_callback();
				}
            }

            // Set on every collapsing frame, including the final one, so OnFill rebuilds with the
            // new amount.
            mChanged = true;
        }
        base.OnUpdate();
    }

	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        // Both kCollapsing and kCollapsed draw the trimmed quad, so a finished collapse stays
        // collapsed until ClearCollapse.
        if (m_collapseState == CollapseState.kNormal)
        {
            base.OnFill(verts, uvs, cols);
        }
        else
        {
            Texture tex = mainTexture;
            if (tex != null)
            {
                if (mSprite == null)
                {
                    mSprite = atlas.GetSprite(spriteName);
                }

                if (mSprite == null)
                {
                    return;
                }

                mOuterUV.Set(mSprite.x, mSprite.y, mSprite.width, mSprite.height);
                mInnerUV.Set(mSprite.x + mSprite.borderLeft, mSprite.y + mSprite.borderTop,
                    mSprite.width - mSprite.borderLeft - mSprite.borderRight, mSprite.height - mSprite.borderBottom - mSprite.borderTop);

                mOuterUV = NGUIMath.ConvertToTexCoords(mOuterUV, tex.width, tex.height);
                mInnerUV = NGUIMath.ConvertToTexCoords(mInnerUV, tex.width, tex.height);

                Vector4 vectorDimensions = drawingDimensions;
                float originalUVHeight = mOuterUV.height;
                float originalDrawnHeight = vectorDimensions.w - vectorDimensions.y;

                // The bottom edge rises by the amount until it reaches the offset; after that, the
                // top edge comes down by the excess. For example, offset 10 and amount 40 raise
                // the bottom by 10 and lower the top by 30.
                if (m_collapseAmount < m_collapseOffset)
                {
                    //The drawing dimensions need to stay the same until the collapse amount is passed the collapse offset.
                    vectorDimensions.y += m_collapseAmount;
                }
                else
                {
                    vectorDimensions.y += m_collapseOffset;
                    vectorDimensions.w -= (m_collapseAmount - m_collapseOffset);
                }

                // The UV bottom moves by the same fraction of the drawn height. For example,
                // amount 40 on a quad 100 units high with a UV height of 0.25 adds 0.1.
                mOuterUV.yMin += m_collapseAmount * (originalUVHeight / originalDrawnHeight);

                CollapseFill(verts, uvs, cols, vectorDimensions);

            }
        }

    }

    protected void CollapseFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols, Vector4 v)
    {
        // Emits one quad in bottom-left, top-left, top-right, bottom-right order with matching UV
        // corners, ignoring the sprite's borders.
        Vector2 uv0 = new Vector2(mOuterUV.xMin, mOuterUV.yMin);
        Vector2 uv1 = new Vector2(mOuterUV.xMax, mOuterUV.yMax);

        verts.Add(new Vector3(v.x, v.y));
        verts.Add(new Vector3(v.x, v.w));
        verts.Add(new Vector3(v.z, v.w));
        verts.Add(new Vector3(v.z, v.y));

        uvs.Add(uv0);
        uvs.Add(new Vector2(uv0.x, uv1.y));
        uvs.Add(uv1);
        uvs.Add(new Vector2(uv1.x, uv0.y));

        Color c = color;
        c.a = finalAlpha;
        // The widget's final alpha replaces the colour's own, and the colour is premultiplied only
        // when the atlas expects it.
        Color32 uc = atlas.premultipliedAlpha ? NGUITools.ApplyPMA(c) : c;

        cols.Add(uc);
        cols.Add(uc);
        cols.Add(uc);
        cols.Add(uc);
    }
}
