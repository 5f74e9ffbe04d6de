/*
 * Drives AudioController only through bus messages. Effects play on AudioSource copies taken from
 * its ObjectSpawnPool and are counted by SpawnCount, while music plays on the controller's own
 * AudioSource. The second test destroys and rebuilds the player to show that mute choices outlive
 * it.
 */
using UnityEngine;
using Xunit;

public class AudioTests
{
	// The sound player with its pool and the AudioSource prefab the game ships under Audios/.
	static AudioController Player()
	{
		// The prefab is registered under its resource path before the controller is built.
		var source = Host.CreatePrefab("AudioSource");
		source.AddComponent<AudioSource>();
		Host.RegisterResource("Audios/AudioSource", source);
		return MiscRig.Build<AudioController>(null, false, typeof(ObjectSpawnPool));
	}

	static AudioSource Music(AudioController audio) => audio.GetComponent<AudioSource>();

	[Fact]
	public void EffectsPlayThroughThePoolUpToTheLimitForcedOnesAlways()
	{
		World.Reset();
		var pool = Player().GetComponent<ObjectSpawnPool>();
		// Fifteen clicks in one frame yield only ten live sources, the limit this test checks.
		for (int i = 0; i < 15; i++) MiscRig.Send(MessageID.Audio_PlayFX, Audio.FX_Click);
		Host.Frame();
		Host.Frame();
		Assert.Equal(10, pool.SpawnCount);

		// At the limit only one of these two spawns, taking the count from 10 to 11.
		MiscRig.Send(MessageID.Audio_PlayFX, Audio.FX_GameClear);
		MiscRig.Send(MessageID.Audio_PlayFX, Audio.FX_Wall_Hit);
		Host.Frame();
		Host.Frame();
		Assert.Equal(11, pool.SpawnCount);

		// Blank clips last no time: each source goes back to the pool 0.2 s later.
		Host.Run(0.3f);
		Assert.Equal(0, pool.SpawnCount);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void MusicSwitchesAndMuteIsKeptAndApplied()
	{
		World.Reset();
		var audio = Player();
		MiscRig.Send(MessageID.Audio_PlayBGM, Audio.BGM_Main);
		Host.Run(0.1f);
		Assert.Equal("BGM_Main", Music(audio).clip.name);
		MiscRig.Send(MessageID.Audio_PlayBGM, Audio.BGM_Play01);
		Host.Run(0.1f);
		Assert.Equal("BGM_Play01", Music(audio).clip.name);
		Assert.True(Music(audio).isPlaying);

		MiscRig.Send(MessageID.Audio_MuteBGM, true);
		MiscRig.Send(MessageID.Audio_MuteFX, true);
		Host.Run(0.1f);
		Assert.False(Music(audio).isPlaying);

		// The next start reads the mute states back.
		Object.Destroy(audio.gameObject);
		Host.Frame();
		audio = Player();
		MiscRig.Send(MessageID.Audio_PlayBGM, Audio.BGM_Main);
		MiscRig.Send(MessageID.Audio_PlayFX, Audio.FX_Click);
		Host.Run(0.1f);
		Assert.Equal("BGM_Main", Music(audio).clip.name);
		// With music muted the clip is still set but does not play; with effects muted no source
		// spawns.
		Assert.False(Music(audio).isPlaying);
		Assert.Equal(0, audio.GetComponent<ObjectSpawnPool>().SpawnCount);

		MiscRig.Send(MessageID.Audio_MuteBGM, false);
		Host.Run(0.1f);
		// Unmuting starts the clip already chosen.
		Assert.True(Music(audio).isPlaying);
		Assert.Empty(Host.Exceptions);
	}
}
