/*
 * Drives the player ball. It rides a rotator as a child of its transform, launches off on a tap,
 * may blast once more mid-air on a swipe, and reattaches to the next rotator it hits. A null
 * surface marks flight, and hasBlast is refilled on each landing. Landings, deaths, pickups and
 * input counts go to GameController, which also supplies the sound manager and palette. With ai
 * set, touch handlers return early and no score or coins are given, while landing and physics
 * still run.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Lean;

public class PlayerController : MonoBehaviour {

  private Rigidbody2D rb;
  public BlastRotator2D surface;
  public BlastRotator2D lastSurface;
  public Vector3 lastSurfaceLocalPosition;
  public Quaternion lastSurfaceLocalRotation;
  public Text scoreText;
  public float blastPower = 5f;
  /// <summary>
  /// Mid-air blast charge, cleared when used and set again on each rotator landing.
  /// </summary>
  private bool hasBlast = true;
  public bool secondBlastEnabled = true;
  public bool ai = true;
  public AudioClip getCoinSound;
  public AudioClip landOnCircleSound;
  public AudioClip launchSound;
  public AudioClip airBlastSound;
  public Transform airBlastPrefab;
  public Transform deathBlastPrefab;
  private GameController gameController;
  public Transform circleTextPrefab;
  private bool isStarted;
  public ParticleSystem trailParticles;
  /// <summary>
  /// Set on every finger press so OnFingerSwipe knows whether the gesture began while attached.
  /// </summary>
  private bool fingerDownOnSurface = true;

  // Use this for initialization
  void Start() {
    rb = GetComponent<Rigidbody2D>();
    gameController = GameObject.FindObjectOfType<GameController>();
    // Starts attached to the assigned rotator so it moves with it until the first launch.
    transform.parent = surface.transform;
    surface.Visit();
  }

  void OnEnable() {
    // The same three handlers are removed in OnDisable, so a disabled or destroyed player receives
    // no more touch events.
    LeanTouch.OnFingerSwipe += OnFingerSwipe;
    LeanTouch.OnFingerTap += OnFingerTap;
    LeanTouch.OnFingerDown += OnFingerDown;
  }

  protected virtual void OnDisable() {
    LeanTouch.OnFingerSwipe -= OnFingerSwipe;
    LeanTouch.OnFingerTap -= OnFingerTap;
    LeanTouch.OnFingerDown -= OnFingerDown;
  }

  // Update is called once per frame
  void Update() {
  }

  void OnCollisionEnter2D(Collision2D coll) {
    // Only attaches while in flight; touching another rotator while already attached does nothing
    // here.
    if (surface == null && coll.gameObject.tag == "Rotator") {
      hasBlast = true;
      trailParticles.Play();
      surface = coll.gameObject.GetComponent<BlastRotator2D>();
      transform.parent = surface.transform;
      // With gravity and velocity zeroed, the parent transform alone carries the player while
      // attached.
      rb.gravityScale = 0f;
      rb.velocity = Vector2.zero;
      rb.angularVelocity = 0f;
      Vector3 aim = transform.parent.position - transform.position;
      // Turns the player so transform.up points away from the rotator center: if the center lies
      // directly left, aim is (-1,0), the angle is 180+90=270, and up becomes (1,0), pointing
      // outward.
      float angle = Mathf.Atan2(aim.y, aim.x) * Mathf.Rad2Deg + 90f;
      transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

      //fail if bad part of half bad was hit
      if (surface.halfBad && coll.collider.transform.InverseTransformPoint(coll.contacts[0].point).y < 0f) {
        PlayerDied("halfbad");
        return;
      }

      //player only gets score if on off;
      if (!surface.Visit()) {
        //add 1 to score (only if player, not ai)
        if (!ai) {
          gameController.PlayerGotScore(1);

          // The score label is placed 0.2 back in z and 0.05 below the rotator center and shows
          // the updated score.
          Transform circleText = Instantiate(circleTextPrefab, surface.transform.position + Vector3.back * 0.2f + Vector3.down * 0.05f, Quaternion.identity) ;
          circleText.GetComponent<TextMesh>().text = gameController.GetScore().ToString();
          circleText.GetComponent<TextMesh>().color = gameController.palette.GetHighlightColor();
          if (surface.backAndForth) {
            surface.followerText = circleText;
          }
          // The shadow copy uses the background color, a small offset and 1.1 scale, and is
          // parented to the label so it moves and is destroyed along with it.
          Transform circleTextShadow = Instantiate(circleTextPrefab, circleText.position + Vector3.forward * 0.08f + Vector3.down * 0.03f + Vector3.right * 0.05f, Quaternion.identity);
          circleTextShadow.GetComponent<TextMesh>().text = gameController.GetScore().ToString();
          circleTextShadow.GetComponent<TextMesh>().color = gameController.palette.GetBackgroundColor();
          circleTextShadow.localScale = circleTextShadow.localScale * 1.1f;
          circleTextShadow.parent = circleText;
          gameController.lastCircleText = circleText;
        }

        gameController.sfxManager.PlaySFX(gameController.sfxManager.landRotatorSFX, 1f);
        gameController.sfxManager.PlayRandomSFX(gameController.sfxManager.impactVoiceSFX, 0.75f);
        gameController.sfxManager.StopFallWarningSound();
      } else {

        gameController.sfxManager.PlaySFX(gameController.sfxManager.landRotatorOldSFX, 1f);
        gameController.sfxManager.PlayRandomSFX(gameController.sfxManager.impactVoiceSFX, 0.75f);
        gameController.sfxManager.StopFallWarningSound();
      }

      // Stores the landing pose relative to the rotator, which GameController receives right
      // after.
      SetLastSurface();
      gameController.SetLastRotator(lastSurface, lastSurfaceLocalPosition, lastSurfaceLocalRotation);

      
    } else if (coll.gameObject.tag == "Enemy") {
      Instantiate(deathBlastPrefab, transform.position, Quaternion.identity);
      gameController.sfxManager.PlaySFX(gameController.sfxManager.dieBladeSFX, 1f);
      PlayerDied("enemy");
    } else if (coll.gameObject.tag == "Wall") {
      gameController.sfxManager.PlaySFX(gameController.sfxManager.wallImpactSFX, 0.5f);
    }
  }

  void OnTriggerEnter2D(Collider2D other) {
    if (other.tag == "Pickup") {
      if (!ai) {
        gameController.PlayerGotCoin(1);
      }
      gameController.sfxManager.PlayDiamondSFX();
      // Fades and grows the pickup over 0.5 s and destroys it after the same delay; the lookups
      // expect child 0 to have its own child 0.
      other.GetComponentInChildren<SpriteRenderer>().DOFade(0f, 0.5f);
      other.transform.GetChild(0).GetChild(0).GetComponentInChildren<SpriteRenderer>().DOFade(0f, 0.5f);
      other.transform.GetChild(0).DOScale(1.5f, 0.5f);
      Destroy(other.gameObject, 0.5f);
    }
  }

  /// <summary>
  /// Searches every rotator in the scene for the least distance, clears velocity, and pushes toward
  /// the nearest one at 0.75 of blastPower, using up the mid-air charge.
  /// </summary>
  void BlastTowardsClosestRotator() {
    hasBlast = false;
    BlastRotator2D[] allBlastRotators = GameObject.FindObjectsOfType<BlastRotator2D>();
    BlastRotator2D closest = null;
    float distance = Mathf.Infinity;
    foreach (BlastRotator2D rotator in allBlastRotators) {
      float curDist = Vector3.Distance(transform.position, rotator.transform.position);
      if (curDist < distance) {
        distance = curDist;
        closest = rotator;
      }
    }
    rb.velocity = Vector3.zero;
    rb.AddForce( (closest.transform.position - transform.position).normalized * blastPower * 0.75f, ForceMode2D.Impulse);
  }

  public void OnFingerSwipe(LeanFinger finger) {
    if (ai) {
      return;
    }
    //player swiped, launch 2nd swipe if possible
    if (secondBlastEnabled && hasBlast && surface == null) {
      if (gameController) {
        gameController.swipes++;
      }
      hasBlast = false;
      trailParticles.Stop();
      rb.velocity = Vector3.zero;
      rb.AddForce( finger.ScaledSwipeDelta.normalized * blastPower, ForceMode2D.Impulse );
      gameController.sfxManager.PlayRandomSFX(gameController.sfxManager.airBlastSFX, 1f);
      gameController.sfxManager.PlayFallWarningSound();
      GameObject.Destroy(Instantiate(airBlastPrefab, transform.position, Quaternion.identity).gameObject, 2f);
    } else if (secondBlastEnabled && hasBlast == false && surface == null) {
      gameController.sfxManager.PlaySFX(gameController.sfxManager.emptyBlastSFX, 1f);
    }

    // A swipe on a rotator acts as a tap only if the finger went down while attached, so a swipe
    // started in the air and ended after landing doesn't launch. The null finger is never read by
    // OnFingerTap.
    if (surface != null && fingerDownOnSurface) {
      if (gameController) {
        gameController.swipeToTaps++;
      }
      OnFingerTap(null);
    }
  }

  public void PlayerDied(string how) {
    gameController.sfxManager.StopFallWarningSound();
    Debug.Log("Player Died: " + how + ", " + gameController);
    gameController.PlayerDied(how);
    // After this the player object is gone, so no more collisions or input reach it.
    GameObject.Destroy(gameObject);
  }

  public void OnFingerTap(LeanFinger finger) {
    if (ai) {
      return;
    }
    if (gameController) {
      gameController.taps++;
    }
    // Taps while the GUI is in use are still counted but don't launch.
    if (surface != null && !LeanTouch.GuiInUse) {
      if (gameController && gameController.GetScore() == 0) {
        gameController.GetInterface().HideTutorialText();
      }
      surface.Leave();
      // Because transform.up was set to face away from the center on landing, the impulse sends
      // the player outward, and gravity returns once it is unparented.
      rb.AddForce(transform.up * blastPower, ForceMode2D.Impulse);
      surface = null;
      transform.parent = null;
      rb.gravityScale = 1f;
      gameController.sfxManager.PlayRandomSFX(gameController.sfxManager.blastSFX, 1f);
      gameController.sfxManager.PlayRandomSFX(gameController.sfxManager.blastVoiceSFX, 1f);
      GameObject.Destroy(Instantiate(airBlastPrefab, transform.position, Quaternion.identity).gameObject, 2f);
    }
  }

  void SetLastSurface() {
    lastSurface = surface;
    lastSurfaceLocalPosition = transform.localPosition;
    lastSurfaceLocalRotation = transform.localRotation;
  }

  public void SetPalette(ColorPallete palette) {
    GetComponent<SpriteRenderer>().sprite = palette.playerSprite;
    // Also changes the prefab assets' particle colors, so every later blast instance uses this
    // palette.
    GetComponentInChildren<ParticleSystem>().startColor = palette.miscColor;
    airBlastPrefab.GetComponent<ParticleSystem>().startColor = palette.miscColor;
    deathBlastPrefab.GetComponent<ParticleSystem>().startColor = palette.hazardColor;

  }

  void OnFingerDown(LeanFinger finger) {
    
    fingerDownOnSurface = surface != null;
  }
  
}
