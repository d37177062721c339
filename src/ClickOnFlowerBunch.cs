/*
 * On mouse release over this object's collider, passes its tag to the linked FlowerPickStation as
 * the chosen bunch.
 */
using UnityEngine;

public class ClickOnFlowerBunch : MonoBehaviour {

  public Transform flowerPickStation;
  // Use this for initialization
  void Start () {
    
  }
  
  void OnMouseUp()
  {
    Debug.Log("Saw mouse up");
    FlowerPickStation s = flowerPickStation.GetComponent<FlowerPickStation>();
    s.ClickedOnBunch(gameObject.tag);
  }
}
