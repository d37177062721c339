/*
 * Keeps the player near one active spline path chosen by name, and moves them back onto it when
 * they stray too far. Awake maps each known path name to its scene object, and SetCurrentPath
 * switches which of those objects is active. Each frame, Update measures the player's distance
 * from the path and, when it is too large, calls PutBackOnPath with the spline parameter of the
 * nearest point. With no current path, nothing is checked.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConstrainToPath : MonoBehaviour
{
   public float wanderLimit = 50.0f;
    /// <summary>
    /// Cached nearest path point. It starts at the origin and is only recomputed when the player is
    /// farther than wanderLimit from it, so most frames cost a single distance check.
    /// </summary>
    Vector3 closestPointOnPath = new Vector3(0,0,0);

  public float correctionFactor = 0.5f;
  private Spline stage1Path;
  private Spline stage2Path;
  private GameObject currentPathObject;
  private GameHUD gameHUD;

    string[] pathNames = {"Start Path To Tipi"
        , "Wolves To Flowers Path"
        , "Return From Flowers Path"
        , "Path To Pits"
        , "Return Path From Pits"
        , "Path To Buffalos"
        , "Return Path From Buffalos"
        , "Path To Berries"
        , "Return Path From Berries"
        , "Path To Horse Corral"
        , "Return Path From Horse Corral"
        };

    Dictionary<string, GameObject> path = new Dictionary<string, GameObject>();

  void Start()
  {
      gameHUD = GameHUD.TheGameHUD();
  }

  void Awake() 
  {
      foreach (string name in pathNames)
      {
          // Awake runs before this object's Start, so the map is filled before the path is
          // switched. A missing object is still stored under its name, as null, and is reported.
          path[name] = GameObject.Find(name);
          if (path[name] == null)
          {
              print("Could not find path object " + name);
          }
      }
  }

    private int counter = 0;
    void Update() 
    {
    if (currentPathObject == null)
    {
        return;
    }
    Spline spline = currentPathObject.GetComponent<Spline>();     // get attached spline path
    
    // current player's position
    Vector3 currentPointOnPath = transform.position;    
        
    // calculating the distance between the player's current position the path
    float distance = Vector3.Distance(currentPointOnPath, closestPointOnPath);
    
    // check if the player is not more distant than the specified limit
    if (distance > wanderLimit) 
    {
       
      // get parameter value after getting closest point with the spline
      float index = spline.GetClosestPointParam(currentPointOnPath);
      
      // get the exact closest point with the spline
      closestPointOnPath = spline.GetPositionOnSpline(index);
      
      // get the distance between the new closest point and the player
      distance = Vector3.Distance(currentPointOnPath, closestPointOnPath);
      // This second check uses the freshly computed nearest point, so a stale cached point alone
      // never triggers the warning.
      if (distance > wanderLimit) 
      {
          counter++;
          print("Wandered too far " + counter.ToString() + " times, distance = " + distance.ToString());
          print("Closest point = " + closestPointOnPath.ToString());
          gameHUD.PutFullScreenText("Stop! You have wandered too far off the path! Go back to the path and follow the wooden arrows.", null);
          PutBackOnPath(spline, index);
      }
    } 
  }

  void PutBackOnPath(Spline path, float index, bool flipOrientation = false)
  {
      Quaternion newOrientation = path.GetOrientationOnSpline(index);

      Vector3 newPosition = path.GetPositionOnSpline(index);
    
      // Only the yaw of the spline orientation is kept; pitch and roll are zeroed so the player
      // stands upright. With flipOrientation, a yaw of 270 becomes 90 and 90 becomes 270, which
      // turns the player around.
      Vector3 eulerAngles = newOrientation.eulerAngles;
      float yAngle = eulerAngles.y;
      if (flipOrientation)
      {
          if (yAngle > 180)
          {
              yAngle -= 180;
          }
          else
          {
              yAngle += 180;
          }
      }
      newOrientation.eulerAngles = new Vector3(0, yAngle, 0);

      // The player is placed two units above the spline point.
      newPosition = new Vector3(newPosition.x, newPosition.y + 2, newPosition.z);
      transform.position = newPosition;
      transform.rotation = newOrientation;
     
  }

  public void SetCurrentPath(string pathName)
  {
      // The previous path is deactivated first. An unknown name leaves no current path, which
      // stops the checks in Update.
      if (currentPathObject != null)
      {
          currentPathObject.SetActive(false);
      }
      if (path.ContainsKey(pathName))
      {
          currentPathObject = path[pathName];
                   
      }
      else
      {
          currentPathObject = null;
      }
      if (currentPathObject != null)
      {
          currentPathObject.SetActive(true);
      }
  }
}
