/*
 * Plays frame animations from sprite animation data on NGUI sprites. It picks a facing row from a
 * direction vector and mirrors the other half-circle by flipping the x scale. PlayAnim sets up the
 * sprite components and atlases and shows the start frame. While playing, Update advances a
 * fractional frame each tick, counts loops, fires callbacks and recomputes a bounding box. Delta
 * animation types also draw a base sprite one depth below the main one. With auto sort on, the
 * sprite registers with the sprite sorter, which reads its box, collision list and sort keys in
 * LateUpdate and writes depths back.
 */
using UnityEngine;
using System.Collections.Generic;

public class IMAnimatedSprite : MonoBehaviour, System.IComparable<IMAnimatedSprite> 
{
    /// <summary>
    /// Axis-aligned box. The comparisons are inclusive, so boxes that only touch at an edge count
    /// as intersecting.
    /// </summary>
    public class IMAABB
    {
        public float x0, x1, y0, y1;
        public IMAABB()
        {
        }
        public bool Intersect(IMAABB other)
        {
            return x0 <= other.x1 && x1 >= other.x0 && y0 <= other.y1 && y1 >= other.y0;
        }
        /// <summary>
        /// Centers the box on the x and y of pos, using the frame's sprite-data width and height
        /// and ignoring scale. For example, a 40x20 frame at (100, 50) spans x 80 to 120 and y 40
        /// to 60.
        /// </summary>
        public void Update(Vector4 pos, UISpriteData spriteData)
        {
            x0 = pos.x - spriteData.width * 0.5f;
            x1 = pos.x + spriteData.width * 0.5f;
            y0 = pos.y - spriteData.height * 0.5f;
            y1 = pos.y + spriteData.height * 0.5f;
        }
    }
    public delegate void AnimationPlayEvent();

    private const float c_piOver2 = Mathf.PI*0.5f;
    private const float c_2pi = Mathf.PI*2f;
    /// <summary>
    /// Radians subtracted from the facing angle, applied only to animations with exactly five
    /// facings.
    /// </summary>
    public static float PROJECT_ANGLE_ADJUST = 0f;
    
    public Color m_initialColor = Color.white;
    /// <summary>
    /// Multiplier applied to the pixel-perfect frame size each time a frame is set.
    /// </summary>
    private Vector2 m_scale = Vector2.one;
    public Vector2 m_facingDir = Vector2.up;
    /// <summary>
    /// Signed playback multiplier. Zero means stopped, which makes Update return early; a negative
    /// value plays frames backwards.
    /// </summary>
    private float m_animRate;
    /// <summary>
    /// Fractional playback position within one facing; its integer part is the frame shown.
    /// </summary>
    [HideInInspector]
    public float m_currentFrame;
    /// <summary>
    /// Wraps counted since the last PlayAnim; pinned at the loop total once a finite animation
    /// finishes.
    /// </summary>
    [HideInInspector]
    public int m_loopCount;
    [HideInInspector]
    public bool visible = true;

    [HideInInspector]
    public bool Playing
    {
        get
        {
            // An endless animation plays until stopped; a finite animation stops with the count
            // pinned at its loop total, so this reads false after completion.
            return m_animData != null && (m_animData.m_numLoops == 0 || m_loopCount < m_animData.m_numLoops);
        }
    }

    public Vector2 Scale
    {
        get
        {
            return m_scale;
        }
        set
        {
            // Derived from m_baseSize, the pixel-perfect size recorded by SetFrame. For example, a
            // 64x32 frame at scale (1.5, 0.5) becomes 96x16.
            m_scale = value;
            m_sprite.width = Mathf.RoundToInt(m_scale.x * m_baseSize.x);
            m_sprite.height = Mathf.RoundToInt(m_scale.y * m_baseSize.y);
        }
    }

    /// <summary>
    /// AABB information can be accessed by the managing system when auto sort is true
    /// </summary>
    [HideInInspector]
    public bool			        m_hasCollision;
    private Vector2             m_baseSize;
    /// <summary>
    /// m_frameNum is the integer frame after the last Update, and m_prevFrameNum is its value
    /// before that Update; NewFrame compares the two.
    /// </summary>
    private int                 m_frameNum = 0;
    private int                 m_prevFrameNum = 0;
    /// <summary>
    /// Holds an AlignBottom request made before a sprite exists, so that PlayAnim can apply it
    /// after SetupSprites.
    /// </summary>
    private bool                m_alignBottom;
    private bool				m_autoSort = false;
    /// <summary>
    /// Whether this instance is in the sorter's list. Every add and remove checks it, so the sorter
    /// never receives the same sprite twice from here.
    /// </summary>
    private bool				m_sorted;
    /// <summary>
    /// Depth given to a UISprite that SetupSprites creates; the base sprite gets one less.
    /// </summary>
    public int				    m_depth;

