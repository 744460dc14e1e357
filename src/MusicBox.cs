using UnityEngine;

/// <summary>
/// Plays the background music: one AudioSource (BGSong) whose clip MultimediaSys sets. Pause holds
/// the music for some seconds (while a voice message records or plays) and then resumes it.
/// </summary>
public class MusicBox : MonoSingleton<MusicBox>
{
    public AudioSource BGSong;

    // Time.time at which a pause ends; 0 when the music is not paused.
    private float mResumeTime;

    public override string ResName
    {
        get
        {
            return "MusicBox";
        }
    }

    protected override void Init()
    {
        if (BGSong == null)
        {
            BGSong = gameObject.AddComponent<AudioSource>();
        }
        BGSong.playOnAwake = false;
    }

    public void Play(bool isLoop = true)
    {
        mResumeTime = 0f;
        BGSong.loop = isLoop;
        BGSong.Play();
    }

    public void Stop()
    {
        mResumeTime = 0f;
        BGSong.Stop();
    }

    /// <summary>
    /// Holds the music for the given seconds. A longer pause while one is running extends it.
    /// </summary>
    public void Pause(float seconds)
    {
        if (BGSong.clip == null)
        {
            return;
        }
        BGSong.Pause();
        mResumeTime = Mathf.Max(mResumeTime, Time.time + seconds);
    }

    private void Update()
    {
        if (mResumeTime > 0f && Time.time >= mResumeTime)
        {
            mResumeTime = 0f;
            BGSong.UnPause();
        }
    }
}
