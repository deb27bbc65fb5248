/*
 * Plays sounds through the audio managers that the globals build, and checks volumes, pooling,
 * looping, fades, pausing and sound banks by running engine frames of set lengths. Sound and music
 * volumes come from the SVol and MVol player prefs. The constructor sets both to 1, and some tests
 * lower them before calling MakeGlobals so that the managers are made with the new values.
 * Sounding finds a playing clip by searching under the parent of the music voice's source, where
 * the pooled voices sit together.
 */
using System.Collections;
using System.Collections.Generic;
using DataEditor;
using UnityEngine;
using Xunit;

/// <summary>Sounds play through the managers that CHonorGlobals makes, from the main sound bank (clips one second long).</summary>
public class AudioTests : GameTest
{
	public AudioTests()
	{
		PlayerPrefs.SetFloat("SVol", 1f);
		PlayerPrefs.SetFloat("MVol", 1f);
	}

	static CAudioVoice Play(string soundName) { return CHonorGlobals.Singleton.PlaySound(soundName); }

	static void Frames(int count)
	{
		// Each frame lasts 0.02 s, so Frames(n) advances audio time by n × 0.02; the fade and
		// playback-time checks below count in these steps.
		for (int i = 0; i < count; i++) Engine.Frame(0.02f);
	}

	/// <summary>The pooled source now playing the clip, if any.</summary>
	static AudioSource Sounding(string clipName)
	{
		Transform voices = CAudioManager.Singleton.GetMusicVoice().AudioSource.transform.parent;
		foreach (AudioSource s in voices.gameObject.GetComponentsInChildren<AudioSource>())
			if (s.isPlaying && s.clip.name == clipName) return s;
		return null;
	}

	[Fact]
	public void VoicePoolPlaysRecyclesRunsOutAndCountsLoops()
	{
		PlayerPrefs.SetFloat("SVol", 0.5f);
		MakeGlobals();
		CAudioVoice voice = Play(HonorAudio.MINIMIZE);
		Assert.Equal(0.25f, voice.AudioSource.volume, 4);	// sound volume 0.5 x modifier 0.5 x default 1
		Assert.True(voice.AudioSource.isPlaying);
		// The MINIMIZE voice plus 63 more fill a pool of 64, and the 65th request gets null rather
		// than taking a voice already in use.
		for (int i = 1; i < 64; i++) Assert.NotNull(Play(HonorAudio.SHIP_ROLL));
		Assert.Null(Play(HonorAudio.SHIP_ROLL));

		// Clips are one second long, so after 1.1 s the first voice has finished and been
		// deactivated, which frees a voice for the alarm.
		Engine.Run(1.1f);
		Assert.False(voice.AudioSource.gameObject.activeSelf);
		CAudioVoice alarm = Play(HonorAudio.ALARM);	// plays once, then loops twice
		Assert.NotNull(alarm);
		// One play plus two loops makes the alarm last 3 s: still playing at 2.8 s, stopped by 3.2
		// s.
		Engine.Run(2.8f);
		Assert.True(alarm.AudioSource.isPlaying);
		Engine.Run(0.4f);
		Assert.False(alarm.AudioSource.isPlaying);
	}

	[Fact]
	public void MusicAndAmbientPlayOnTheirOwnVoicesAndFadeOutOnStop()
	{
		PlayerPrefs.SetFloat("MVol", 0.8f);
		MakeGlobals();
		CAudioManager am = CAudioManager.Singleton;
		CAudioVoice music = Play(HonorAudio.COMBAT_MUSIC);
		// Music always goes to the manager's single music voice, so a second music request puts
		// its clip on that same voice.
		Assert.Same(am.GetMusicVoice(), music);
		Assert.Equal(0.8f, music.AudioSource.volume, 4);
		// After 2.5 s the one-second clip is still playing, so music keeps looping.
		Engine.Run(2.5f);
		Assert.True(music.AudioSource.isPlaying);
		Assert.Same(music, Play(HonorAudio.BRIDGE_SCREEN_MUSIC));
		Assert.Equal("BridgeScreenMusic", music.AudioSource.clip.name);
		CAudioVoice ambient = Play(HonorAudio.SPACE_AMBIENCE);
		Assert.NotSame(music, ambient);
		// Ambience plays on its own voice at sound volume 1, unaffected by the 0.8 music volume.
		Assert.Equal(1f, ambient.AudioSource.volume, 4);

		am.StopMusic();
		// StopMusic fades instead of cutting: one frame takes 0.8 to 0.56, a factor of 0.7, and
		// within three more frames the music stops while the ambience plays on.
		Frames(1);
		Assert.Equal(0.56f, music.AudioSource.volume, 4);
		Frames(3);
		Assert.False(music.AudioSource.isPlaying);
		Assert.True(ambient.AudioSource.isPlaying);

		// Setting either volume property also writes it back to the player prefs.
		am.MusicVol = 0.3f;
		am.SoundVol = 0.6f;
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("MVol", 1f));
		Assert.Equal(0.6f, PlayerPrefs.GetFloat("SVol", 1f));