    private EngineData.SpriteAnimData	m_animData;
    private UISprite            m_sprite;
    private UISprite            m_baseSprite;
    /// <summary>
    /// Facing row chosen by UpdateFacing after mirroring.
    /// </summary>
    private int                 m_animFacing;

    /// <summary>
    /// Frame data last set by SetFrame. The base pair is set only for the delta animation types.
    /// StopAnim clears all four.
    /// </summary>
    private EngineData.AtlasSpriteData  m_currentFrameData;
    private UISpriteData                m_currentUiSpriteData;
    private EngineData.AtlasSpriteData  m_currentBaseFrameData;
    private UISpriteData                m_currentUiBaseSpriteData;

    /// <summary>
    /// Cached from the sprite in Update; OnScreen needs it.
    /// </summary>
    private UIPanel				m_panel;

    /// <summary>
    /// True only during the Update in which SetFrame showed a new frame.
    /// </summary>
    [HideInInspector]
    public bool		 			m_frameUpdated = false;
    private IMAABB			    m_AABB;
    [HideInInspector]
    public List<IMAnimatedSprite> m_collisions;
    /// <summary>
    /// Depth group assigned by the sorter; Update clears it each frame.
    /// </summary>
    public IMSpriteSorter.IndexedList m_orderedList;
    /// <summary>
    /// Primary key in CompareTo.
    /// </summary>
    [HideInInspector]
    public float                  m_sortDepth;

	/// <summary>
	/// Guards Init so that the AutoSort setter and Awake create the box and collision list only
	/// once.
	/// </summary>
	private bool                m_initialized;

	/// <summary>
	/// The looped callback fires on every wrap, including the final one. The complete callback
	/// fires at the end of Update, after all other state for that frame is set.
	/// </summary>
	public AnimationPlayEvent	AnimationCompleteCB{get;set;}
	public AnimationPlayEvent	AnimationLoopedCB{get;set;}

    public bool AutoSort
    {
        get
        {
            return m_autoSort;
        }
        set
        {
            // Init runs first because this setter can run before Awake, and the sorter's collision
            // pass needs the box and list that Init creates.
            Init();

            m_autoSort = value;
            if (value && !m_sorted)
            {
                IMSpriteSorter.Singleton().Add(this);
                m_sorted = true;
            }
            else if (!value && m_sorted)
            {
                IMSpriteSorter.Singleton().Remove(this);
                m_sorted = false;
            }
        }
    }
    public UISprite Sprite
    {
        get
        {
            // Lazily fetches the component. The accessors below don't, so they return defaults
            // until m_sprite has been assigned.
            if(m_sprite == null)
            {
                m_sprite = GetComponent<UISprite>();
            }
            return m_sprite;
        }
    }
    public UIAtlas Atlas 
	{
		get
		{
			if(m_sprite == null)
			{
				return null;
			}
			return m_sprite.atlas;
		}
	}
	public Color color 
	{
		get
		{
			if(m_sprite == null)
			{
				return Color.white;
			}
			return m_sprite.color;
		}
		set
		{
			if(m_sprite != null)
			{
				m_sprite.color = value; 
			}
		}	
	}
	public int Depth
	{
		get
		{
			if(m_sprite == null)
			{
				return 0;
			}
            return m_sprite.depth;
		}
		set
		{
            // The base sprite always sits one below, so it draws underneath the main sprite.
            m_sprite.depth = value;
            if (m_baseSprite != null)
            {
                m_baseSprite.depth = value - 1;
            }
		}
    }

