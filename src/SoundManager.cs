using UnityEngine;

public static class SoundManager
{
    public static void PlaySingleSoundFx(AudioSource audioSource, AudioClip audioClip, bool allowInterrupt = true) {
        //if no clip, leave
        if(audioClip == null || audioSource == null)
        {
            return;
        }
        //if arleady playing and not allowed to interupt it, leave
        if(!allowInterrupt && audioSource.isPlaying)
        {
            return;
        }
        //set a randomized tone pitch
        float randomPitch = Random.Range(0.95f, 1.05f);
        audioSource.loop = false;
        audioSource.pitch = randomPitch;
        //play the clip
        audioSource.clip = audioClip; // = saving off the sound effect we use
        audioSource.Play();
    }

    public static AudioClip SelectRandomSoundFx(params AudioClip[] audioClips)
    {
        //if no clip, leave
        if(audioClips.Length == 0)
        {
            return null;
        }

        // The integer overload of Random.Range excludes its upper bound, so the index stays within
        // 0 to Length-1.
        int rand = Random.Range(0, audioClips.Length);
        return audioClips[rand];
    }
}
