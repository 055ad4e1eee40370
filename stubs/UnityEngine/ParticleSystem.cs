// Stand-in for UnityEngine (Unity engine): ParticleSystem, reduced to its play state and a particle count.
// Nothing is simulated: a system plays from Play until Stop.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        bool m_Playing;
        bool m_Paused;
        int m_ParticleCount;

        public bool isPlaying => m_Playing && !m_Paused;
        public bool isPaused => m_Paused;
        public bool isStopped => !m_Playing && !m_Paused;
        public bool isEmitting => m_Playing && !m_Paused;
        public int particleCount => m_ParticleCount;

        ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        public void Play() => Play(true);

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.m_Playing = true;
                ps.m_Paused = false;
            }
        }

        public void Stop() => Stop(true);

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.m_Playing = false;
                ps.m_Paused = false;
            }
        }

        public void Pause() => Pause(true);

        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
                if (ps.m_Playing)
                    ps.m_Paused = true;
        }

        public void Clear() => Clear(true);

        public void Clear(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
                ps.m_ParticleCount = 0;
        }

        public void Emit(int count)
        {
            if (count > 0)
                m_ParticleCount += count;
        }
    }
}