    /// <summary>
    /// True only after the Update that moved onto frameNum. For example, if the sprite went from
    /// frame 3 to 4, NewFrame(4) is true until the next Update copies 4 into m_prevFrameNum.
    /// </summary>
    public bool NewFrame(int frameNum)
    {
        return m_frameNum == frameNum && m_prevFrameNum != frameNum;
    }
    public int numFrames
    {
        get
        {
            if(m_animData == null)
            {
                return 0;
            }
            return m_animData.numFramesPerFacing;
        }
    }
    public int numFacings
    {
        get
        {
            if(m_animData == null)
            {
                return 0;
            }
            return m_animData.m_numFacings;
        }
    }
    public bool isLooping
    {
        get
        {
            if(m_animData == null)
            {
                return false;
            }
            // Zero loops in the data means the animation repeats endlessly.
            return m_animData.m_numLoops == 0;
        }
    }
    public bool IsPlayingAnim(EngineData.SpriteAnimData sad)
    {
        return m_animData == sad;
    }
	
    /// <summary>
    /// Atan2 with x and y swapped measures clockwise from up, and negative results wrap into 0 to
    /// 2π. (0,1) gives 0, (1,0) gives π/2 and (-1,0) gives 3π/2.
    /// </summary>
    private float Angle(Vector2 dir)
    {
        float angle = 0.0f;

        angle = Mathf.Atan2(dir.x, dir.y);
        if (angle < 0)
        {
            angle = c_2pi + angle;
        }

        return angle;
    }
    /// <summary>
    /// Same as above, but adjust is subtracted before the single wrap.
    /// </summary>
    private float Angle(Vector2 dir, float adjust)
    {
        float angle = 0.0f;

        angle = Mathf.Atan2(dir.x, dir.y);
        angle -= adjust;
        if (angle < 0)
        {
            angle = c_2pi + angle;
        }

        return angle;
    }

    /// <summary>
    /// The art covers the half-circle from up clockwise to down, with the facings evenly spaced.
    /// Directions on the left half reuse a mirrored row by setting x scale to -1. This replaces
    /// transform.localScale entirely.
    /// </summary>
    private void UpdateFacing()
    {
        int facings = m_animData.m_numFacings;
        float angle;
        if (facings == 5)
        {
            angle = Angle(m_facingDir, PROJECT_ANGLE_ADJUST);
        }
        else
        {
            angle = Angle(m_facingDir);
        }
        // Number of sectors round the full circle; 5 facings give 8.
        int numAngles = ((facings-1)*2);

        Vector3 scale = Vector3.one;
        // With one facing, the only choice is whether to mirror; any angle past π points left.
        if (facings == 1)
        {
            m_animFacing = 0;
            if (angle > Mathf.PI)
            {
                scale.x = -1;
            }
        }
        else
        {
            // With 5 facings each sector is π/4. A left-pointing direction at 3π/2 gives 6, which
            // is past row 4, so x is flipped and the row becomes 8 - 6 = 2. An angle just under 2π
            // rounds to 8 and wraps to row 0.
            angle /= (Mathf.PI / (float)(facings-1));

            int index = Mathf.RoundToInt(angle);
            if(index > (numAngles - 1))
            {
               index = 0;
            }

            m_animFacing = index;
            if(index  > (facings - 1))
            {
                scale.x = -scale.x;
                m_animFacing = ((facings - 1)*2) - index;
            }
        }
		
        transform.localScale = scale;
    }
    /// <summary>
    /// Switches the pivot to bottom while keeping the transform at its previous local position.
    /// </summary>
    public void AlignBottom()
    {
        m_alignBottom = true;
        if(m_sprite != null)
        {
            Vector3 origin = m_sprite.cachedTransform.localPosition;
            m_sprite.pivot = UIWidget.Pivot.Bottom;
            m_sprite.cachedTransform.localPosition = origin;
            m_alignBottom = false;
        }
    }
    /// <summary>
    /// Treats local position as screen pixels with the origin at the screen center. The box uses
    /// the frame's original size minus its padding, and the base frame for delta types. For
    /// example, a left edge at 450 lies past half of an 800-pixel width, so the sprite counts as
    /// off-screen.
    /// </summary>
    public bool OnScreen()
    {
        if (m_sprite == null || m_panel == null || m_animData == null)
            return false;

        // A soft-clipped panel counts as visible without the bounds test.
        if (m_panel.clipping == UIDrawCall.Clipping.SoftClip)
            return true;

        if (m_sprite.alpha < .001f)
            return false;

        EngineData.AtlasSpriteData currentFrameData = m_currentFrameData;
        UISpriteData sd = m_currentUiSpriteData;
        if (m_animData.m_animType != EngineData.SpriteAnimData.AnimType.kNormal)
        {
            currentFrameData = m_currentBaseFrameData;
            sd = m_currentUiBaseSpriteData;
        }

        // y is the top edge and y2 the bottom, hence the swapped comparisons below.
        float x = transform.localPosition.x - currentFrameData.m_originalWidth * .5f + sd.paddingLeft;
        float x2 = transform.localPosition.x + currentFrameData.m_originalWidth * .5f - sd.paddingRight;
        float y = transform.localPosition.y + currentFrameData.m_originalHeight * .5f - sd.paddingTop;
        float y2 = transform.localPosition.y - currentFrameData.m_originalHeight * .5f + sd.paddingBottom;

        if (x > Screen.width * .5f)
            return false;
        if (x2 < -Screen.width * .5f)
            return false;
        if (y2 > Screen.height * .5f)
            return false;
        if (y < -Screen.height * .5f)
            return false;

        return true;
    }
    private void SetVisibility()
    {
    }
    void Awake()
    {
        Init();
    }

