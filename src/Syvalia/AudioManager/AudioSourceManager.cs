using System;
using System.Collections.Generic;
using UnityEngine;

namespace Syvalia.AudioManager
{
    public class MultiSourceChannel : AbstractAudioChannel
    {
        #region Properties
        /// <summary>
        /// Reserved sources are taken out of sources, so GetSource and StopAll leave them alone
        /// until Return.
        /// </summary>
        protected List<AudioSource> reservedSource = new List<AudioSource>();
        #endregion

        #region Constructor

        public MultiSourceChannel(float vol = 1.0f)
        {
            this.volume = vol;
        }

        #endregion

        #region Functions

        public override void OnVolumeChange(float newVol)
        {
            // Only playing pooled sources take the new volume; idle ones get it again when Play
            // next sets it.
            sources.ForEach(src =>
            {
                if (src.isPlaying)
                    src.volume = newVol;
            });
            reservedSource.ForEach(src =>
            {
                src.volume = newVol;
            });
        }

        /// <summary>
        /// Play an audioclip on this channel
        /// </summary>
        public override AudioSource Play(AudioClip clip, float fadeTime = 0)
        {
            if (clip == null)
            {
                return null;
            }

            var src = GetSource();
            src.clip = clip;
            src.Play();

            // Fade-in tweens from 0 up to the channel volume over fadeTime seconds, driven on the
            // manager's GameObject.
            if (fadeTime > 0)
            {
                src.volume = 0;
                LeanTween.value(AudioManager.Instance.gameObject, (float value) => { src.volume = value; }, 0, this.volume, fadeTime);
            }
            else
            {
                src.volume = this.volume;
            }

            return src;
        }

        /// <summary>
        /// Stop all audio sources in this channel
        /// </summary>
        public override void StopAll()
        {
            sources.ForEach(src =>
            {
                if (src.isPlaying)
                    src.Stop();
            });
        }

        /// <summary>
        /// Reserves an audio source in this channel. <para />
        /// The only sources inside this channel that cannot be used, are the sources that have been reserved.
        /// </summary>
        public override AudioSource Reserve(AudioClip clip)
        {
            var src = GetSource();

            // Removed first so GetSource can never hand this source out while it is reserved.
            sources.Remove(src);
            reservedSource.Add(src);

            src.clip = clip;
            src.volume = this.volume;
            src.Play();

            return src;
        }
        /// <summary>
        /// Returns the src to be played again in this channel
        /// </summary>
        public override void Return(AudioSource src)
        {
            src.Stop();
            reservedSource.Remove(src);
            sources.Add(src);
        }

        /// <summary>
        /// Reuses any idle pooled source, otherwise grows the pool by one; the pool never shrinks.
        /// </summary>
        protected override AudioSource GetSource()
        {
            var src = sources.Find(obj => !obj.isPlaying);
            if (src == null)
            {
                src = AudioManager.Instance.GetAudioSource();
                sources.Add(src);
            }
            return src;
        }

        #endregion

    }

    public class SingleSourceChannel : AbstractAudioChannel
    {
        #region Properties
        public AudioSource activeSource;
        private bool isLooping = false;
        #endregion

        #region Constructor

        public SingleSourceChannel(bool isLooping, float vol = 1)
        {
            this.volume = vol;
            this.isLooping = isLooping;
        }

        #endregion


        #region Functions

        public override void OnVolumeChange(float newVol)
        {
            sources.ForEach(src =>
            {
                if (src.isPlaying)
                    src.volume = newVol;
            });
        }

        /// <summary>
        /// Play an audioclip on this channel
        /// </summary>
        public override AudioSource Play(AudioClip clip, float fadeTime = 0)
        {
            if (clip == null)
            {
                return null;
            }
            // Replaying the clip already on the active source is ignored and returns null.
            if (activeSource != null && activeSource.clip == clip)
            {
                Debug.Log("Cannot play the same clip");
                return null;
            }

            var src = GetSource();
            src.volume = this.volume;
            src.clip = clip;
            src.loop = isLooping;
            src.Play();

            // Crossfade: the new source fades in while the previous active source fades out, and
            // only becomes activeSource once the fade-out completes. Looping channels skip the
            // fade; without one the previous active source stops at once.
            if (fadeTime > 0 && !isLooping)
            {
                LeanTween.value(AudioManager.Instance.gameObject, (float value) =>
                {
                    src.volume = value;
                }, 0, this.volume, fadeTime);
                LeanTween.value(AudioManager.Instance.gameObject, (float value) =>
                {
                    if (activeSource != null)
                        activeSource.volume = value;
                }, this.volume, 0, fadeTime).setOnComplete(() =>
                {
                    activeSource = src;
                });
            }
            else
            {
                if (activeSource != null && activeSource != src)
                    activeSource.Stop();
                activeSource = src;
            }

            return src;
        }

        /// <summary>
        /// Stop all audio sources in this channel
        /// </summary>
        public override void StopAll()
        {
            sources.ForEach(src =>
            {
                if (src.isPlaying)
                    src.Stop();
            });
        }

        /// <summary>
        /// Reserves an audio source in this channel. <para />
        /// The only sources inside this channel that cannot be used, are the sources that have been reserved.
        /// </summary>
        public override AudioSource Reserve(AudioClip clip)
        {
            Debug.LogWarning("Cannot reserve single source channel");
            return null;
        }

        /// <summary>
        /// Returns the src to be played again in this channel
        /// </summary>
        public override void Return(AudioSource src)
        {
            Debug.LogWarning("Cannot return to single source channel");
        }

        protected override AudioSource GetSource()
        {
            // Two sources are kept so a new clip can fade in while the old one fades out.
            while (sources.Count < 2)
            {
                sources.Add(AudioManager.Instance.GetAudioSource());
            }

            // Returns null if both sources are still playing.
            return sources.Find(obj => !obj.isPlaying);
        }
        #endregion
    }
}
