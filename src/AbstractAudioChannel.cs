using System.Collections.Generic;
using UnityEngine;
using Syvalia.AudioManager;

public abstract class AbstractAudioChannel
{
    #region Properties
    private float _volume;
    public float volume
    {
        get
        {
            return _volume;
        }
        set
        {
            // Volume is clamped to 0..1 (for example 1.4 becomes 1) before being pushed to the
            // sources.
            _volume = Mathf.Clamp(value, 0, 1);
            OnVolumeChange(_volume);
        }
    }

    protected List<AudioSource> sources = new List<AudioSource>();
    #endregion

    #region Constructor
    protected AbstractAudioChannel()
    {

    }
    #endregion

    #region Abstract Functions
    public abstract void OnVolumeChange(float newVolume);

    /// <summary>
    /// Play an audioclip on this channel
    /// </summary>
    public abstract AudioSource Play(AudioClip clip, float fadeTime = 0);

    /// <summary>
    /// Stop all audio sources in this channel
    /// </summary>
    public abstract void StopAll();

    /// <summary>
    /// Reserves an audio source in this channel. <para />
    /// The only sources inside this channel that cannot be used, are the sources that have been reserved.
    /// </summary>
    public abstract AudioSource Reserve(AudioClip clip);
    /// <summary>
    /// Returns the src to be played again in this channel
    /// </summary>
    public abstract void Return(AudioSource src);
    /// <summary>
    /// Returns a source this channel may play on, which may be newly created.
    /// </summary>
    protected abstract AudioSource GetSource();
    #endregion
}