		// Music played at half its volume stays at half when the music volume changes.
		am.PlayMusic(new CAudioManager.CPlayParams(new AudioClip(), Vector3.zero, 0.5f, -1, 1f));
		am.MusicVol = 0.8f;
		Assert.Equal(0.4f, music.AudioSource.volume, 4);
	}

	[Fact]
	public void KillFadesOutAndRecyclesPauseHoldsAndResumes()
	{
		MakeGlobals();
		CAudioVoice idle = Play(HonorAudio.SHIP_IDLE);
		CAudioVoice roll = Play(HonorAudio.SHIP_ROLL);
		// Half a second in, both voices are playing; one frame of kill fade then takes the idle
		// volume from 1 to 0.7.
		Engine.Frame(0.5f);
		CHonorAudioManager.Singleton.KillSound(idle);
		Frames(1);
		Assert.Equal(0.7f, idle.AudioSource.volume, 4);
		// Four more frames end the fade, and the voice is deactivated and returned to the pool.
		Frames(4);
		Assert.False(idle.AudioSource.gameObject.activeSelf);

		// The roll has run 0.5 + 5 × 0.02 = 0.6 s when the pause starts; a second of paused frames
		// leaves its time at 0.6 and keeps the voice active, although its one-second clip would
		// otherwise have ended.
		CAudioManager.Singleton.PauseAllSounds();
		Engine.Run(1f);
		Assert.False(roll.AudioSource.isPlaying);
		Assert.True(roll.AudioSource.gameObject.activeSelf);
		Assert.Equal(0.6f, roll.AudioSource.time, 4);
		CAudioManager.Singleton.UnpauseAllSounds();
		// Playback resumes from 0.6, so one 0.2 s frame brings it to 0.8.
		Engine.Frame(0.2f);
		Assert.Equal(0.8f, roll.AudioSource.time, 4);
	}

	[Fact]
	public void BanksLoadFromBanksOrSharedFolderAndPlayInRange()
	{
		MakeGlobals();
		// A separate bank manager, apart from the one the globals hold; AddBank loads a bank by
		// name and gives null for one it cannot find.
		CSoundBankManager banks = new CSoundBankManager();
		banks.Init();
		CSoundBank main = banks.AddBank("MainSoundBank");
		Assert.True(main.Contains(HonorAudio.COMPONENT_LEVEL_10));
		Assert.NotNull(banks.AddBank("TestBank"));
		Assert.True(banks.GetBank("TestBank").Contains("Chime"));
		Assert.Null(banks.AddBank("NoSuchBank"));
		Assert.Null(main.Play("NoSuchSound"));

		HashSet<string> clips = new HashSet<string>();
		// EnemyExplodeBig picks one of two clips and a random pitch from 0.9 to 1.1; if the choice
		// were even, missing one clip in 30 plays would have a chance of 2 × 0.5^30, about 2 in a
		// billion.
		for (int i = 0; i < 30; i++)
		{
			CAudioVoice v = main.Play(HonorAudio.ENEMY_EXPLODE_BIG);
			Assert.Equal("EnemyExplodeBig", v.SoundName);
			Assert.InRange(v.AudioSource.pitch, 0.9f, 1.1f);
			clips.Add(v.AudioSource.clip.name);
		}
		Assert.Equal(new HashSet<string> { "EnemyExplodeBig1", "EnemyExplodeBig2" }, clips);
	}

	[Fact]
	public void SelectsFromAssetsDataAndPropsPlayThroughTheManager()
	{
		MakeGlobals();
		CPropSound prop = new GameObject("Crate").AddComponent<CPropSound>();
		prop.BreakSound = CHonorAudioManager.Singleton.m_mainSoundBank.GetSoundByName("MissileExplode");
		prop.PlaySound(CPropSound.ePropSoundType.kIdle, Vector3.zero);
		// The break sound plays at (1, 2, 3), which the test reads back from the AudioSource that
		// FindObjectOfType returns.
		prop.PlaySound(CPropSound.ePropSoundType.kBreak, new Vector3(1f, 2f, 3f));
		AudioSource played = Object.FindObjectOfType<AudioSource>();
		Assert.StartsWith("MissileExplode", played.clip.name);
		Assert.Equal(new Vector3(1f, 2f, 3f), played.transform.position);

		string json = "{\"$type\":\"EditorSoundSelect\",\"uniqueId\":\"snd1\",\"loopCount\":1,\"volumeModifer\":0.5,\"soundAssets\":"
			+ "[{\"$type\":\"DataEditor.EditableDataObjectAsset\",\"resourcename\":\"Audio/Clips/Ping.wav\"}]}";
		// The factory builds the select from the decoded table: one clip asset, one loop and
		// modifier 0.5; Play places the voice at the given point with volume 0.5 × sound volume 1.
		EditorSoundSelect select = (EditorSoundSelect)EditableDataObjectFactory.CreateObject((Hashtable)MiniJSON.jsonDecode(json), null, null, null);
		CAudioVoice voice = select.Play(new Vector3(0f, 0f, 5f));
		Assert.Equal("Ping", voice.AudioSource.clip.name);
		Assert.Equal(0.5f, voice.AudioSource.volume, 4);
		Assert.Equal(1, voice.LoopCount);
		Assert.Equal(5f, voice.AudioSource.transform.position.z);
	}

	[Fact]
	public void SoundsByNameLoopFadeInFollowListsAndSwitchOff()
	{
		MakeGlobals();
		CHonorAudioManager ham = CHonorAudioManager.Singleton;
		Assert.Equal("PrestigeCollected", Play(HonorAudio.PRESTIGE_COLLECTED).SoundName);
		Assert.Equal("ConduitUninstall", Play(HonorAudio.CONDUIT_UNINSTALL).SoundName);

		// Component level 3 plays the clip ComponentLevel03, starting at volume 0 and reaching
		// 0.01 after one frame; once removed, it has stopped playing within four frames.
		ham.AddComponentSound(3);
		AudioSource level = Sounding("ComponentLevel03");
		Assert.Equal(0f, level.volume);
		Frames(1);
		Assert.Equal(0.01f, level.volume, 4);
		ham.RemoveComponentSound(3);
		Frames(4);
		Assert.Null(Sounding("ComponentLevel03"));

		// Playing a new list keeps sounds it shares with the old one: ShipIdle keeps its source,
		// RoomGenerator, which is missing from the new list, stops, and the alarm starts.
		ham.PlaySoundArray(new List<string> { HonorAudio.SHIP_IDLE, HonorAudio.ROOM_GENERATOR });
		AudioSource idle = Sounding("ShipIdle");
		Frames(2);
		ham.PlaySoundArray(new List<string> { HonorAudio.SHIP_IDLE, HonorAudio.ALARM });
		Frames(4);
		Assert.Same(idle, Sounding("ShipIdle"));
		// Its time counts six 0.02 s frames since the first list, 2 + 4 = 0.12 s, so it was never
		// restarted.
		Assert.Equal(0.12f, idle.time, 4);
		Assert.Null(Sounding("RoomGenerator"));

		// Turning music off also silences the list's ship sound and sets MusicVol to 0; turning
		// SFX off silences the alarm and saves SVol as 0.
		ham.SetMusicEnabled(false);
		Assert.Equal(0f, idle.volume);
		Assert.Equal(0f, CAudioManager.Singleton.MusicVol);
		ham.SetSFXEnabled(false);
		Assert.Equal(0f, Sounding("Alarm").volume);
		Assert.Equal(0f, PlayerPrefs.GetFloat("SVol", 1f));
	}

	[Fact]
	public void ShutdownLetsGoOfTheMusicVoice()
	{
		MakeGlobals();
		CAudioManager am = CAudioManager.Singleton;
		AudioSource music = am.GetMusicVoice().AudioSource;
		am.Shutdown();
		// After one frame the music voice is released and its AudioSource destroyed, which music
		// == null checks through Unity's null for destroyed objects; MusicVol still saves to the
		// prefs.
		Frames(1);
		Assert.Null(am.GetMusicVoice());
		Assert.True(music == null);
		am.MusicVol = 0.3f;
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("MVol", 1f));
	}

	[Fact]
	public void ManagerWithItsVoiceTemplateSetBuildsItsVoices()
	{
		GameObject go = new GameObject("Audio");
		// The object stays inactive while the voice template is assigned, so the manager builds
		// its voices only on activation, with m_sourceObject already set.
		go.SetActive(false);
		CAudioManager am = go.AddComponent<CAudioManager>();
		am.m_sourceObject = (GameObject)Resources.Load("Audio/AudioSourceObject");
		go.SetActive(true);
		Frames(1);
		Assert.NotNull(am.GetMusicVoice());
		Assert.NotNull(am.PlaySound(new CAudioManager.CPlayParams(new AudioClip(), Vector3.zero, 1f, 0, 1f)));
	}

	[Fact]
	public void FadeStepsFromTheVolumeThePlayStartedAt()
	{
		PlayerPrefs.SetFloat("SVol", 0.5f);
		MakeGlobals();
		CAudioVoice voice = Play(HonorAudio.SHIP_IDLE);
		// Fades to 0 over 0.1 s and is checked after one 0.02 s frame.
		voice.StartFade(0f, 0.1f);
		Frames(1);
		Assert.Equal(0.45f, voice.AudioSource.volume, 4);	// 0.9 of the 0.5 it played at
	}
}
