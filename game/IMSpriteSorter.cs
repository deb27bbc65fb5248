/*
 * Keeps the auto-sorting animated sprites in a list. In LateUpdate it sorts them, marks
 * overlapping pairs that use different atlases, and assigns NGUI depths so that sprites sharing an
 * atlas get consecutive depths where the overlap order allows. The instance is set in Awake, and
 * Singleton returns null before then. Sprites clear their collision state in their own Update,
 * which Unity runs before any LateUpdate.
 */
using UnityEngine;
using System.Collections.Generic;

public class IMSpriteSorter : MonoBehaviour {

    /// <summary>
    /// A run of sprites sharing one atlas that receive consecutive depths. m_index is the run's
    /// position in the order depth ranges are handed out.
    /// </summary>
    public class IndexedList
    {
        public int m_index;
        public List<IMAnimatedSprite> m_list = new List<IMAnimatedSprite>();

        public IndexedList()
        {

        }
        public void Add(IMAnimatedSprite imas)
        {
            m_list.Add(imas);
        }
    }

    private List<IMAnimatedSprite>	    m_sprites;
    public  int                         m_startDepth;
    private int                         m_endDepth;
    /// <summary>
    /// With a step of 5, a sprite's base at depth minus one still lies above the previous sprite.
    /// </summary>
    private int                         m_stepDepth = 5;

    private static IMSpriteSorter       s_instance;
	
    private IMSpriteSorter()
    { //constructors are private ONLY in Singleton classes!
        m_sprites = new List<IMAnimatedSprite>();
    }
	
    public static IMSpriteSorter Singleton()
    {
        return s_instance;
    }

    void Awake()
    {
        s_instance = this;
    }

    public void Add(IMAnimatedSprite imAS)
    {
        m_sprites.Add(imAS);
    }
    public void Remove(IMAnimatedSprite imAS)
    {
        //Go backwards and remove all copies because we're stupid
        for (int n = m_sprites.Count - 1; n >= 0; n--)
        {
            if (m_sprites[n] == imAS)
            {
                m_sprites.RemoveAt(n);
            }
        }
    }

    public void LateUpdate()
    {
        // Order matters: collision marking relies on sorted order, and depth assignment relies on
        // the marks.
        m_sprites.Sort();
        
        CheckCollisions();
        
        UpdateDepth();
    }

    private void CheckCollisions()
    {
        for(int a = 0; a < m_sprites.Count; a++)
        {
            for (int b = a + 1; b < m_sprites.Count; b++)
            {
                // Only pairs where b comes after a, so each sprite lists the earlier sprites it
                // overlaps.
                m_sprites[a].CheckCollision(m_sprites[b]);
            }
        }
    }
    private void UpdateDepth()
    {
        int depth = m_startDepth;
        Dictionary<UIAtlas, IndexedList> atlasNums = new Dictionary<UIAtlas, IndexedList>();
        List<IndexedList> orderedLists = new List<IndexedList>();
        IndexedList curOrderedList;
        IMAnimatedSprite imas;

        bool needNewList = false;
        //Go through all of the sprites and set the ordered lists based on collisions set in their checkCollisions, if the list is already
        //hooked up (i.e. a sprite with a collision), then check for conflict is made.
        for(int n = 0; n < m_sprites.Count; n++)
        {
            needNewList = false;
            imas = m_sprites[n];
            // Overlapping sprites are grouped first, in sorted order.
            if(!imas.m_hasCollision)
            {
                continue;
            }
            if(imas.Atlas == null)
            {
                continue;
            }
            // The first overlapping sprite of an atlas starts that atlas's run. atlasNums always
            // maps an atlas to its latest run.
            if (!atlasNums.ContainsKey(imas.Atlas))
            {
                curOrderedList = new IndexedList();
                curOrderedList.Add(imas);
                atlasNums.Add(imas.Atlas, curOrderedList);
                orderedLists.Add(curOrderedList);
                imas.m_orderedList = curOrderedList;
                curOrderedList.m_index = orderedLists.Count - 1;
            }
            else
            {
                curOrderedList = atlasNums[imas.Atlas];

                foreach(IMAnimatedSprite otherImas in imas.m_collisions)
                {
                    // If an earlier sprite this one overlaps sits in a later run, joining the
                    // current run would place this sprite below it, so a new run is started for
                    // this atlas.
                    if (otherImas.m_orderedList != null && otherImas.m_orderedList.m_index > curOrderedList.m_index)
                    {
                        needNewList = true;
                        break;
                    }
                }
                
                if(needNewList == true)
                {
                    curOrderedList = new IndexedList();
                    curOrderedList.Add(imas);
                    atlasNums[imas.Atlas] = curOrderedList;
                    orderedLists.Add(curOrderedList);
                    imas.m_orderedList = curOrderedList;
                    curOrderedList.m_index = orderedLists.Count - 1;
                }
                else
                {
                    curOrderedList.Add(imas);
                    imas.m_orderedList = curOrderedList;
                }
            }
        }
        //Add the sprites without collisions to the ordered list of their atlas
        for (int n = 0; n < m_sprites.Count; n++)
        {
            // Non-overlapping sprites join their atlas's latest run, or start one if the atlas has
            // none.
            if (!m_sprites[n].m_hasCollision)
            {
                imas = m_sprites[n];
                if (imas.Atlas == null)
                {
                    continue;
                }
                if (!atlasNums.ContainsKey(imas.Atlas))
                {
                    curOrderedList = new IndexedList();
                    atlasNums.Add(imas.Atlas, curOrderedList);
                    orderedLists.Add(curOrderedList);
                    curOrderedList.m_index = orderedLists.Count - 1;
                }
                else
                {
                    curOrderedList = atlasNums[imas.Atlas];
                }
                
                curOrderedList.Add(imas);
                imas.m_orderedList = curOrderedList;
            }
        }
        for(int n = 0; n < orderedLists.Count; n++)
        {
            curOrderedList = orderedLists[n];
            for(int i = 0; i < curOrderedList.m_list.Count; i++)
            {
                // Runs get depths in creation order. For example, a start of 0 with runs [s1, s3]
                // and [s2] gives s1 0, s3 5 and s2 10.
                curOrderedList.m_list[i].Depth = depth;
                depth += m_stepDepth;
            }
        }
    }
  }
