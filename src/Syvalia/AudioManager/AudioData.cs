/*
 * Declares enums for audio channels, how a channel uses its sources, and the individual audio
 * clips.
 */
namespace Syvalia.AudioManager
{
    public enum AudioChannel_Enum
    {
        None,
        BGM,
        SFX
    }
    public enum AudioChannelType
    {
        SINGLE_SOURCE_NO_LOOP,
        SINGLE_SOURCE_LOOP,
        MULTI_SOURCE
    }

    public enum AudioClip_Enum
    {
        PAULABGM,
        GAMECLICK,
        CHEER
    }
}
