/*
 * Drives the battle camera as a state machine over a CameraControl2 spawned from a prefab, which
 * replaces any such component already in the scene. Public calls such as MoveToPlayer,
 * MoveToPosition, FollowPosition, the cinematic move and PlayAnimationClip check the current state
 * and enter a new one through a State* method. That method stores the start time and endpoints in
 * fields shared across states. Update is scheduled with the Director from the constructor; it
 * advances whichever state is animated and chains into the next state when its time runs out.
 * Destroy must be called to unschedule Update and drop the focus handler.
 */
using System;
using Client.Battle.CameraFlipAwareObjects;
using Geom2d;
using Shared.Battle;
using UnityEngine;
using Visual;
using Rect = Geom2d.Rect;

namespace Client.Visual.Modules
{
    public class CameraModule2
    {
        public bool IsCameraFlipped { get { return isCameraFlipped; } }
        private IVisualObjectTransformProvider playerTransform;
        
        private Camera camera;
        private CameraControl2 cameraControl;
        private readonly GameObjectsPool sceneObjectPool;
        private CameraSettings battleCameraSettings;
        public Camera Camera { get { return camera; } }
        private bool flipCamera180;

        public event ValueChangedDelegate<CameraUtils> OnCameraPostLateUpdate;
        
        #region State
        /// <summary>
        /// Update does per-frame work only for FollowPosition and the animated states. Init,
        /// Player, Position and WaitReturnFromCinematicPosition stay put until a public call
        /// changes the state.
        /// </summary>
        private enum State
        {
            Init,
            Player,
            Position,
            FollowPosition,
            PositionToPlayerAnimation,
            PositionToPositionAnimation,
            PositionToFollowPositionAnimation,
            CinematicPositionToCinematicPositionAnimation,
            StayInCinematicPosition,
            WaitReturnFromCinematicPosition,
            CinematicPositionToPlayerAnimation,
            PlayAnimation
        }
        
        private State _state = State.Init;
        #endregion
        public Vector3 TargetPosition
        {
            get { return cameraControl.Position; }
        }

        #region FollowPosition state data
        // Move
        private float animationStartTime;
        /// <summary>
        /// animationStartTime and animationDuration are shared by every timed state, so entering a
        /// new state overwrites the previous state's timing. PlayAnimation also stores -1 in
        /// animationStartTime once the curtains have opened.
        /// </summary>
        private float animationDuration;
        
        // Follow
        private Vector3 followPosition;
        private bool followPositionLimitSpeed;
        private Vector3 positionToFollowPositionStartPosition;
        #endregion

        #region PositionToPlayerAnimation state data
        private Vector3 positionToPlayerAnimationStartPosition;
        #endregion
                
        #region PositionToPositionAnimation state data
        private Vector3 positionToPositionAnimationStartPosition;
        private Vector3 positionToPositionAnimationEndPosition;
        #endregion
                
        #region CinematicPositionToCinematicPositionAnimation state data
        private Vector3 fromCinematicPosition;
        private CameraSettings fromCinematicSettings;
        private Vector3 toCinematicPosition;
        private CameraSettings toCinematicSettings;
        #endregion
        
        #region PlayAnimation state data
        /// <summary>
        /// Also used as the clip's name inside cinematicAnimation, both for AddClip/Play and for
        /// RemoveClip when the clip ends.
        /// </summary>
        private string animationClipPath; 
        /// <summary>
        /// Created on the first played clip and then reused for later clips.
        /// </summary>
        private Animation cinematicAnimation;
        #endregion
        
        #region StayInCinematicPosition state data
        /// <summary>
        /// A move duration of 0 makes the cinematic move finish on its first update.
        /// </summary>
        private float cinematicMoveDuration;
        private float cinematicStayDuration;
        private bool cinematicReturnToPlayer;
       
        #endregion
        
        #region CinematicPositionToPlayerAnimation state data
        private float cinematicReturnToPlayerDuration;
        #endregion
        
        #region PlayAnimation state data
        private float cinematicCurtainsOpenDelay;
        #endregion

        /// <summary>
        /// The x component is the world x bound, and the y component is the world z bound.
        /// </summary>
        private Vector2 mapMinPoint;
        private Vector2 mapMaxPoint;
        private bool isCameraFlipped;

