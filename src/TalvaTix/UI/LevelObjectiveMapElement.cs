/*
 * Map marker for one LevelObjective. SetTarget attaches it to an objective and subscribes it to
 * that objective and to either its task or its NPC area. From then on it drives a progress fill,
 * an NPC counter and the Selected and Highlighted animator flags. While enabled it also observes
 * the actor tracker, so selecting an actor or changing an actor's objective re-evaluates whether
 * this marker shows as selected. A tap assigns the objective to the selected actor.
 * FollowTransform, Animator and GradientFill are looked up lazily and cached.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalvaTix.UI
{
    public class LevelObjectiveMapElement : TouchableElement, 
                                            IObserver<ActorEventArgs>,
                                            IObserver<TaskEventArgs>,
                                            IObserver<StateUpdateEventArgs>,
                                            IObserver<LevelObjectiveEventArgs>
    {
        /// <summary>
        /// Mirrors the Selected animator flag; ChangeState writes it.
        /// </summary>
        public enum State
        {
            ShowDefault,
            ShowSelected,            
        }

        /// <summary>
        /// Holds the marker's animator. Without it, UpdateState leaves the animator flags
        /// untouched.
        /// </summary>
        public GameObject LocationElement;

        /// <summary>
        /// Shows progress for ObjectiveTasks
        /// </summary>
        public GameObject ProgressElement;
        
        public NPCAreaElement NPCAreaElement;

        private int SELECTED_HASH = Animator.StringToHash("Selected");
        private int HIGHLIGHTED_HASH = Animator.StringToHash("Highlighted");
        private State _currentState;
        private FollowTransform _follow;
        private Animator _anim;
        private GradientFill _gradientFill;
        /// <summary>
        /// Set to Time.time by each SetProgress call that gets past its null checks. It starts at
        /// -100.
        /// </summary>
        private float lastGotHadProgressStamp = -100f;

        public LevelObjective AttachedObjective { get; private set; }

        /// <summary>
        /// Setting this only stores the value; the animator flags change only through ChangeState.
        /// </summary>
        public State CurrentState
        {
            get { return _currentState; }
            set
            {
                _currentState = value;
            }
        }

        /// <summary>
        /// Call to attach this element to a LevelObjective
        /// </summary>
        /// <param name="targetObject">Pass null to clear current attached objective</param>
        public void SetTarget(LevelObjective targetObject)
        {
            // Passing the objective that is already attached returns early, so subscriptions
            // aren't doubled. A null target with nothing attached still goes on and deactivates
            // the element.
            if (AttachedObjective != null &&
                targetObject == AttachedObjective)
            {
                return;
            }

            // The marker is rotated 90 degrees about x, and also turned 180 degrees about y when
            // the map view is flipped.
            if (MendelTools.GameViewController.MapGameView != null)
            {
                if (MendelTools.GameViewController.MapGameView.Flipped)
                {
                    transform.rotation = Quaternion.Euler(90f, 180f, 0f);
                }
                else
                {
                    transform.rotation = Quaternion.Euler(90f, 0f, 0f);
                }
            }
            
            // Clear old target
            if (AttachedObjective != null)
            {
                // Unsubscribes from the previous objective, and from its task or NPC area where
                // present, before AttachedObjective is overwritten.
                AttachedObjective.Detach(this);
                if (AttachedObjective.ObjectiveTask != null)
                    AttachedObjective.ObjectiveTask.Detach(this);
                if (AttachedObjective.NPCArea != null)
                    AttachedObjective.NPCArea.Detach(this);
            }

            // Attach new target
            AttachedObjective = targetObject;
            if (AttachedObjective != null)
            {
                // GetFollowTarget reads AttachedObjective, so it has to run after the assignment.
                // Activating the object here also subscribes it to the actor tracker through
                // OnEnable.
                SetFollow(GetFollowTarget());
                this.gameObject.SetActive(true);
                AttachedObjective.Attach(this);

                // A task takes precedence over an NPC area, so only one of them is subscribed. The
                // NPC counter is cleared with Arrange(0, 0) unless an area is used.
                if (AttachedObjective.ObjectiveTask != null)
                {
                    AttachedObjective.ObjectiveTask.Attach(this);

                    // Both branches clear the counter and set the fill. A progress of 0.4 shows
                    // the progress element at 0.4, while 0 hides it.
                    if (AttachedObjective.ObjectiveTask.NormalizedProgress > 0)
                    {
                        SetProgress(AttachedObjective.ObjectiveTask.NormalizedProgress);
                        this.NPCAreaElement.Arrange(0,0);
                    }
                    else
                    {
                        this.NPCAreaElement.Arrange(0, 0);
                        SetProgress(0);
                    }
                }
                else if(AttachedObjective.NPCArea != null)
                {
                    AttachedObjective.NPCArea.Attach(this);
                    // The counter starts from the area's current and required counts; later
                    // changes arrive through the StateUpdateEventArgs handler.
                    this.NPCAreaElement.Arrange(AttachedObjective.NPCArea.NpcCount, AttachedObjective.NPCArea.RequiredCount);
                    SetProgress(0);
                }
                else
                {
                    this.NPCAreaElement.Arrange(0, 0);
                    SetProgress(0);
                }
            }
            else
            {
                // Clearing resets the fill, stops following and deactivates the element, which
                // also drops the actor tracker subscription through OnDisable.
                SetProgress(0);
                SetFollow(null);
                this.gameObject.SetActive(false);
            }
        }  

        /// <summary>
        /// Change state of this MapElement
        /// </summary>
        /// <param name="newState"></param>
        public void ChangeState(State newState)
        {
            CurrentState = newState;

            // Both states copy the attached objective's Highlighted flag; they differ only in
            // Selected. An objective must be attached.
            switch (CurrentState)
            {                
                case State.ShowDefault:
                    Anim.SetBool(SELECTED_HASH, false);
                    Anim.SetBool(HIGHLIGHTED_HASH, AttachedObjective.Highlighted);
                    break;
                case State.ShowSelected:
                    Anim.SetBool(SELECTED_HASH, true);
                    Anim.SetBool(HIGHLIGHTED_HASH, AttachedObjective.Highlighted);
                    break;
                default:
                    break;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // The actor tracker subscription lasts only while the object is enabled, so a hidden
            // marker ignores actor events.
            MendelTools.ActorTracker.Attach(this);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            MendelTools.ActorTracker.Detach(this);
        }
        
        public Transform GetFollowTarget()
        {
            // The follow target is chosen in this order: the location's TargetTransform, then the
            // task's transform, then the objective's own transform.
            if (AttachedObjective.Location != null && AttachedObjective.Location.transform != null)
            {
                return AttachedObjective.Location.TargetTransform;
            }
            else if (AttachedObjective.ObjectiveTask != null)
            {
                return AttachedObjective.ObjectiveTask.transform;
            }
            else
            {
                return AttachedObjective.transform;
            }
        }

        public void SetFollow(Transform target)
        {
            if (Follow != null)
            {
                Follow.FollowTarget = target;
            }
        }

        public override void OnTapped(PMobile.MultiTouch.TouchTracker touch)
        {
            // In the scene with this name, a tap only logs and returns without setting an
            // objective.
            if (SceneManager.GetActiveScene().name == "PROTO_MAIN")
            {
                Debug.Log(string.Format(
                    "{0} {1} {2} t: {3}",
                    this.GetType().Name,
                    this.gameObject.name,
                    "setting target objective DISABLED for tutorial",
                    Time.time));
                return;
            }

            // Without a selected actor, a tap does nothing.
            if (MendelTools.ActorTracker.SelectedActor != null)
            {
                MendelTools.ActorTracker.SelectedActor.SetObjective(AttachedObjective);
            }
        }

        public void SetProgress(float value)
        {
            // Returns without recording the time when the progress element or its GradientFill is
            // missing.
            if (ProgressElement == null || Progress == null)
            {
                return;
            }

            lastGotHadProgressStamp = Time.time;

            // A value above 0 shows the element and sets the fill; 0 or below hides it but still
            // writes the fill. A value of 0.6 gives a mask cutoff of 0.4.
            if (value > 0f)
            {
                ProgressElement.SetActive(true);
                Progress.Fill = value;
            }
            else
            {
                ProgressElement.SetActive(false);
                Progress.Fill = value;
            }
        }

        public void SetNPCCount(int count, int required)
        {
            if (NPCAreaElement == null)
            {
                return;
            }

            // A required count of 0 or less hides the counter instead of arranging it.
            if (required > 0)
            {
                NPCAreaElement.Arrange(count, required);
                NPCAreaElement.gameObject.SetActive(true);
            }
            else
            {
                NPCAreaElement.gameObject.SetActive(false);
            }
        }

        public void UpdateState()
        {
            if (AttachedObjective == null)
            {
                return;
            }

            // With a selected actor, the location element is activated and shows as selected only
            // if that actor's current objective is this one. Without one, it shows the default
            // state.
            if (MendelTools.ActorTracker.SelectedActor != null)
            {
                if (LocationElement != null)
                {
                    LocationElement.gameObject.SetActive(true);

                    if (MendelTools.ActorTracker.SelectedActor.CurrentObjective == AttachedObjective)
                    {
                        ChangeState(State.ShowSelected);
                    }
                    else
                    {
                        ChangeState(State.ShowDefault);
                    }
                }
            }
            else if (AttachedObjective == null)
            {
                Debug.LogError(LogText.SystemError("Attached objective was null"), this);
            }
            else if (LocationElement != null)
            {
                ChangeState(State.ShowDefault);
            }
        }

        #region Events

        public void HandleEvent(object sender, ActorEventArgs args)
        {
            if (AttachedObjective == null)
            {
                return;
            }

            // Only these four actor events re-evaluate state. Any other event, and every event
            // while nothing is attached, is ignored.
            switch (args.Event)
            {
                case ActorEventArgs.EventType.Initialized:
                    UpdateState();
                    break;
                case ActorEventArgs.EventType.ActorDeselected:
                    UpdateState();
                    break;
                case ActorEventArgs.EventType.ActorSelected:
                    UpdateState();
                    break;
                case ActorEventArgs.EventType.ObjectiveChanged:
                    UpdateState();
                    break;
                default:
                    break;
            }
        }

        #endregion

        public void HandleEvent(object sender, TaskEventArgs args)
        {
            // Every task event refreshes the state, and only ProgressUpdate changes the fill.
            UpdateState();
            if (args.Event == TaskEventArgs.EventType.ProgressUpdate)
            {                
                SetProgress(args.Progress);
            }
        }

        public FollowTransform Follow
        {
            get
            {
                if (_follow == null)
                {
                    _follow = GetComponent<FollowTransform>();
                }
                return _follow;
            }
        }

        public Animator Anim
        {
            get
            {
                // Until found, the lookup is retried on each access and includes inactive
                // children. The getter returns null while LocationElement is missing.
                if (_anim == null && LocationElement != null)
                {
                    _anim = LocationElement.GetComponentInChildren<Animator>(true);
                }
                return _anim;
            }
        }
        public GradientFill Progress
        {
            get
            {
                // Same lazy lookup as Anim, here for the fill under ProgressElement.
                if (_gradientFill == null && ProgressElement != null)
                {

                    _gradientFill = ProgressElement.GetComponentInChildren<GradientFill>(true);
                }
                return _gradientFill;
            }
        }

        public void HandleEvent(object sender, StateUpdateEventArgs args)
        {
            // Rereads both counts from the attached objective's NPC area on any state update.
            SetNPCCount(AttachedObjective.NPCArea.NpcCount, AttachedObjective.NPCArea.RequiredCount);
        }

        public void HandleEvent(object sender, LevelObjectiveEventArgs args)
        {
            switch (args.Event)
            {
                // Only a highlight change re-evaluates state.
                case LevelObjectiveEventArgs.EventType.HighlightChanged:
                    UpdateState();
                    break;
                default:
                    break;
            }
        }
    }
}
