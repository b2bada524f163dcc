/*
 * Drives a crane hook that grabs objects tagged PickAble on contact and sets them down when the
 * hook reaches named trigger markers. OnCollisionEnter attaches the box to the hook. On levels 2,
 * 9, 10 and 16 it also records the box's children as rods. Entering a Climber trigger then
 * collects marker children, and PlacingRods tweens each rod onto its marker in turn.
 * WaitForToComplete ends a round, clears the shared lists and counter, and either completes the
 * level or reveals the next stage. Level 8 and Position markers place single pieces instead, and
 * count tracks placements on every path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityStandardAssets.Cameras;

public class Hook : MonoBehaviour
{
    /// <summary>
    /// True while a box hangs from the hook; it blocks a second pickup and gates every placement
    /// trigger.
    /// </summary>
    public bool isPick;
    /// <summary>
    /// Rods taken from the held box's children in child order; each index pairs with the same index
    /// in rodsPositions.
    /// </summary>
    public List<GameObject> placingRods;
    public List<GameObject> rodsPositions;
    public Transform[] level8Positions;
    public GameObject myBox;
    public GameObject parentLoader;
    public GameObject placingObject;
    public bool placingGate;
    /// <summary>
    /// Shared progress counter: placements done on level 8 and at Position markers, and the index
    /// of the rod being tweened; WaitForToComplete resets it to 0.
    /// </summary>
    private int count = 0;
    /// <summary>
    /// Child count of the held box, read at pickup; it sets how many rods are placed and how many
    /// Climber children are collected.
    /// </summary>
    private int childCount;
    private Vector3 position;
    private Quaternion rotation;
    /// <summary>
    /// Number of finished rod rounds, which sets the stage order on levels 9 and 16.
    /// </summary>
    private int placingCount = 0;
    private int attempt = 1;
    /// <summary>
    /// Tween duration for each rod and the wait before a round finishes; reset on every collision.
    /// </summary>
    private float time;


    [Header("Switch to Loader")]
    public RCC_CarControllerV3 loaderRCC;
    public RCC_CarControllerV3 mobileCranRcc;
    public GameObject arrows;
    public GameObject camTargetNew;
    public GameObject animatedObj;
    public GameObject mCranFreak;
    public GameObject mCranControlls;



    [Header("Placeing more objects")]
    public GameObject walls;
    public GameObject animateWindwo;
    public GameObject climberToActive;
    public GameObject climberToDeactive;
    public GameObject toweMobileCrane;
    public GameObject towerMobileCreaFreak;
    public GameObject towerMobileCranPosition;
    public GameObject mobileCrane; 
    public GameObject pillerClimber;
    public GameObject platClimber;
    public GameObject gatClimber;
    public GameObject plates;
    public GameObject gate; 

    private void OnCollisionEnter(Collision other)
    {
        print("it's collide with: " + other.gameObject.name);

        // Level 10 places rods ten times faster: 0.05 s per rod instead of 0.5 s.
        if (Preferences.Instance.Level == 10)
        {
            time = 0.05f;
        }
        else
        {
            time = 0.5f;
        }
        if (other.gameObject.tag == "PickAble" && !isPick)
        {
            myBox = other.gameObject;
            childCount = other.gameObject.transform.childCount;
            // The collider is disabled and the Rigidbody removed so the box rides the hook as a
            // child, free of physics and further collisions.
            other.gameObject.GetComponent<BoxCollider>().enabled = false;
            other.gameObject.transform.parent = this.gameObject.transform;
            Destroy(other.gameObject.GetComponent<Rigidbody>());
            // && binds tighter than ||, so the name check applies only to level 2; on levels 9, 10
            // and 16 any PickAble box enters this branch.
            if (other.gameObject.name == "PickObjects" && Preferences.Instance.Level == 2 || Preferences.Instance.Level == 9|| Preferences.Instance.Level == 10 || Preferences.Instance.Level == 16 )
            {
                if (placingGate)
                {
                    gatClimber.SetActive(true);
                    gatClimber.GetComponent<BoxCollider>().enabled = true;
                }
                // After one finished round, swaps in the second-stage climber markers.
                if (placingCount == 1)
                {
                    climberToActive.SetActive(true);
                    climberToDeactive.SetActive(false);
                    pillerClimber.SetActive(false);
                    platClimber.SetActive(true);
                    gatClimber.SetActive(true);
                }
                // Children are recorded while still parented to the box; PlacingRods unparents
                // them one by one later.
                for (int i = 0; i < childCount; i++)
                {
                    placingRods.Add(other.gameObject.transform.GetChild(i).gameObject);
                }
            }
            else if (Preferences.Instance.Level == 14)
            {
                FindObjectOfType<CranController>().stopMove = true;
            }
            isPick = true;
        }
  
       
    }


    private void OnTriggerEnter(Collider other)
    {

        if (other.gameObject.name == "DestroyObj")
        {
            Destroy(other.gameObject);
        }

        if (other.gameObject.name == "Box")
        {

            if (Preferences.Instance.Level == 8 && isPick)
            {
                // Index 1 is the hook's second child; the piece goes to the loader and is tweened
                // over 2 s to the next level-8 slot, with its yaw fixed at 90 degrees.
                placingObject = this.gameObject.transform.GetChild(1).gameObject;
                placingObject.transform.parent = parentLoader.transform;
                placingObject.transform.DORotate(new Vector3(level8Positions[count].transform.eulerAngles.x, 90, level8Positions[count].transform.eulerAngles.z), 2.0f);
                placingObject.transform.DOMove(level8Positions[count].transform.position, 2.0f);
                placingObject.gameObject.GetComponent<BoxCollider>().enabled = false;
                count++;
                isPick = false;
                // count 0 and 1 select level8Positions[0] and [1]; after the second placement,
                // control passes from the mobile crane to the loader.
                if (count >= 2)
                {
                    print("SwitchToLoader");
                    SwithToLoader();
                }
            }
        }

        else if (other.gameObject.name == "Position" && isPick)
        {
            placingObject = this.gameObject.transform.GetChild(1).gameObject;
            // Unparented so it stays in world space; the marker is destroyed below so it cannot
            // take a second piece.
            placingObject.transform.parent = null;
            placingObject.transform.DORotate(new Vector3(other.transform.localEulerAngles.x, other.transform.localEulerAngles.y, other.transform.localEulerAngles.z), 2.0f);
            placingObject.transform.DOMove(other.transform.position, 2.0f);
            placingObject.transform.DOScale(1f, 2.0f);
            placingObject.gameObject.GetComponent<BoxCollider>().enabled = false;
            count++;
            isPick = false;
            if (count >= 2)
            {
                FindObjectOfType<GameManager>().LevelComplete();
            }
            Destroy(other.gameObject);

        }

        else if (other.gameObject.name == "Climber")
        {

            if ((Preferences.Instance.Level == 2 || Preferences.Instance.Level == 9 || Preferences.Instance.Level == 10 || Preferences.Instance.Level == 16) && isPick)
            {
                other.gameObject.GetComponent<BoxCollider>().enabled = false;
                // Takes as many marker children as the box had rods, so the climber needs at least
                // childCount children; equal indices pair each rod with its marker.
                for (int i = 0; i < childCount; i++)
                {
                    rodsPositions.Add(other.gameObject.transform.GetChild(i).gameObject);
                }
                PlacingRods();
            }

        }


    }


    /// <summary>
    /// Hands control from the mobile crane to the loader: enables the loader's driving, hides the
    /// crane controls and points the free-look camera at the new target with a 20-unit wall-clip
    /// distance.
    /// </summary>
    private void SwithToLoader()
    {
        loaderRCC.canControl = true;
        mCranFreak.SetActive(false);
        mCranControlls.SetActive(false);
        loaderRCC.transform.gameObject.isStatic = false;
        mobileCranRcc.canControl = false;
        arrows.SetActive(true);
        FindObjectOfType<FreeLookCam>().m_LookAngle = 0;
        FindObjectOfType<FreeLookCam>().SetTarget(camTargetNew.transform);
        FindObjectOfType<FreeLookCam>().GetComponent<ProtectCameraFromWallClip>().closestDistance = 20f;
        animatedObj.SetActive(false);
    }

    /// <summary>
    /// Tweens rod count onto marker count and calls itself again from the tween's OnComplete, so
    /// rods move one after another rather than all at once.
    /// </summary>
    private void PlacingRods()
    {
        if (Preferences.Instance.Level == 9 || Preferences.Instance.Level == 16)
        {
            placingRods[count].transform.DOScale(1f, time);
        }
        // Unparenting first means destroying the box in WaitForToComplete does not also destroy
        // the placed rods.
        placingRods[count].transform.parent = null;
        placingRods[count].transform.DOLocalRotate
            (new Vector3(rodsPositions[count].transform.localEulerAngles.x, rodsPositions[count].transform.localEulerAngles.y, rodsPositions[count].transform.localEulerAngles.z), time);
        placingRods[count].transform.DOMove(rodsPositions[count].transform.position, time).OnComplete(() =>
        {
            count++;
            // count was already advanced, so count - 1 is the marker just reached.
            Destroy(rodsPositions[count - 1]);
            if (count < childCount)
            {
                PlacingRods();
            }

        });
        // The finish starts with the last rod's tween, and waits as long.
        if (count >= childCount - 1)
        {
            // With childCount 3 the calls run with count 0, 1 and 2, and only the third starts the
            // wait; with one rod, the first call starts it.
            StartCoroutine(WaitForToComplete());
        }


    }


    /// <summary>
    /// Waits one tween length, then resets the shared state, destroys the emptied box and picks the
    /// next stage by level and placingCount.
    /// </summary>
    IEnumerator WaitForToComplete()
    {
        yield return new WaitForSeconds(time);
        count = 0;
        isPick = false;
        placingRods.Clear();
        rodsPositions.Clear();
        Destroy(myBox.gameObject);
        this.gameObject.GetComponent<BoxCollider>().enabled = true;
        if (Preferences.Instance.Level == 2 || Preferences.Instance.Level == 10)
        {
            FindObjectOfType<GameManager>().LevelComplete();
        }
        else if(Preferences.Instance.Level == 9)
        {
            // Level 9 has two rounds: the first reveals the walls, the second completes the level.
            if (placingCount == 0)
            {
                PlacingWalls();
                placingCount += 1;
            }

            else
            {
                FindObjectOfType<GameManager>().LevelComplete();
            }
        }
        else if(Preferences.Instance.Level == 16)
        {
            // Level 16: round one shows the plates and round two the gate and tower crane;
            // completion is checked after the stage step whenever placingGate is set.
            if (placingCount == 0)
            {
                PlacingPlates();
                placingCount += 1;
            }
            else if (placingCount == 1)
            {
                PlacingGate();
                placingCount += 1;
            }
            if (placingGate)
            {
                FindObjectOfType<GameManager>().LevelComplete();
            }
        }
    }


    void PlacingWalls()
    {
        walls.SetActive(true);
        animateWindwo.SetActive(true);
    }

    void PlacingPlates()
    {
        // With placingGate already set, the plates are skipped and the level ends.
        if (placingGate)
        {
            FindObjectOfType<GameManager>().LevelComplete();
            return;
        }
        pillerClimber.SetActive(false);
        plates.SetActive(true);
    }

    /// <summary>
    /// Replaces the mobile crane with the tower crane, moved to the marker's position and rotation,
    /// and shows the gate.
    /// </summary>
    void PlacingGate()
    {
        pillerClimber.SetActive(false);
        gate.SetActive(true);
        toweMobileCrane.SetActive(true);
        toweMobileCrane.transform.position = towerMobileCranPosition.transform.position;
        toweMobileCrane.transform.rotation = towerMobileCranPosition.transform.rotation;
        towerMobileCreaFreak.SetActive(true);
        mCranFreak.SetActive(false);
        mCranControlls.SetActive(false);
        mobileCrane.SetActive(false);
    }
}