        public CameraModule2(
            GameObjectsPool battleScenePool,
            ICameraSettings cameraSettings,
            BattleTopology.PlayerRole clientRole)
        {
            // True only for team B when the settings ask to flip for the other team; flipCamera180
            // below is computed from the same two conditions.
            isCameraFlipped = cameraSettings.PrFlipForOtherTeam && clientRole.TeamId == BattleTopology.Team.B;
            // Any CameraControl2 already in the scene is destroyed, so the one spawned from the
            // pool below is the only game camera.
            cameraControl = UnityEngine.Object.FindObjectOfType<CameraControl2>();
            if (cameraControl != null)
            {
                UnityEngine.Object.Destroy(cameraControl.gameObject);
            }
            
            sceneObjectPool = battleScenePool;
            cameraControl = battleScenePool.SpawnAndReturnComponent<CameraControl2>("Assets/_DATA/Prefabs/Camera/GameCamera.prefab", true, true);
            cameraControl.SetAsDefaultGameCamera();
            cameraControl.OnCameraPostLateUpdate += CameraPostLateUpdate;
            flipCamera180 = clientRole.TeamId == BattleTopology.Team.B && cameraSettings.PrFlipForOtherTeam;
            // Tells the flip-aware objects whether the view is rotated by 180 degrees.
            CameraFlipAwareObject.ApplyFlip(flipCamera180);
            // Kept as the home settings. CinematicPositionToPlayerAnimationUpdate interpolates
            // back to them when a cinematic returns to the player.
            battleCameraSettings = FlipCameraSettings(new CameraSettings(cameraSettings), flipCamera180);

            cameraControl.Settings = battleCameraSettings;
            camera = cameraControl.GetComponent<Camera>();

            // Update runs through the Director's scheduler, so Destroy has to unschedule it.
            Client.Core.Director.Instance.StateScheduler.ScheduleUpdate(Update, 0f);
            Client.Core.Director.Instance.OnApplicationFocusChanged += OnApplicationFocusChanged;
            // Reads the map bounds once; every later StatePosition call clamps against them.
            SetMapBorders();
        }

        /// <summary>
        /// Relays the control's post-late-update event to this module's subscribers.
        /// </summary>
        private void CameraPostLateUpdate(CameraUtils cameraUtils)
        {
            if (OnCameraPostLateUpdate != null)
            {
                OnCameraPostLateUpdate(cameraUtils);
            }
        }

        private State state
        {
            get { return _state; }
            set
            {
                if (state != value)
                {
                    _state = value;
                }
            }
        }
        
        /// <summary>
        /// If the camera is already following the player, the new transform is bound to the control
        /// right away instead of waiting for the next state change.
        /// </summary>
        public IVisualObjectTransformProvider PlayerTransform
        {
            set
            {
                playerTransform = value;
                if (state == State.Player)
                {
                    StatePlayer();
                }
            }
        }
        /// <summary>
        /// A duration near zero snaps to the player. Any other duration eases there through
        /// PositionToPlayerAnimation, and this check keeps that state from dividing by zero. States
        /// not listed, including the cinematic ones and the other animations, ignore the call.
        /// </summary>
        public void MoveToPlayer(float duration = 0f)
        {
            if (playerTransform != null)
            {
                switch (state)
                {
                    case State.Init:
                        StatePlayer();
                        break;
                    case State.Position:
                    case State.FollowPosition:
                    case State.PositionToFollowPositionAnimation:
                        if (UnityEngine.Mathf.Approximately(duration, 0f))
                        {
                            StatePlayer();
                        }
                        else
                        {
                            StatePositionToPlayerAnimation(duration);
                        }
                        break;
                    case State.Player:
                        break;
                }
            }
            else
            {
                Log.e("No player transform in CameraModule");
            }
        }

        /// <summary>
        /// From Init the camera always snaps. From the listed states it snaps or eases depending on
        /// the duration, and in any other state it does nothing; the log fires only in the editor.
        /// </summary>
        public void MoveToPosition(Vector3 position, float duration = 0f)
        {
            switch (state)
            {
                case State.Init:
                    StatePosition(position);
                    break;
                case State.Player:
                case State.Position:
                case State.FollowPosition:
                case State.PositionToFollowPositionAnimation:
                    if (UnityEngine.Mathf.Approximately(duration, 0f))
                    {
                        StatePosition(position);
                    }
                    else
                    {
                        // The interpolation runs toward the raw end position, which is clamped to
                        // the map only when StatePosition takes over at alpha 1.
                        StatePositionToPositionAnimation(cameraControl.Position, position, duration);
                    }
                    break;
                default:
                    if (UnityEngine.Application.isEditor)
                    {
                        Log.e("CameraModule.MoveToPosition called in wrong state {0}", state);
                    }
                    break;
            }
        }

