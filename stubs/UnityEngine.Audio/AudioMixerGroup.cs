// Stand-ins for UnityEngine.Audio.AudioMixerGroup and AudioMixerSnapshot (Unity is not available here): assets that
// name a mixer channel and a mixer state; nothing is mixed.
namespace UnityEngine.Audio
{
    public sealed class AudioMixerGroup : Object
    {
    }

    public sealed class AudioMixerSnapshot : Object
    {
    }
}
