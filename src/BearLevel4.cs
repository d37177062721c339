/*
 * Drives a bear encounter. The bear stays hidden until WakeUp, walks a path, then cycles taunt,
 * attack and idle animations until KillBear sends it fleeing. Update does nothing until WakeUp has
 * set awake and DelegateLastWaypoint has marked the path finished. WakeUp registers KillBear with
 * the player's WeaponHandler along with the spear object. Once fleeing, the bear turns away from
 * the player and keeps a fixed height over the terrain; a message appears after 4 s and the bear
 * is deactivated after 20 s.
 */
using UnityEngine;
using System.Collections;

public class BearLevel4 : MonoBehaviour {
  float nextStandTime = 0;
  float nextIdleTime = 0;
  float ourTime = 0;
  float timeInterval = 10; // stand every 10 seconds
  float idleInterval = 1.50f;
  bool awake = false;
  bool initialAnimationFinished = false;
  [HideInInspector] bool runningAway = false;
  public float runawaySpeed = 5;
  public AudioClip runawaySound;
  bool startedRunningAway = false;
  bool bearGone = false;
  
  WeaponHandler weaponHandler;
  GameObject spear;
  GameObject player;
  
  float altitude;


	void Start () {
	  animation["B_Stand_Taunt"].wrapMode = WrapMode.Once;
    animation["B_Attack_1"].wrapMode = WrapMode.Once;
    player = GameObject.FindGameObjectWithTag("Player");
    weaponHandler = player.GetComponent<WeaponHandler>();
    spear = transform.Find("armature/root/spear").gameObject;
	}
	
	void Update () {
    if (!awake || !initialAnimationFinished || bearGone)
    {
      return;
    }
    
    if (runningAway)
    {
      if (startedRunningAway)
      {
        animation.CrossFade("B_Run");
        startedRunningAway = false;
        altitude = transform.position.y - Terrain.activeTerrain.SampleHeight(transform.position);
        audio.Stop();
        audio.PlayOneShot(runawaySound);
        StartCoroutine(KillBearDialog(4.0f));
        StartCoroutine(BearGoAway(20.0f));
      }
      Vector3 rotateToFacePlayer = transform.position - player.transform.position;
      // Looking along the bear-minus-player direction faces away from the player; a Slerp of 0.1
      // per frame turns the bear gradually.
      Quaternion rotation = Quaternion.LookRotation (rotateToFacePlayer);
      transform.rotation = Quaternion.Slerp (transform.rotation, rotation, 0.1f);
      transform.Translate(Vector3.forward * runawaySpeed * Time.deltaTime);
      transform.Translate(Vector3.up *
        (altitude - transform.position.y + Terrain.activeTerrain.SampleHeight(transform.position)));
      
    }
    else
    {
      ourTime += Time.deltaTime;
      // The bear stands every timeInterval seconds, attacks idleInterval later and then falls back
      // to idle. With 10 and 1.5, it stands at about 0, attacks at 1.5, stands at 10 and attacks
      // at 11.5.
      if (nextStandTime < ourTime)
      {
        animation.CrossFade("B_Stand_Taunt");
        nextIdleTime = ourTime + idleInterval;
        nextStandTime += timeInterval;
      }
      if (nextIdleTime < ourTime)
      {
        animation.CrossFade("B_Attack_1");
        animation.CrossFadeQueued("B_Idle");
        nextIdleTime += timeInterval;
      }
    }
	}
  
  public void WakeUp()
  {
    GetComponentInChildren<SkinnedMeshRenderer>().enabled = true;
    GetComponent<hoMove>().StartMove();
    audio.Play();
    awake = true;
    weaponHandler.SetUpWeaponForKill(() => { this.KillBear(); }, spear);
  }
  
  public void KillBear()
  {
    spear.transform.Find("spear").renderer.enabled = true;
    runningAway = true;
    startedRunningAway = true;
    GameState.TheState().berryPickingStage = GameState.BerryPickingStage.EncouteredBear;
  }
  
  public void DelegateLastWaypoint()
  {
    initialAnimationFinished = true;
    GetComponent<hoMove>().Stop();
    GameObject.Find("Level4BearCollider").SetActive(false);

  }
  
  public void DelegatePlayWalk()
  {
    
  }
  
  public void DelegatePlayIdle()
  {
  }
  
  public void DelegateStart()
  {
    
  }
  
  IEnumerator KillBearDialog(float time)
  {
    yield return new WaitForSeconds(time);
    GameHUD.TheGameHUD().PutFullScreenText("Congratulations! You chased the bear away.\nRun back home with the berries!");
  }
  
  IEnumerator BearGoAway(float time)
  {
    yield return new WaitForSeconds(time);
    audio.Stop();
    animation.Stop();
    gameObject.SetActive(false);
  }
}
