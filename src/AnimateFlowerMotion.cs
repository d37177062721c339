/*
 * Moves a picked flower into its basket slot over a set time, with an optional upward arc and a
 * sparkle effect. ResetAnimation takes the duration, yBias and sparkle prefab from the basket's
 * PickFlowers and targets the child at flowerIndex; until then Update does nothing. When the time
 * runs out, PickFlowers.FinalizeFlowerAnimation gets the index and this object is destroyed.
 */
using UnityEngine;

public class AnimateFlowerMotion : MonoBehaviour {
  Transform destinationFlower;
  Transform basket;
  float yBias;
  Transform sparkleEffect;
  
  float duration = 5.0f; // Seconds
  float timeElapsed = 0.0f; // Seconds
  bool animationIsPlaying = false;
  
  Vector3 destinationLocation;
  Quaternion destinationQuat;
  
  Transform sparkles = null;
  
  int flowerIndex;
  
  // Use this for initialization
  void Start () {
  }
  
  // Update is called once per frame
  void Update () {
    if (animationIsPlaying)
    {
      float t;
      // Dividing this frame's time by the time still left makes a fixed target be reached exactly
      // at duration. For example, 1 s left and dt 0.5 give t 0.5, which covers half the remaining
      // gap.
      t = Time.deltaTime / (duration - timeElapsed);
      // The target is read again each frame, so the flower follows its slot if the basket moves.
      destinationLocation = destinationFlower.position;
      destinationQuat = destinationFlower.rotation;
      transform.position = Vector3.Lerp(transform.position, destinationLocation, t);
      if (yBias > 0)
      {
        float percent = timeElapsed / duration;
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
        PickFlowers pickFlowers = basket.GetComponent<PickFlowers>();
        pickFlowers.FinalizeFlowerAnimation(flowerIndex);
        Destroy(gameObject);
      }
    }

  }
  public void ResetAnimation(Transform argBasket, int argFlowerIndex)
  {
    flowerIndex = argFlowerIndex;
    basket = argBasket;
    PickFlowers pickFlowers = basket.GetComponent<PickFlowers>();
    duration = pickFlowers.duration;
    yBias = pickFlowers.yBias;
    sparkleEffect = pickFlowers.sparkleEffect;
    destinationFlower = basket.GetChild(flowerIndex);
    if (destinationFlower != null)
    {
      timeElapsed = 0.0f;
      animationIsPlaying = true;
      sparkles = Instantiate(sparkleEffect, transform.position, transform.rotation) as Transform;
      sparkles.parent = transform;
    }

  }
  
}
