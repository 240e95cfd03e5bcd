using System;
using UnityEngine;

namespace Syvalia.AudioManager
{
    /// <summary>
    /// Class to attribute a channel to an audioclip
    /// </summary>
    [Serializable]
    public class SingleAudioClip
    {
        /// <summary>
        /// Display label only; lookups go by list index, not by this name.
        /// </summary>
        public string name;
        public AudioClip clip;
        /// <summary>
        /// Channel this clip plays on when played by its clip enum.
        /// </summary>
        public AudioChannel_Enum channel;
    }

    /// <summary>
    /// Class to attribute a type to an audiochannel
    /// </summary>
    [Serializable]
    public class AudioChannelList
    {
        public string channelName;
        public AudioChannelType type;

        /// <summary>
        /// The type decides which channel class AudioManager creates for this entry.
        /// </summary>
        public AudioChannelList(string name, AudioChannelType type)
        {
            this.channelName = name;
            this.type = type;
        }
    }
}