        /// <summary>
        /// Entering follow from another state always goes through a fixed 0.2 s ease. Once the
        /// camera is in FollowPosition, new targets only change the speed-capped goal unless
        /// forceQuick restarts the ease.
        /// </summary>
        public void FollowPosition(Vector3 position, bool forceQuick = false)
        {
            switch (state)
            {
                case State.Init:
                    // From Init the camera is first snapped, clamped, to the target, so following
                    // starts from there.
                    StatePosition(position);
                    StateFollowPosition(position);
                    break;
                case State.Player:
                case State.Position:
                case State.PositionToFollowPositionAnimation:
                    StatePositionToFollowPositionAnimation(position);
                    break;
                case State.FollowPosition:
                    if (forceQuick)
                    {
                        StatePositionToFollowPositionAnimation(position);
                    }
                    else
                    {
                        StateFollowPosition(position);
                    }
                    break;
                default:
                    if (UnityEngine.Application.isEditor)
                    {
                        Log.e("CameraModule.FollowPosition called in wrong state {0}", state);
                    }
                    break;
            }
        }

        public void MoveToCinematicPositionWaitAndReturnToPlayer(Vector position, float distance, float moveDuration, bool returnToPlayer = false, float stayDuration = 0f, float returnDuration = 0f)
        {
            switch (state)
            {
                case State.Player:
                case State.Position:
                case State.FollowPosition:
                case State.PositionToFollowPositionAnimation:
                case State.CinematicPositionToCinematicPositionAnimation:
                case State.StayInCinematicPosition:
                case State.WaitReturnFromCinematicPosition:
                    {
                        // The target settings are the current ones with only Distance replaced;
                        // the 2D target position is converted to 3D.
                        var finalSettings = cameraControl.Settings;
                        finalSettings.Distance = distance;
                        StateCinematicPositionToCinematicPositionAnimation(cameraControl.Position, cameraControl.Settings, position.ToVector3(), finalSettings, moveDuration, returnToPlayer, stayDuration, returnDuration);
                    }
                    break;
                default:
                    if (UnityEngine.Application.isEditor)
                    {
                        Log.e("CameraModule.MoveToPositionWaitAndReturnToPlayer called in wrong state {0}", state);
                    }
                    break;
            }
        }

        /// <summary>
        /// Allowed while a clip is already playing, in which case the new clip replaces it. In the
        /// other states only the editor logs the call.
        /// </summary>
        public void PlayAnimationClip(string clipPath, bool returnToPlayer = false, float stayDuration = 0f, float returnDuration = 0f, float curtainsOpenDelay = 0f)
        {
            switch (state)
            {
                case State.Player:
                case State.Position:
                case State.FollowPosition:
                case State.PositionToFollowPositionAnimation:
                case State.CinematicPositionToCinematicPositionAnimation:
                case State.StayInCinematicPosition:
                case State.WaitReturnFromCinematicPosition:
                case State.PlayAnimation:
                    StatePlayAnimation(clipPath, returnToPlayer, stayDuration, returnDuration, curtainsOpenDelay);
                    break;
                default:
                    if (UnityEngine.Application.isEditor)
                    {
                        Log.e("CameraModule.PlayAnimationClip called in wrong state {0}", state);
                    }
                    break;
            }
        }
        
        /// <summary>
        /// Acts only during the cinematic move, stay or wait states; in any other state the call is
        /// ignored.
        /// </summary>
        public void ReturnToPlayer(float duration)
        {
            if (playerTransform != null)
            {
                switch (state)
                {
                    case State.CinematicPositionToCinematicPositionAnimation:
                    case State.StayInCinematicPosition:
                    case State.WaitReturnFromCinematicPosition:
                        StateCinematicPositionToPlayerAnimation(duration);
                        break;
                }
            }
            else
            {
                Log.e("No player transform in CameraModule");
            }
        }

