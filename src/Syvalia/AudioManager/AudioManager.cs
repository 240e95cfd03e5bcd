/*
 * A ScriptableObject holds the configured channel and clip lists, and a lazily created singleton
 * MonoBehaviour turns them into lookup tables in Awake. The static Play methods resolve an
 * AudioClip_Enum to its clip and channel, then hand the clip to that channel object. The channel
 * pulls AudioSource components from the manager's GameObject as it needs them. The singleton is
 * instantiated from a Resources prefab on first access and kept across scene loads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Syvalia.AudioManager
{
    /// <summary>
    /// Scriptable object containing lists of audio channels and clips
    /// </summary>
    [CreateAssetMenu(fileName = "AudioClipsManager")]
    public class AudioClipsScriptableObject : ScriptableObject
    {
        [Header("Channel List")]
        public List<AudioChannelList> channelList;
        [Header("Clips")]
        public List<SingleAudioClip> clipList;

        [SerializeField]
        public TextAsset channelEnumFile;
        [SerializeField]
        public TextAsset clipsEnumFile;
    }

    public class AudioManager : MonoBehaviour
    {
        #region Properties

        private const string prefabLocation = "AudioManager";

        public AudioClipsScriptableObject clipScriptableObj;

        private static AudioManager _instance;
        /// <summary>
        /// Returns the singleton instance of the Audio Manager and will create an instance if it is not found
        /// </summary>
        public static AudioManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    // The "AudioManager" prefab must carry this component. Its Awake runs during
                    // Instantiate, so both dictionaries are filled before the instance is
                    // returned.
                    var obj = Resources.Load(prefabLocation) as GameObject;
                    var newObj = Instantiate(obj);
                    DontDestroyOnLoad(newObj);
                    _instance = newObj.GetComponent<AudioManager>();
                }
                return _instance;
            }
            private set { }
        }

        private Dictionary<AudioChannel_Enum, AbstractAudioChannel> channelsDictionary = new Dictionary<AudioChannel_Enum, AbstractAudioChannel>();
        private Dictionary<AudioClip_Enum, SingleAudioClip> clipsDictionary = new Dictionary<AudioClip_Enum, SingleAudioClip>();
        #endregion

        #region Unity Functions

        private void Awake()
        {
            // Channel keys start at 1: list entry 0 becomes AudioChannel_Enum value 1, entry 1
            // becomes value 2, and so on. The enum order must therefore match the list order.
            for (int index = 0; index < clipScriptableObj.channelList.Count; ++index)
            {
                // initialise each channel based on the type dictated in the channelsList
                channelsDictionary.Add((AudioChannel_Enum)(index + 1), createChannel(clipScriptableObj.channelList[index].type));
            }

            for (int index = 0; index < clipScriptableObj.clipList.Count; ++index)
            {
                // Clip keys start at 0, unlike channels: clipList[0] becomes AudioClip_Enum value
                // 0. Reordering the list changes which sound each enum value plays.
                clipsDictionary.Add((AudioClip_Enum)(index), clipScriptableObj.clipList[index]);
            }
        }

        private void Start()
        {

        }
        #endregion

        #region Public Functions

        public static void Play(AudioClip_Enum clipEnum, float fadeTime = 0)
        {
            var ins = Instance;

            SingleAudioClip singleClip = null;
            // An enum value past the end of the clip list is not found, so nothing plays and only
            // an error is logged.
            if (ins.clipsDictionary.TryGetValue(clipEnum, out singleClip))
            {
                Play(singleClip.clip, singleClip.channel, fadeTime);
            }
            else
            {
                Debug.LogError("[Audio Manager] Invalid clip - " + clipEnum.ToString() + " (Build ScriptableObj Clip Enum file)");
            }
        }

        /// <summary>
        /// Play a clip on a channel
        /// </summary>
        public static void Play(AudioClip clip, AudioChannel_Enum c, float fadeTime = 0)
        {
            // A null here means the enum value had no channel or its type created none; nothing
            // plays.
            var channel = Instance.getChannel(c);

            if (channel != null)
                channel.Play(clip, fadeTime);
            else
                Debug.LogError("[Audio Manager] Invalid channel - " + c.ToString() + " (Build ScriptableObj Channel Enum file)");
        }


        public static float GetChannelVolume(AudioChannel_Enum c)
        {
            // Unlike Play, there is no null check, so for an unknown channel the member access on
            // getChannel's null result throws.
            return Instance.getChannel(c).volume;
        }

        public static void SetChannelVolume(AudioChannel_Enum c, float volume)
        {
            // Assigning through the volume property clamps the value to 0..1, so 1.4 becomes 1,
            // and pushes it to the channel's playing sources.
            Instance.getChannel(c).volume = volume;
        }
        #endregion

        #region Private Functions

        /// <summary>
        /// Returns the channel based on the int identifier.
        /// </summary>
        private AbstractAudioChannel getChannel(AudioChannel_Enum c)
        {
            var ins = Instance;
            AbstractAudioChannel channel;

            if (ins.channelsDictionary.TryGetValue(c, out channel))
            {
                return channel;
            }
            Debug.LogError("[AudioManager] Channel not found - " + c.ToString());
            return null;
        }

        /// <summary>
        /// Create a channel of a specific type
        /// </summary>
        private AbstractAudioChannel createChannel(AudioChannelType type)
        {
            AbstractAudioChannel output = null;


            // A type outside these three cases leaves output null, and the dictionary then stores
            // null for that channel.
            switch (type)
            {
                case AudioChannelType.SINGLE_SOURCE_LOOP:
                    output = new SingleSourceChannel(true);
                    break;
                case AudioChannelType.SINGLE_SOURCE_NO_LOOP:
                    output = new SingleSourceChannel(false);
                    break;
                case AudioChannelType.MULTI_SOURCE:
                    output = new MultiSourceChannel();
                    break;
            }

            return output;
        }

        /// <summary>
        /// Returns a new audio source that has been attached to the audio manager
        /// </summary>
        public AudioSource GetAudioSource()
        {
            // Each call adds another AudioSource component to this GameObject; the channels keep
            // the returned sources and reuse idle ones.
            return gameObject.AddComponent<AudioSource>();
        }
        #endregion
    }
}
