/*
 * Declares editable data types for 2D particle effects. The system type has no fields of its own.
 * The emitter type's public fields hold placement, start timing, lifetime, speed, emit shape and
 * direction, size, animation frames, color, gravity, drag and emission limits. Curve data objects
 * hold the values that change over a particle's life.
 */
using DataEditor;
using UnityEngine;

namespace EngineData
{
    public class ParticleSystemData : EditableDataObject
    {
    }
    public class ParticleEmitterData : EditableDataObject
    {
        /// <summary>
        /// Where a particle is anchored relative to its image.
        /// </summary>
        public enum Pivot
        {
            kCenter,
            kBottom
        };
        /// <summary>
        /// Area from which the emitter spawns particles.
        /// </summary>
        public enum EmitShape
        {
            kBox,
            kCone,
            kCircle,
        };
        
        public Vector2  m_pos;
        public SpriteAnimData m_particleAnim;
        public Vector2  m_startDelay;
        public Vector2  m_emitterLifetime;
        public Vector2  m_startLifetime;
        public Vector2  m_startSpeed;
        public Pivot    m_pivot;

        public EmitShape m_emitShape;
        public bool m_randDir;
        public bool m_faceDir;
        public Vector2  m_emitCone;
        public Vector3  m_emitBox;
        public Vector2  m_startSize;
        public Vector2  m_sizeOverLifeScale;
        public Vector2  m_sizeOverLifeMax;
        public AnimCurveData m_sizeOverLife;

        public Vector2   m_startFrame;
        public Vector2   m_numAnimLoops;
        public AnimCurveData m_frameOverLife;

        public ColorCurveData m_colorOverLife;
        public float    m_gravity;
        public float    m_drag;

        public int      m_maxParticles;
        public float    m_emissionRate;
   }
}