	/// <summary>
	/// Start and OnEnable both register when auto sort is on; m_sorted stops the second one from
	/// adding a duplicate.
	/// </summary>
	void Start()
	{
		if (m_autoSort && !m_sorted)
		{
			IMSpriteSorter.Singleton().Add(this);
			m_sorted = true;
		}
	}

	private void Init()
	{
		if (m_initialized)
            return;

        m_AABB = new IMAABB();
        m_collisions = new List<IMAnimatedSprite>();
        
		m_initialized = true;
	}

    void OnEnable()
    {
        if (m_autoSort && !m_sorted)
        {
            IMSpriteSorter.Singleton().Add(this);
            m_sorted = true;
        }
    }
    /// <summary>
    /// Leaves m_autoSort set, so OnEnable registers again.
    /// </summary>
    private void OnDisable()
    {
        if (m_autoSort && m_sorted)
        {
            IMSpriteSorter.Singleton().Remove(this);
            m_sorted = false;
        }
    }
    private void OnApplicationQuit()
    {
        // Goes through the setter so the sorter's list is emptied of this sprite.
        AutoSort = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Recorded before any early return, so NewFrame reads false whenever Update didn't
        // advance.
        m_prevFrameNum = m_frameNum;
        if(m_sprite == null)
        {
            return;
        }
        m_frameUpdated = false;
        if (m_sprite.panel != null)
        {
            m_panel = m_sprite.panel;
        }

        // Stopped or finished: no frame advance, and no box or collision reset.
        if (m_animRate == 0f)
        {
            SetVisibility();
            return;
        }

        // For example, frame 9.8 of 10, rate 1, delta 0.05 and frame rate 12 gives 10.4. That
        // wraps to 0.4 plus the lead-in frames, so with 2 lead-in frames playback resumes at 2.4.
        float currentFrame = m_currentFrame + m_animRate * TickManager.deltaTimeAnim * m_animData.m_frameRate;
        bool loop = false;
        if (m_animRate > 0 && currentFrame >= m_animData.numFramesPerFacing)
        {
            loop = true;
            currentFrame -= m_animData.numFramesPerFacing;
            currentFrame += m_animData.m_leadInFrames;
        }
        else if (m_animRate < 0 && currentFrame < 0)
        {
            // Going backwards below zero counts as a loop. Repeat below wraps -0.3 to 9.7 of 10,
            // with no lead-in adjustment.
            loop = true;
        }

		bool complete = false;
        // Keeps the position within 0 up to the frame count.
        currentFrame = Mathf.Repeat(currentFrame, m_animData.numFramesPerFacing);
        int frameNum = (int)currentFrame;

        // Loop counting and callbacks happen only when the integer frame changes, so ticks spent
        // inside one frame trigger nothing.
        if (frameNum != (int)m_currentFrame)
        {
			bool setSpriteFrame = true;
			if(loop)
			{
				if(AnimationLoopedCB != null)
				{
					AnimationLoopedCB();
				}
				m_loopCount++;
				// A finite animation stops here. The rate goes to zero and the old position is
				// kept, so the last shown frame stays on screen.
				if(m_animData.m_numLoops > 0 && m_loopCount >= m_animData.m_numLoops)
				{
					m_loopCount = m_animData.m_numLoops;
					setSpriteFrame = false;
					m_animRate = 0f;
					currentFrame = m_currentFrame;
					complete = true;
				}
			}
			
            if (setSpriteFrame)
            {
                SetFrame(frameNum);
                m_frameUpdated = true;
            }
        }

        m_currentFrame = currentFrame; 

        SetVisibility();
        
        m_frameNum = (int)m_currentFrame;

        UISpriteData currentUiSpriteData = m_currentUiSpriteData;

        // Delta types size the box from the base frame.
        if(m_animData.m_animType != EngineData.SpriteAnimData.AnimType.kNormal)
        {
            currentUiSpriteData = m_currentUiBaseSpriteData;
        }
        // World position, converted to Vector4 for the box.
        m_AABB.Update(transform.position, currentUiSpriteData);
        // Cleared here because the sorter's LateUpdate runs after every Update and fills them
        // again.
        m_collisions.Clear();
        m_orderedList = null;
        m_hasCollision = false;
        
		if(complete && AnimationCompleteCB != null)
		{
			AnimationCompleteCB();		
		}
	}
    /// <summary>
    /// Fits a box collider to the visible part of the current frame. The center starts at half the
    /// padding difference, so 4 pixels of left padding and none on the right moves it 2 to the
    /// right. It then shifts by half the sprite size away from the pivot edge. Does nothing until a
    /// frame has been set.
    /// </summary>
    public void SetBoxCollision(BoxCollider box)
    {
        if(m_currentUiSpriteData == null)
        {
            return;
        }

        float height = m_sprite.height;
        float width = m_sprite.width;
        UISpriteData currentUiSpriteData = m_currentUiSpriteData;

        if(m_animData.m_animType != EngineData.SpriteAnimData.AnimType.kNormal)
        {
            height = m_baseSprite.height;
            width = m_baseSprite.width;
            currentUiSpriteData = m_currentUiBaseSpriteData;
        }

        Vector3 center = new Vector3((currentUiSpriteData.paddingLeft - currentUiSpriteData.paddingRight) * 0.5f, (currentUiSpriteData.paddingBottom - currentUiSpriteData.paddingTop) * 0.5f, 0.0f);

        switch(m_sprite.pivot)
        {
            case UIWidget.Pivot.BottomLeft:
            case UIWidget.Pivot.Bottom:
            case UIWidget.Pivot.BottomRight:
                center.y += height * 0.5f;
                break;
            case UIWidget.Pivot.TopLeft:
            case UIWidget.Pivot.Top:
            case UIWidget.Pivot.TopRight:
                center.y -=  height * 0.5f;
                break;
        }
        switch(m_sprite.pivot)
        {
            case UIWidget.Pivot.TopLeft:
            case UIWidget.Pivot.Left:
            case UIWidget.Pivot.BottomLeft:
                center.x +=  width * 0.5f;
                break;
            case UIWidget.Pivot.TopRight:
            case UIWidget.Pivot.Right:
            case UIWidget.Pivot.BottomRight:
                center.x -= width * 0.5f;
                break;
        }
        box.center = center;
        // The size comes from the sprite data, not from the scaled widget size.
        box.size = new Vector3(currentUiSpriteData.width, currentUiSpriteData.height, 0.0f);
    }
    /// <summary>
    /// Reuses the first UISprite on the object or adds one. The base sprite is a further UISprite
    /// added here, enabled only for the delta types.
    /// </summary>
    private void SetupSprites()
    {
        m_sprite = gameObject.GetComponent<UISprite>();
        if (m_sprite == null)
        {
            m_sprite = gameObject.AddComponent<UISprite>();
            m_sprite.depth = m_depth;
        }
        if (m_baseSprite == null)
        {
            m_baseSprite = gameObject.AddComponent<UISprite>();
            m_baseSprite.depth = m_depth-1;
        }

        if (m_animData.m_animType != EngineData.SpriteAnimData.AnimType.kNormal)
        {
            m_baseSprite.enabled = true;
        }
        else
        {
            m_baseSprite.enabled = false;
        }
    }
    /// <summary>
    /// Resets playback state before SetupSprites, which reads m_animData to enable or disable the
    /// base sprite.
    /// </summary>
    private void PlayAnim(EngineData.SpriteAnimData spriteAnimData, float rateMultiplier, float startFrame, Vector2 facingDir)
    {
		m_currentFrame = startFrame;
        m_animData = spriteAnimData;
        m_animRate = rateMultiplier;
		m_facingDir = facingDir;
		m_frameNum = (int)startFrame;
		m_loopCount = 0;

        SetupSprites();

        color = m_initialColor;
        if (m_alignBottom)
        {
            AlignBottom();
        }

        UIAtlas spriteAtlas = m_animData.textureAtlasData.nguiAtlas;

        // Delta-from-first-frame draws its base from its own atlas; delta-from-base draws it from
        // the base animation's atlas.
        if(m_animData.m_animType == EngineData.SpriteAnimData.AnimType.kDeltaFromFirstFrame)
        {
            m_baseSprite.atlas = spriteAtlas;
        }
        else if(m_animData.m_animType == EngineData.SpriteAnimData.AnimType.kDeltaFromBase)
        {
            UIAtlas baseAtlas = m_animData.m_baseAnim.textureAtlasData.nguiAtlas;
            m_baseSprite.atlas = baseAtlas;
        }

        m_sprite.atlas = spriteAtlas;

        // Runs after the atlases are assigned, since it selects sprites within them.
        SetFrame((int)startFrame);

        ShowSprite(true);
    }
    /// <summary>
    /// Clearing m_animData and the rate makes Playing false and makes Update return before
    /// advancing.
    /// </summary>
    public void StopAnim()
    {
        if(m_sprite != null)
        {
            m_sprite.SetAtlasSprite(null);
        }
        if(m_baseSprite != null)
        {
            m_baseSprite.SetAtlasSprite(null);
        }
        m_currentFrame = 0.0f;
        m_animData = null;
        m_animRate = 0f;
        m_currentUiSpriteData = null;
        m_currentFrameData = null;
        m_currentUiBaseSpriteData = null;
        m_currentBaseFrameData = null;
        ShowSprite(false);
    }
    public void SetFrame(int frameNum)
    {
        // Facing is recomputed on every frame change, so a new m_facingDir takes effect at the
        // next frame.
        UpdateFacing();

        int myFacing = m_animFacing;

        // Folds a row past the last facing back into range; with 5 facings, row 6 becomes 2.
        if(myFacing >= m_animData.m_numFacings)
        {
            int facingStart = m_animData.m_numFacings-1;
            myFacing = (facingStart*2) - myFacing;
        }

        // Frames are stored facing by facing. With 8 frames per facing, facing 2 and frame 3 give
        // index 19.
        int index = myFacing*m_animData.numFramesPerFacing + frameNum;

        m_currentUiSpriteData = m_animData.GetuiSpriteData(index);
        m_sprite.SetAtlasSprite(m_currentUiSpriteData);
        m_currentFrameData = m_animData.GetFrame(index);
        
        // Restores the native size, records it as the base size, then reapplies the scale.
        m_sprite.MakePixelPerfect();

        m_baseSize.x = m_sprite.width;
        m_baseSize.y = m_sprite.height;
        m_sprite.width = Mathf.RoundToInt(m_scale.x * m_baseSize.x);
        m_sprite.height = Mathf.RoundToInt(m_scale.y * m_baseSize.y);
    
        // The base sprite shows the first frame of the same facing.
        if(m_animData.m_animType == EngineData.SpriteAnimData.AnimType.kDeltaFromFirstFrame)
        {
            int baseFrame = myFacing*m_animData.numFramesPerFacing;
            m_currentUiBaseSpriteData = m_animData.GetuiSpriteData(baseFrame);
            m_baseSprite.SetAtlasSprite(m_currentUiBaseSpriteData);
            m_currentBaseFrameData = m_animData.GetFrame(baseFrame);
            m_baseSprite.MakePixelPerfect();
        }
        else if(m_animData.m_animType == EngineData.SpriteAnimData.AnimType.kDeltaFromBase)
        {
            int baseFrame = myFacing*m_animData.m_baseAnim.numFramesPerFacing;
            m_currentUiBaseSpriteData = m_animData.m_baseAnim.GetuiSpriteData(baseFrame);
            m_baseSprite.SetAtlasSprite(m_currentUiBaseSpriteData);
            m_currentBaseFrameData = m_animData.m_baseAnim.GetFrame(baseFrame);
            m_baseSprite.MakePixelPerfect();
        }
        // On frame 0 the main sprite is hidden, because the base already shows that frame.
        if(m_animData.m_animType == EngineData.SpriteAnimData.AnimType.kDeltaFromFirstFrame)
        {
            if(frameNum == 0 && m_sprite.enabled == true)
            {
                m_sprite.enabled = false;
            }
            else if(m_sprite.enabled == false)
            {
                m_sprite.enabled = true;
            }
        }
    }
    /// <summary>
    /// Creates a missing base sprite. When showing, the base is enabled only for delta types or
    /// when no animation is set.
    /// </summary>
    public void ShowSprite(bool show)
    {
        if(m_sprite == null)
        {
            m_sprite = gameObject.GetComponent<UISprite>();
        }
        if(m_baseSprite == null)
        {
            m_baseSprite = gameObject.AddComponent<UISprite>();
        }

        if (m_sprite != null)
        {
            m_sprite.enabled = show;
        }
        if (m_baseSprite != null)
        {
            if(!show || m_animData == null)
            {
                m_baseSprite.enabled = show;
            }
            else if(m_animData.m_animType != EngineData.SpriteAnimData.AnimType.kNormal)
            {
                m_baseSprite.enabled = show;
            }
        }
    }
	

