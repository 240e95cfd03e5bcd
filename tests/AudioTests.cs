/*
 * Tests for the audio manager: channel volumes are clamped to 0..1, SFX sources are reused, a
 * looping channel plays only its newest clip, fades raise the volume, and a multi-source channel
 * can reserve a source. xUnit builds a new instance for each test, so every test begins with its
 * own demo session.
 */
using System.Linq;
using Syvalia.AudioManager;
using UnityEngine;
using Xunit;

public class AudioManagerTests
{
    public AudioManagerTests() => new Session("demo");

    /// <summary>
    /// GetComponentsInChildren is called without includeInactive, so only sources on active objects
    /// under the manager are counted.
    /// </summary>
    static AudioSource[] Sources() => AudioManager.Instance.GetComponentsInChildren<AudioSource>();

    [Fact]
    public void ChannelVolumeIsClampedAndReadBack()
    {
        AudioManager.SetChannelVolume(AudioChannel_Enum.SFX, 1.4f);
        Assert.Equal(1, AudioManager.GetChannelVolume(AudioChannel_Enum.SFX));
        AudioManager.SetChannelVolume(AudioChannel_Enum.SFX, -0.5f);
        Assert.Equal(0, AudioManager.GetChannelVolume(AudioChannel_Enum.SFX));
        AudioManager.SetChannelVolume(AudioChannel_Enum.BGM, 0.25f);
        Assert.Equal(0.25f, AudioManager.GetChannelVolume(AudioChannel_Enum.BGM));
    }

    [Fact]
    public void SfxTakesASecondSourceWhileOnePlaysAndReusesAFinishedOne()
    {
        AudioManager.Play(AudioClip_Enum.GAMECLICK);
        Host.Run(0.5);
        AudioManager.Play(AudioClip_Enum.CHEER);
        Assert.Equal(new[] { "GAMECLICK", "CHEER" }, Sources().Select(s => s.clip.name));
        // At 1.1 s the click must have ended while CHEER still plays. The next click then reuses
        // the first source, and there are still exactly two sources.
        Host.Run(0.6);
        AudioManager.Play(AudioClip_Enum.GAMECLICK);
        Assert.Equal(new[] { "GAMECLICK", "CHEER" }, Sources().Select(s => s.clip.name));
        Assert.All(Sources(), s => Assert.True(s.isPlaying));
    }

    [Fact]
    public void ALoopingChannelPlaysOnlyItsNewestClip()
    {
        AudioManager.Play(AudioClip_Enum.PAULABGM);
        // 44100 samples at 44100 Hz make a silent clip one second long.
        AudioManager.Play(AudioClip.Create("second", 44100, 1, 44100, false), AudioChannel_Enum.BGM);
        AudioManager.Play(AudioClip.Create("third", 44100, 1, 44100, false), AudioChannel_Enum.BGM);
        Assert.Equal("third", Sources().Single(s => s.isPlaying).clip.name);
    }

    [Fact]
    public void AFadeRaisesTheSourceToTheChannelVolume()
    {
        AudioManager.SetChannelVolume(AudioChannel_Enum.SFX, 0.8f);
        AudioManager.Play(AudioClip_Enum.CHEER, 0.5f);
        var source = Sources().Single();
        // The fade starts the source at 0. It rises linearly to the SFX channel volume of 0.8 over
        // 0.5 s, so after 0.26 s the volume is about 0.8 × 0.26 / 0.5 ≈ 0.42. After 0.56 s the
        // tween has finished on exactly 0.8.
        Assert.Equal(0, source.volume);
        Host.Run(0.26);
        Assert.InRange(source.volume, 0.35f, 0.45f);
        Host.Run(0.3);
        Assert.Equal(0.8f, source.volume);
    }

    [Fact]
    public void AReservedSourceIsNotHandedOutUntilReturned()
    {
        var channel = new MultiSourceChannel();
        var clip = AudioClip.Create("clip", 44100, 1, 44100, false);
        var reserved = channel.Reserve(clip);
        // The source is stopped, but it stays reserved. Play must pick another source until Return
        // hands it back.
        reserved.Stop();
        var other = channel.Play(clip);
        Assert.NotSame(reserved, other);
        channel.Return(reserved);
        Assert.Same(reserved, channel.Play(clip));
    }
}
