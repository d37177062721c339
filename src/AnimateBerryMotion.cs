/*
 * Flies a picked berry object from its spawn point into a slot in the basket, then hands control
 * back to the basket. ResetAnimation must run first: it reads the duration, arc height and sparkle
 * prefab from the basket's PickBerries and targets the basket child at berryIndex. Once the time
 * is up, Update tells PickBerries to finalize that index and destroys this object.
 */
using UnityEngine;

public class AnimateBerryMotion : MonoBehaviour {
  Transform destinationBerry;
  Transform basket;
  float yBias;
  Transform sparkleEffect;
  
  float duration = 5.0f; // Seconds
  float timeElapsed = 0.0f; // Seconds
  bool animationIsPlaying = false;
  
  Vector3 destinationLocation;
  Quaternion destinationQuat;
  
  Transform sparkles = null;
  
  int berryIndex;
  
  // Use this for initialization
  void Start () {
  }
  
  // Update is called once per frame
  void Update () {
    if (animationIsPlaying)
    {
      float t;
      // The blend factor is this frame's share of the time left. With a still target, each step
      // keeps (remaining − dt)/remaining of the gap, so the gap shrinks linearly and closes at
      // duration. For example, with 4 of 5 s gone and dt 0.02, t = 0.02.
      t = Time.deltaTime / (duration - timeElapsed);
      destinationLocation = destinationBerry.position;
      destinationQuat = destinationBerry.rotation;
      transform.position = Vector3.Lerp(transform.position, destinationLocation, t);
      if (yBias > 0)
      {
        float percent = timeElapsed / duration;
        // Lifts the berry by percent·(1−percent), which is largest midway: with yBias 2 at percent
        // 0.5, the berry rises 0.5 that frame.
        transform.position += new Vector3(0, yBias * percent * (1.0f - percent), 0);
      }
      transform.rotation = Quaternion.Slerp(transform.rotation, destinationQuat, t);
      timeElapsed += Time.deltaTime;
      if (timeElapsed >= duration)
      {
        if (sparkles != null)
        {
          Destroy(sparkles.gameObject, 3.0f);
          sparkles = null;
        }
        PickBerries pickBerries = basket.GetComponent<PickBerries>();
        pickBerries.FinalizeBerryAnimation(berryIndex);
        Destroy(gameObject);
      }
    }

  }
  
  public void ResetAnimation(Transform argBasket, int argBerryIndex)
  {
    berryIndex = argBerryIndex;
    basket = argBasket;
    PickBerries pickBerries = basket.GetComponent<PickBerries>();
    duration = pickBerries.duration;
    yBias = pickBerries.yBias;
    sparkleEffect = pickBerries.sparkleEffect;
    destinationBerry = basket.GetChild(berryIndex);
    if (destinationBerry != null)
    {
      timeElapsed = 0.0f;
      animationIsPlaying = true;
      sparkles = Instantiate(sparkleEffect, transform.position, transform.rotation) as Transform;
      sparkles.parent = transform;
    }
    
  }
  
}
