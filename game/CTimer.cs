using UnityEngine;

//class keeps track of time when base time is set it will be used to determine
// if time is up
public class CTimer {
	
	float m_time;//time in float seconds
	float m_timeElapsed;//time elapsed
	bool m_running; 
	
	public CTimer() {}
	
	public float TimeSet { get { return m_time;}}
	public float TimeElapsed { get { return m_timeElapsed;}}	
	public bool Running { get { return m_running;}}
	/// <summary>
	/// Also true right after Reset when the set time is zero or negative.
	/// </summary>
	public bool IsElapsed { get { if(m_timeElapsed >= m_time) return true; else return false; } }
	/// <summary>
	/// Fraction of the set time used so far; with 4 set and 3 elapsed it is 0.75. It is not
	/// clamped, so it passes 1 when the timer overruns.
	/// </summary>
	public float Percent { get { return m_timeElapsed/m_time; } }
	
	public void Init(float timeToSetInSec) { m_time = timeToSetInSec; }

	/// <summary>
	/// Running resumes from the current elapsed time; call Reset first to count from zero.
	/// </summary>
	public void Start() { m_running = true; }//restarts timer with the same start time
	public void Update(float timeElapsed) {
		//can only update if its running
		if(m_running)
			m_timeElapsed += timeElapsed;
	}
	public void Reset() { m_running = false; m_timeElapsed = 0;  }//resets time elapsed to 0
	public void Stop() { m_running = false; }//stops timer at the time its on
}