        /// <summary>
        /// Pins the camera at its current position, clamped to the map. This stops any follow or
        /// animation, because Update does nothing in the Position state.
        /// </summary>
        public void Freeze()
        {
            StatePosition(cameraControl.Position);
        }

        /// <summary>
        /// Computed fresh on each read from the camera's current pose.
        /// </summary>
        public Rect CameraProjection
        {
            get { return GetProjection(camera); }
        }

        /// <summary>
        /// The scheduler and focus subscriptions made in the constructor are removed here.
        /// </summary>
        public void Destroy()
        {
            Client.Core.Director.Instance.StateScheduler.Unschedule(Update, false);
            Client.Core.Director.Instance.OnApplicationFocusChanged -= OnApplicationFocusChanged;
            
        }
        
        #region Update
        public void Update()
        {
            switch (state)
            {
                case State.FollowPosition:
                    FollowPositionUpdate();
                    break;
                case State.PositionToPlayerAnimation:
                    PositionToPlayerAnimationUpdate();
                    break;
                case State.PositionToPositionAnimation:
                    PositionToPositionAnimationUpdate();
                    break;
                case State.CinematicPositionToCinematicPositionAnimation:
                    CinematicPositionToCinematicPositionUpdate();
                    break;
                case State.StayInCinematicPosition:
                    StayInCinematicPositionUpdate();
                    break;
                case State.CinematicPositionToPlayerAnimation:
                    CinematicPositionToPlayerAnimationUpdate();
                    break;
                case State.PositionToFollowPositionAnimation:
                    PositionToFollowPositionAnimationUpdate();
                    break;
                case State.PlayAnimation:
                    PlayAnimationUpdate();
                    break;
            }
        }
        #endregion
        
        #region Player
        private void StatePlayer()
        {
            // Binding the transform lets CameraControl2 track the player itself; the other states
            // clear TargetTransform and drive TargetPosition directly.
            cameraControl.TargetTransform = playerTransform;
            state = State.Player;
        }
        #endregion

        #region Position
        private void StatePosition(Vector3 position)
        {
            cameraControl.TargetTransform = null;
            // Clamping also forces y to 0, so a held position always lies on the ground plane
            // inside the map.
            position = ClampByMapBorders(position);
            cameraControl.TargetPosition = position;

            state = State.Position;
        }
        #endregion

        #region FollowPosition
        /// <summary>
        /// Only stores the goal; FollowPositionUpdate moves toward it each frame.
        /// </summary>
        private void StateFollowPosition(Vector3 position)
        {
            this.followPosition = position;
            state = State.FollowPosition;
        }

        /// <summary>
        /// Moves at most 50 units per second toward followPosition. With deltaTime 0.02 the cap is
        /// 1 unit per frame (compared as squared length 1). A goal 3 units away (squared length 9)
        /// is approached by 1 unit that frame. A goal 0.5 units away (squared length 0.25) is
        /// reached in one step.
        /// </summary>
        private void FollowPositionUpdate()
        {
            var targetPosition = cameraControl.TargetPosition;
            var direction = (followPosition - targetPosition);
            var sqrMagnitude = direction.sqrMagnitude;
            if (!UnityEngine.Mathf.Approximately(sqrMagnitude, 0f))
            {
                // The per-frame step limit, squared so it can be compared with sqrMagnitude
                // without a square root.
                var maxMove = 50f*UnityEngine.Time.deltaTime*(50f*UnityEngine.Time.deltaTime);
                if (sqrMagnitude > maxMove)
                {
                    direction = 50f*UnityEngine.Time.deltaTime*direction.normalized;
                }
                cameraControl.TargetPosition = targetPosition + direction;
                cameraControl.TargetTransform = null;
            }
        }
        #endregion

        #region PositionToFollowPositionAnimation
        private void StatePositionToFollowPositionAnimation(Vector3 position)
        {
            // Re-entering while the ease is running keeps the original start time and start point
            // and only retargets, so repeated calls do not restart the 0.2 s ease.
            if (state != State.PositionToFollowPositionAnimation)
            {
                animationStartTime = UnityEngine.Time.time;
                positionToFollowPositionStartPosition = cameraControl.Position;
                animationDuration = 0.2f;
            }
            followPosition = position;
            state = State.PositionToFollowPositionAnimation;
        }

