using UnityEngine;

/// <summary>
/// Component that synchronizes ball's animation clip with its vertical movment.
/// Clip defines only vertical movement, corresponding to gravity acceleration and is systematically
/// being played no matter what's the real ball's movement.
/// This component checks, whether ball's movment matches one defined in clip and syncrhonizes timing
/// events if ball hits the platform in different time.
/// </summary>
[RequireComponent(typeof(Animation))]
public class BallSynchronizer : MonoBehaviour
{
  /// <summary>
  /// Time offset for synchronization to take place.
  /// Time can be faster (negative offset) or larger (positive offset).
  /// For the purpose of better visual perception it is better to make
  /// synchronzation take place a little bit sooner than real physic
  /// would make it - to let player know, that contact is truly
  /// registered by the game.
  /// </summary>
  [SerializeField]
  public float synchronizeTimeOffset = 0f;

  /// <summary>
  /// Clip "idle" written vertical velocity last frame.
  /// </summary>
  private float lastFrameBallVerticalVelocity;
  /// <summary>
  /// Ball's position last frame.
  /// </summary>
  private Vector3 lastFramePosition;

  /// <summary>
  /// Minimum time between two synchronizations.
  /// </summary>
  private float cooldown;
  /// <summary>
  /// Clip that defines ball's vertical movement.
  /// </summary>
  [SerializeField]
  public AnimationClip fromClip;

  /// <summary>
  /// Time remaining until next synchronization is possible.
  /// </summary>
  private float cooldownRemainingTime;

  /// <summary>
  /// Cached reference to component.
  /// </summary>
  private Animation animation;

  /// <summary>
  /// Sensetiveness of synchronization.
  /// Sesetiveness = 1 leads to synchronization
  /// if platform collision is registered 1 frame sooner.
  /// Sensetiveness = 0.1 will make decision
  /// essentially based on average ball velocity combining
  /// velocities registred for 10 last frames.
  /// </summary>
  [SerializeField]
  public float synchronizationSensetiveness = 1f;

  private void Start()
  {
    // A cooldown of 30% of the clip length blocks repeated resyncs from jitter within a single
    // bounce.
    cooldown = fromClip.length * 0.3f;
    cooldownRemainingTime = cooldown;

    animation = GetComponent<Animation>();
  }

  /// <summary>
  /// Update synchronization.
  /// </summary>
  private void Update()
  {
    // This runs before lastFramePosition is set, so the first frame measures velocity from the
    // origin.
    cooldownRemainingTime -= Time.deltaTime;

    // (y-vel now) = current position - last position. Vertical velocity:
    var ballVerticalVelocity = (transform.position - lastFramePosition).y;
    // How animated ball really moves through space (in this very frame)
    // compared to the movement that animation states, we calculate as
    // combination of real velocity and velocity that animation states.
    // Sensetiveness coefficient allows to smoothen sudden changes of velocity.
    var animationCorrection = lastFrameBallVerticalVelocity * (1 - synchronizationSensetiveness) + synchronizationSensetiveness * ballVerticalVelocity;

    // Check if (no synchronization already made from last synchronized animation) and
    // (was falling last frame) and
    // (ball points towards the sky velocity-wise). 
    if (cooldownRemainingTime < 0f && lastFrameBallVerticalVelocity < 0f &&
        animationCorrection > 0f)
    {
      // Sync again.
      Invoke("SyncAnim", synchronizeTimeOffset);
      // Reset right away and not when SyncAnim runs, so a delayed invoke cannot be queued twice.
      cooldownRemainingTime = cooldown;
    }

    // Save last frame data for the next frame.
    lastFrameBallVerticalVelocity = animationCorrection;
    lastFramePosition = transform.position;
  }

  /// <summary>
  /// Synchronize by re-playing animation again from the beginning.
  /// </summary>
  private void SyncAnim()
  {
    animation.Stop();
    // Plays the component's default clip, which is not necessarily fromClip.
    animation.Play(animation.clip.name);
  }
}
