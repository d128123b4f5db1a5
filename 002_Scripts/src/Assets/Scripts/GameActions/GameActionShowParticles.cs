/*
 * Plays a particle system at this object's position when executed, then, checked every frame,
 * stops it and marks the action finished once duration seconds have passed.
 */
using UnityEngine;

public class GameActionShowParticles : GameAction
{
    public GameObject particles;
    public int duration;
    float m_startTime = 0;

    ParticleSystem m_particleSystem;

    void Start()
    {
        particles.transform.position = this.transform.position;
        m_particleSystem = particles.GetComponent<ParticleSystem>();
        m_particleSystem.Stop(true);
    }

    void Update()
    {
        if (HasExecuted() == false)
            return;

        // Example: executed at Time.time 10 with duration 3, the particles keep playing until
        // Time.time reaches 13.
        if ((Time.time - m_startTime) < duration)
            return;

        m_particleSystem.Stop(true);

        hasFinished = true;
    }

    override public void Execute()
    {
        m_particleSystem.Play(true);
        m_startTime = Time.time;

        hasExecuted = true;
        base.Execute();
    }

    override public void Stop()
    {
        m_particleSystem.Stop();
        m_startTime = 0;

        base.Stop();
    }
}