        private void PositionToFollowPositionAnimationUpdate()
        {
            // With duration 0.2, at 0.1 s alpha is 0.5. SmoothStep keeps 0.5 at 0.5, so the camera
            // is halfway, while easing in and out at the ends.
            float alpha = UnityEngine.Mathf.Clamp01((UnityEngine.Time.time - animationStartTime) / animationDuration);

            cameraControl.TargetPosition = UnityEngine.Vector3.Lerp(positionToFollowPositionStartPosition, followPosition, UnityEngine.Mathf.SmoothStep(0, 1, alpha));
            cameraControl.TargetTransform = null;

            if (alpha >= 1f)
            {
                StateFollowPosition(followPosition);
            }
        }
        #endregion

        #region PositionToPlayerAnimation
        private void StatePositionToPlayerAnimation(float duration)
        {
            animationDuration = duration;
            animationStartTime = UnityEngine.Time.time;
            positionToPlayerAnimationStartPosition = cameraControl.Position;
            state = State.PositionToPlayerAnimation;
        }

        private void PositionToPlayerAnimationUpdate()
        {
            float alpha = UnityEngine.Mathf.Clamp01((UnityEngine.Time.time - animationStartTime) / animationDuration);

            // The end point is read from the player every frame, so the ease lands on a moving
            // player.
            cameraControl.TargetPosition = UnityEngine.Vector3.Lerp(positionToPlayerAnimationStartPosition, playerTransform.Position, UnityEngine.Mathf.SmoothStep(0, 1, alpha));
            cameraControl.TargetTransform = null;

            if (alpha >= 1f)
            {
                StatePlayer();
            }
        }
        #endregion
        
        #region PositionToPositionAnimation
        /// <summary>
        /// startPosition is the control's actual position at call time, so the ease starts from
        /// where the camera is.
        /// </summary>
        private void StatePositionToPositionAnimation(Vector3 startPosition, Vector3 endPosition, float duration)
        {
            animationDuration = duration;
            animationStartTime = UnityEngine.Time.time;
            positionToPositionAnimationStartPosition = startPosition;
            positionToPositionAnimationEndPosition = endPosition;
            state = State.PositionToPositionAnimation;
        }

        private void PositionToPositionAnimationUpdate()
        {
            float alpha = UnityEngine.Mathf.Clamp01((UnityEngine.Time.time - animationStartTime) / animationDuration);

            cameraControl.TargetPosition = UnityEngine.Vector3.Lerp(positionToPositionAnimationStartPosition, positionToPositionAnimationEndPosition, UnityEngine.Mathf.SmoothStep(0, 1, alpha));
            cameraControl.TargetTransform = null;

            if (alpha >= 1f)
            {
                StatePosition(positionToPositionAnimationEndPosition);
            }
        }
        #endregion
        
        #region CinematicPositionToCinematicPosition
        /// <summary>
        /// The return flag and the stay and return durations are carried through the move so that
        /// StayInCinematicPosition can use them afterwards.
        /// </summary>
        private void StateCinematicPositionToCinematicPositionAnimation(Vector3 fromPosition, CameraSettings fromSettings, Vector3 toPosition, CameraSettings toSettings, float moveDuration, bool returnToPlayer, float stayDuration, float returnDuration)
        {
            fromCinematicPosition = fromPosition;
            fromCinematicSettings = fromSettings;
            toCinematicPosition = toPosition;
            toCinematicSettings = toSettings;
            cinematicMoveDuration = moveDuration;
            cinematicReturnToPlayer = returnToPlayer;
            cinematicStayDuration = stayDuration;
            cinematicReturnToPlayerDuration = returnDuration;
            animationStartTime = UnityEngine.Time.time;
            state = State.CinematicPositionToCinematicPositionAnimation;
        }

