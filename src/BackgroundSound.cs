/*
 * Plays looping camp and forest ambience and lets other code mute, resume or change their levels.
 * Start caches each source's volume. Stopping pauses both and zeroes their volume; starting
 * restores the cached levels. ignoreListenerVolume keeps both sources outside the global listener
 * volume.
 */
using UnityEngine;

public class BackgroundSound : MonoBehaviour {

  public AudioSource backgroundForest;
  public AudioSource backgroundCamp;

  float backgroundCampVolume;
  float backgroundForestVolume;

  void Start () {
    backgroundCampVolume = backgroundCamp.volume;
    backgroundForestVolume = backgroundForest.volume;
    backgroundCamp.ignoreListenerVolume = true;
    backgroundForest.ignoreListenerVolume = true;
    backgroundCamp.Play();
    backgroundForest.Play();
  }

  public void StopBackgroundSound()
  {
    backgroundCamp.volume = 0.0f;
    backgroundCamp.Pause();
    backgroundForest.volume = 0.0f;
    backgroundForest.Pause();
  }

  public void StartBackgroundSound()
  {
    backgroundCamp.volume = backgroundCampVolume;
    backgroundCamp.Play();
    backgroundForest.volume = backgroundForestVolume;
    backgroundForest.Play();
  }

  public void SetBackgroundCampVolume(float newVolume)
  {
    backgroundCampVolume = newVolume;
    // The new level is applied only while the source plays. When the source is paused, the level
    // waits in the cache until StartBackgroundSound.
    if (backgroundCamp && backgroundCamp.isPlaying)
    {
      backgroundCamp.volume = backgroundCampVolume;
    }
  }

  public void SetBackgroundForestVolume(float newVolume)
  {
    backgroundForestVolume = newVolume;
    if (backgroundForest && backgroundForest.isPlaying)
    {
      backgroundForest.volume = backgroundForestVolume;
    }
  }


}