	/// <summary>
	/// A negative rate starts just below the frame count, so the integer frame is the last one and
	/// playback runs backwards.
	/// </summary>
	public void PlayAnim(EngineData.SpriteAnimData spriteAnimData, float rateMultiplier)
	{
		if(rateMultiplier >= 0f)
		{
			PlayAnim(spriteAnimData, rateMultiplier, 0f, Vector2.up);
		}
		else
		{
			PlayAnim(spriteAnimData, rateMultiplier, spriteAnimData.numFramesPerFacing-0.0001f, Vector2.up);
		}		
	}
	public void PlayAnimWithFacing(EngineData.SpriteAnimData spriteAnimData, Vector2 facingDir, float rateMultiplier)
	{
		if(rateMultiplier >= 0f)
		{
			PlayAnim(spriteAnimData, rateMultiplier, 0f, facingDir);
		}
		else
		{
			PlayAnim(spriteAnimData, rateMultiplier, spriteAnimData.numFramesPerFacing-0.0001f, facingDir);
		}		
	}
	public void PlayAnimWithFacing(EngineData.SpriteAnimData spriteAnimData, Vector2 facingDir, float rateMultiplier, float startFrame)
	{
		PlayAnim(spriteAnimData, rateMultiplier, startFrame, facingDir);		
	}
	public void PlayAnimWithFacingRandomStartFrame(EngineData.SpriteAnimData spriteAnimData, Vector2 facingDir, float rateMultiplier)
	{
		// Uniform fractional start anywhere in the first facing's frame range.
		float startFrame = Random.Range(0f, spriteAnimData.numFramesPerFacing-0.0001f);
		
		PlayAnim(spriteAnimData, rateMultiplier, startFrame, facingDir);		
	}
	
    /// <summary>
    /// Orders by sort depth, then by widget depth. If either sprite is missing, the two compare
    /// equal once the sort depths tie.
    /// </summary>
    public int CompareTo(IMAnimatedSprite other)
    {
        if (m_sortDepth < other.m_sortDepth)
        {
            return -1;
        }
        else if (m_sortDepth > other.m_sortDepth)
        {
            return 1;
        }

        if (m_sprite == null || other.m_sprite == null)
        {
            return 0;
        }

        if (m_sprite.depth < other.m_sprite.depth)
        {
            return -1;
        }
        else if (m_sprite.depth > other.m_sprite.depth)
        {
            return 1;
        }

        return 0;
    }
    public void CheckCollision(IMAnimatedSprite other)
    {
        // Only sprites with different atlases are tested for overlap.
        if(Atlas == other.Atlas)
        {
            // Don't need to sort if it uses the same atlases
            return;
        }

        if (m_AABB != null && other.m_AABB != null && m_AABB.Intersect(other.m_AABB))
        {
            // Only the other sprite records this one; the sorter always passes the later sprite in
            // sorted order as other.
            other.m_collisions.Add(this);
            other.m_hasCollision = true;
            m_hasCollision = true;
        }
    }
}