        private void CinematicPositionToCinematicPositionUpdate()
        {
            // A zero duration jumps straight to alpha 1 instead of dividing by zero.
            float alpha = cinematicMoveDuration != 0f ? UnityEngine.Mathf.Clamp01((UnityEngine.Time.time - animationStartTime) / cinematicMoveDuration) : 1f;
            float s = UnityEngine.Mathf.SmoothStep(0, 1, alpha);

            cameraControl.TargetTransform = null;
            // The settings are interpolated with the position, so zoom and angles blend together
            // with the move.
            cameraControl.Settings = CameraSettings.Lerp(fromCinematicSettings, toCinematicSettings, s);
            cameraControl.TargetPosition = UnityEngine.Vector3.Lerp(fromCinematicPosition, toCinematicPosition, s);

            if (alpha >= 1f)
            {
                // On arrival the stored stay and return parameters are handed on to the stay
                // state.
                StateStayInCinematicPosition(cinematicReturnToPlayer, cinematicStayDuration, cinematicReturnToPlayerDuration);
            }
        }
        #endregion
        
        #region PlayAnimation
        private void StatePlayAnimation(string clipPath, bool returnToPlayer, float stayDuration, float returnDuration, float curtainsOpenDelay)
        {
            animationClipPath = clipPath;
            AnimationClip animClip = null;
            
            int startIndex = clipPath.IndexOf("Resources");
            // Only a path containing .fbx or .anim after its first character yields a clip: .fbx
            // loads a model and takes its Animation component's clip, and .anim loads an
            // AnimationClip directly. Any other path leaves animClip null, and the state does not
            // change.
            if(clipPath.IndexOf(".fbx")>0)
            {
                if(startIndex>0)
                    clipPath = clipPath.Substring(startIndex + 10);
                clipPath = clipPath.Substring(0, clipPath.LastIndexOf('.'));
                // The asset is loaded by the path as passed in, kept in animationClipPath.
                var model = ResourceSystem.Instance.LoadAsset<UnityEngine.GameObject>(animationClipPath);
                if(model!=null)
                {
                    var anim = model.GetComponent<UnityEngine.Animation>();
                    if(anim != null)
                    {
                        animClip = anim.clip;
                    }
                }
            }
            else if(clipPath.IndexOf(".anim")>0)
            {
                if(startIndex>0)
                    clipPath = clipPath.Substring(startIndex + 10);
                clipPath = clipPath.Substring(0, clipPath.LastIndexOf('.'));
                Log.d("ANIMATIONCLIPPATH3 {0}", clipPath);
                animClip = ResourceSystem.Instance.LoadAsset<AnimationClip>(animationClipPath);
                Log.d("CLIP {0}", animClip);
            }
            
            if(animClip != null)
            {
                if (cinematicAnimation == null)
                {
                    cinematicAnimation = cameraControl.gameObject.AddComponent<Animation>();
                    cinematicAnimation.playAutomatically = false;
                    cinematicAnimation.animatePhysics = false;
                }
                // The clip is registered under its full path, and that name is used to play it and
                // later to remove it.
                cinematicAnimation.AddClip(animClip, animationClipPath);
            
                // If Play fails, no parameters are stored and the camera stays in its current
                // state.
                if (cinematicAnimation.Play(animationClipPath))
                {
                    animationStartTime = UnityEngine.Time.time;
                    cinematicReturnToPlayer = returnToPlayer;
                    cinematicStayDuration = stayDuration;
                    cinematicReturnToPlayerDuration = returnDuration;
                    cinematicCurtainsOpenDelay = curtainsOpenDelay;
                    cameraControl.TargetTransform = null;
                    // Cleared while the clip drives the camera object; PlayAnimationUpdate sets it
                    // back to true when the clip stops.
                    cameraControl.Updated = false;
                    state = State.PlayAnimation;
                }
            }
        }

