/*
 * Runs the game's tick counter in one of two modes: in lockstep mode FixedUpdate works out how
 * many ticks should have passed since the last reset and calls the registered handler once for
 * each missing tick, while otherwise Update calls it once per frame. The static accessors read the
 * single instance stored by Awake. Pausing stops ticks and game delta time, while animation delta
 * time can be paused on its own.
 */
using UnityEngine;

public class TickManager : MonoBehaviour
{
	private int       m_lastTickProcessed;
	private float     m_startFixedTime;
	private float     m_startTime;
	public  bool      m_lockstepGame; // if this is a 1v1 game - forces all clients to be in lockstep
	private float 	  m_tickRate;
	private bool      m_paused;
	private bool      m_pausedAnim;
	private float 	  m_elapsedTime;
	[HideInInspector]
	public  int       m_ticksPerSecond = 30;
	private float     m_deltaTime;
	private float     m_deltaTimeAnim;
	
	public static TickManager s_tickManager;
	
	public delegate void ProcessTickDelegate(int tickNum);
	private ProcessTickDelegate m_processDelegate;
	
	public static float deltaTime
	{
		get { return s_tickManager.m_deltaTime; }
	}

	public static float deltaTimeAnim
	{
		get { return s_tickManager.m_deltaTimeAnim; }
	}

	public static int TimeInTicks
	{
		get { return s_tickManager.m_lastTickProcessed; }
	}

	public static float TimeInSeconds
	{
		get { return s_tickManager.m_elapsedTime; }
	}

	public static FixedInt TimeInSecondsFixed
	{
		get 
		{ 
			FixedInt seconds = FixedInt.FromInt(s_tickManager.m_lastTickProcessed);
			// For example, 45 processed ticks at 30 per second gives 1.5 seconds.
			seconds /= s_tickManager.m_ticksPerSecond;
			return seconds;
		}
	}

	public static int SecondsToTicks( int seconds )
	{
		return s_tickManager._SecondsToTicks(seconds);
	}	
	
	private int _SecondsToTicks( int seconds )
	{
		return seconds * m_ticksPerSecond;
	}	

	public static int SecondsToTicks(float seconds)
	{
		return s_tickManager._SecondsToTicks(seconds);
	}
	
	private int _SecondsToTicks(float seconds)
	{
		// Rounds down, so 1.99 seconds at 30 per second gives 59 ticks, not 60.
		return Mathf.FloorToInt(seconds * m_ticksPerSecond);
	}

	public static int SecondsToTicks(FixedInt seconds)
	{
		return s_tickManager._SecondsToTicks(seconds);
	}

	private int _SecondsToTicks(FixedInt seconds)
	{
		seconds.fi *= m_ticksPerSecond;
		return seconds.ToInt();
	}

	public static float TicksToSeconds( int ticks )
	{
		return s_tickManager._TicksToSeconds(ticks);
	}	

	private float _TicksToSeconds( int ticks )
	{
		// m_tickRate is set only in Awake, so a later change to m_ticksPerSecond does not reach
		// this conversion.
		return ticks * m_tickRate;
	}	
	
	public bool Paused
	{
		get {return m_paused;}
	}

	public bool PausedAnim
	{
		get { return m_pausedAnim; }
	}

	public void Pause()
	{
		m_paused = true;
		m_pausedAnim = true;
	}

	public void Unpause()
	{
		m_paused = false;
		m_pausedAnim = false;
	}

	public void PauseAnim()
	{
		m_pausedAnim = true;
	}

	public void UnpauseAnim()
	{
		m_pausedAnim = false;
	}

	
	// resets ticks, starts at 0. 
	public void ResetTicks()
	{
		m_lastTickProcessed = 0;
		m_startFixedTime = Time.fixedTime;
		m_elapsedTime = 0;
	}	
	
	public void SetTickHandler(ProcessTickDelegate tickDelegate)
	{
		m_processDelegate = tickDelegate;
	}
	
	void Awake()
	{
		// The first instance wins and any later one destroys its own object.
		if( s_tickManager != null && s_tickManager != this )
		{
			// kill this
			GameObject.Destroy(gameObject);
			return;
		}
		else
		{
			s_tickManager = this;	
		}
		m_tickRate = 1.0f / m_ticksPerSecond;
	}	
	
	void Start ()
	{
		ResetTicks();
	}
	
	void FixedUpdate ()
	{
		if(m_lockstepGame == false)
		{
			return;
		}
		
		if(m_paused)
		{
			// Moving the start forward by each paused step keeps paused time out of elapsed, so
			// unpausing does not set off a burst of catch-up ticks.
			m_startFixedTime += Time.fixedDeltaTime;
		}
		else
		{
			float elapsed = Time.fixedTime - m_startFixedTime;
			
			// caluculate ticks
			int tickcount = Mathf.FloorToInt( elapsed * m_ticksPerSecond );
			
			// process ticks
			while(m_lastTickProcessed < tickcount  && m_processDelegate != null)
			{
				m_processDelegate(m_lastTickProcessed);
				m_lastTickProcessed++;
			}
		}
	}
	
	void Update()
	{	
		if (m_pausedAnim)
		{
			m_deltaTimeAnim = 0f;
		}
		else
		{
			m_deltaTimeAnim = Time.deltaTime;
		}

		// Animation delta was already updated above, so animations can keep moving while game time
		// is paused.
		if(m_paused)
		{
			m_deltaTime = 0.0f;
			return;
		}

		m_deltaTime = Time.deltaTime;
		m_elapsedTime += m_deltaTime;
		
		if(m_lockstepGame)
		{
			return;
		}
		
		if (m_processDelegate != null)
		{
			// The handler receives the current tick number, and the counter advances afterward.
			m_processDelegate(m_lastTickProcessed++);
		}		
	}	
}