        private void PlayAnimationUpdate()
        {
            // When the clip stops, the clip is removed and the pose it left is converted back into
            // control settings. That way the control resumes from the final animated frame.
            if (!cinematicAnimation.isPlaying)
            {
                cinematicAnimation.RemoveClip(animationClipPath);
                StateStayInCinematicPosition(cinematicReturnToPlayer, cinematicStayDuration, cinematicReturnToPlayerDuration);

                var trafo = cameraControl.transform;
                var position = trafo.position;
                var settings = cameraControl.Settings;
                var angles = trafo.rotation.eulerAngles;
                settings.Alpha = angles.x;
                settings.Beta = angles.y;
                settings.FOV = camera.fieldOfView;
                // Reverses the control's placement: the control puts the camera at TargetPosition
                // plus Offset plus Rotation times (0, 0, -Distance). Subtracting those terms
                // recovers the target point that produces the current transform.
                position = position - cameraControl.Offset - settings.Rotation * new UnityEngine.Vector3(0, 0, -settings.Distance);
                cameraControl.TargetPosition = position;
                cameraControl.Settings = settings;
                cameraControl.Updated = true;
            }
            else if (animationStartTime > 0f && UnityEngine.Time.time - animationStartTime > cinematicCurtainsOpenDelay)
            {
                // Runs once the elapsed time exceeds cinematicCurtainsOpenDelay; a delay of 0
                // opens the curtains on the first update after any time has passed.
                CameraCurtains curtains = UISystem.WindowsPool.Instance.CameraCurtains;
                if (curtains != null)
                {
                    curtains.CurtainsOpen();
                }
                // The -1 marker fails the check above, so the curtains are opened only once per
                // clip.
                animationStartTime = -1f;
            }
        }

        #endregion

        #region StayInCinematicPosition
        /// <summary>
        /// The stay timer starts now, whichever state called this.
        /// </summary>
        private void StateStayInCinematicPosition(bool returnToPlayer, float stayDuration, float returnDuration)
        {
            cinematicReturnToPlayer = returnToPlayer;
            cinematicStayDuration = stayDuration;
            cinematicReturnToPlayerDuration = returnDuration;
            animationStartTime = UnityEngine.Time.time;
            state = State.StayInCinematicPosition;
        }

        /// <summary>
        /// Once cinematicStayDuration has passed, the camera either starts the return to the player
        /// or parks in WaitReturnFromCinematicPosition.
        /// </summary>
        private void StayInCinematicPositionUpdate()
        {
            var diff = UnityEngine.Time.time - animationStartTime;
            if (diff > cinematicStayDuration)
            {
                if (cinematicReturnToPlayer)
                {
                    // With no player transform yet the camera stays here and returns once one is set.
                    if (playerTransform != null)
                        StateCinematicPositionToPlayerAnimation(cinematicReturnToPlayerDuration);
                    return;
                }

                // The wait state has no per-frame work; the camera stays until ReturnToPlayer or
                // another public call moves it.
                StateWaitReturnFromCinematicPosition();
            }
        }

        private void StateWaitReturnFromCinematicPosition()
        {
            state = State.WaitReturnFromCinematicPosition;
        }
        #endregion
        
        #region CinematicPositionToPlayerAnimation
        /// <summary>
        /// The start pose is captured from wherever the control is now, so the return works from
        /// the cinematic states and from ReturnToPlayer alike.
        /// </summary>
        private void StateCinematicPositionToPlayerAnimation(float returnDuration)
        {
            cinematicReturnToPlayerDuration = returnDuration;
            animationStartTime = UnityEngine.Time.time;
            fromCinematicPosition = cameraControl.Position;
            fromCinematicSettings = cameraControl.Settings;
            state = State.CinematicPositionToPlayerAnimation;
        }

        private void CinematicPositionToPlayerAnimationUpdate()
        {
            // A zero duration jumps straight to alpha 1, so the return completes on its first
            // update.
            float alpha = cinematicReturnToPlayerDuration != 0f ? 
                UnityEngine.Mathf.Clamp01((UnityEngine.Time.time - animationStartTime) / cinematicReturnToPlayerDuration) : 1f;
            float s = UnityEngine.Mathf.SmoothStep(0, 1, alpha);

            cameraControl.TargetTransform = null;
            cameraControl.Settings = CameraSettings.Lerp(fromCinematicSettings, battleCameraSettings, s);
            // Blends the settings back to battleCameraSettings while the position follows the
            // player's current position each frame.
            cameraControl.TargetPosition = UnityEngine.Vector3.Lerp(fromCinematicPosition, playerTransform.Position, s);

            if (alpha >= 1f)
            {
                StatePlayer();
            }
        }
        #endregion

        /// <summary>
        /// Casts rays through the four screen corners onto the ground plane y = 0 and returns their
        /// bounding box in x and z.
        /// </summary>
        private static Rect GetProjection(Camera camera)
        {
            Vector3 p1 = new Vector3(0, 0, 0);
            Vector3 p2 = new Vector3(camera.pixelWidth, 0, 0);
            Vector3 p3 = new Vector3(0, camera.pixelHeight, 0);
            Vector3 p4 = new Vector3(camera.pixelWidth, camera.pixelHeight, 0);
            Ray ray1 = camera.ScreenPointToRay(p1);
            Ray ray2 = camera.ScreenPointToRay(p2);
            Ray ray3 = camera.ScreenPointToRay(p3);
            Ray ray4 = camera.ScreenPointToRay(p4);
            Vector3 gp1 = RaycastWithYPlane(ray1);
            Vector3 gp2 = RaycastWithYPlane(ray2);
            Vector3 gp3 = RaycastWithYPlane(ray3);
            Vector3 gp4 = RaycastWithYPlane(ray4);
            
            float maxX = MathfUtils.Max(gp1.x, gp2.x, gp3.x, gp4.x);
            float minX = MathfUtils.Min(gp1.x, gp2.x, gp3.x, gp4.x);
            float maxY = MathfUtils.Max(gp1.z, gp2.z, gp3.z, gp4.z);
            float minY = MathfUtils.Min(gp1.z, gp2.z, gp3.z, gp4.z);
            
            // Passed as left x, top z (the largest z), width and height.
            return new Rect(minX, maxY, maxX - minX, maxY - minY);
        }

        /// <summary>
        /// Finds where a ray meets the plane y = 0. For an origin at y = 10 and a direction with y
        /// = -0.5, dn is 0.5 and t is 20, so the hit point has y = 10 - 10 = 0. A ray parallel to
        /// the plane gets an infinite t.
        /// </summary>
        private static Vector3 RaycastWithYPlane(Ray ray)
        {
            float dn = Vector3.Dot(new Vector3(0,-1,0), ray.direction);
            float t;
            if (Mathf.Approximately(dn, 0f))
            {
                t = Mathf.Infinity;
            }
            else
            {
                t = (ray.origin.y) / dn;
            }
            return ray.origin + ray.direction * t;
        }

        /// <summary>
        /// On regaining focus, a camera that was following a position snaps back to the player,
        /// because MoveToPlayer uses duration 0. It does this only if a player transform is set.
        /// </summary>
        private void OnApplicationFocusChanged(bool focusStatus)
        {
            if (focusStatus)
            {
                switch (state)
                {
                    case State.FollowPosition:
                    case State.PositionToFollowPositionAnimation:
                        MoveToPlayer();
                        break;
                }
            }
        }

        /// <summary>
        /// Turns the view around by adding 180 degrees to the yaw (Beta) when flip is set, and
        /// otherwise leaves the settings unchanged.
        /// </summary>
        private CameraSettings FlipCameraSettings(CameraSettings settings, bool flip)
        {
            if (flip)
            {
                settings.Beta += 180.0f;
                return settings;
            }
            return settings;
        }

        /// <summary>
        /// If the scene has no ReferencePoint, an error is logged and the bounds are not set.
        /// </summary>
        private void SetMapBorders()
        {
            ReferencePoint refPoint = UnityEngine.Object.FindObjectOfType<ReferencePoint>();
            if (refPoint == null)
            {
                Log.e("CameraModule2.SetMapSize: can't find the ReferencePoint");
                return;
            }
            
            UnityEngine.Vector2 mapSize = new UnityEngine.Vector2(refPoint.MapWidth, refPoint.MapHeight);
            UnityEngine.Vector2 mapCenterXZ = new UnityEngine.Vector2(refPoint.MapCenter.x, refPoint.MapCenter.y);
            // The bounds are the map centre minus and plus half the size. MapCenter's y is taken
            // as world z. For example, a width of 100, a height of 60 and a centre of (10, 20)
            // give a min of (-40, -10) and a max of (60, 50).
            mapMinPoint = mapCenterXZ - mapSize * 0.5f;
            mapMaxPoint = mapCenterXZ + mapSize * 0.5f;
        }

        /// <summary>
        /// Clamps x and z into the map rectangle and puts the point on the ground with y = 0.
        /// </summary>
        private Vector3 ClampByMapBorders(Vector3 position)
        {
            return new Vector3
            {
                x = Mathf.Clamp(position.x, mapMinPoint.x, mapMaxPoint.x),
                y = 0f,
                z = Mathf.Clamp(position.z, mapMinPoint.y, mapMaxPoint.y)
            };
        }
    }
}
