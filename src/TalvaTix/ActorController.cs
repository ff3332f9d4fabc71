using UnityEngine;
using UnityEngine.AI;

namespace TalvaTix
{
    /// <summary>
    /// An actor (a crew member, Amanda or the alien's body): navigation through its NavMeshAgent,
    /// animation, objective and death. Its AI and the alien's mind sit on it or its children.
    /// </summary>
    public class ActorController : ExtendedBehavior
    {
        public ActorCharacter Character = new ActorCharacter();
        public ActorMounter Mounter = new ActorMounter();
        public float panicRunSpeed = 4f;

        public bool debugSuppressNavTargetUpdatingFromAI;
        public bool overrideDestModeToDestPropTemp;

        /// <summary>
        /// Seconds the agent has had a path without moving; 0 once it moves.
        /// </summary>
        public float hasHadNavDifficultiesForTimer;
        public NavDifficultyType lastNavDifficultyType;

        /// <summary>
        /// While not zero, the actor runs this way instead of to its target.
        /// </summary>
        public Vector3 overridePanicRunToDir;

        public bool deadOrDyingFromXenoAttackInteraction;
        public XenoKillsHumanInteraction currentKillinInteractionKillingIn;
        public XenoKillsHumanInteraction currentkillingInteractionDyingIn;

        private NavMeshAgent navMeshAgent;
        private AIController aiController;
        private Alien alien;
        private ActorAnimation actorAnimation;
        private Vector3 navigationTarget;
        private bool hasNavigationTarget;
        private Vector3 lastPosition;

        public bool IsAlive { get; private set; } = true;
        public LevelObjective CurrentObjective { get; private set; }

        public NavMeshAgent NavMeshAgent => navMeshAgent != null ? navMeshAgent : (navMeshAgent = GetComponent<NavMeshAgent>());
        public AIController AIController => aiController != null ? aiController : (aiController = GetComponentInChildren<AIController>(true));
        public Alien Alien => alien != null ? alien : (alien = GetComponentInChildren<Alien>(true));
        public ActorAnimation ActorAnimation_root => actorAnimation != null ? actorAnimation : (actorAnimation = GetComponentInChildren<ActorAnimation>(true));

        public bool HasReachedTarget => hasNavigationTarget && Vector3.Distance(transform.position, navigationTarget) <= NavMeshAgent.stoppingDistance + 0.1f;

        public override void Initialize()
        {
            base.Initialize();
            InitializeIfNotInitialized(AIController);
        }

        public void SetNavigationTarget(Vector3 target)
        {
            if (!IsAlive)
            {
                return;
            }
            navigationTarget = target;
            hasNavigationTarget = true;
            NavMeshAgent.SetDestination(target);
        }

        public void SetNavigationSpeed(float speed)
        {
            NavMeshAgent.speed = speed;
        }

        /// <summary>
        /// Sends the actor to the objective's location (or the objective itself); ActorTracker
        /// tells ObjectiveChanged when the objective is a new one.
        /// </summary>
        public void SetObjective(LevelObjective objective)
        {
            bool changed = CurrentObjective != objective;
            CurrentObjective = objective;
            if (objective != null)
            {
                Transform target = objective.Location != null && objective.Location.TargetTransform != null ? objective.Location.TargetTransform : objective.transform;
                SetNavigationTarget(target.position);
            }
            if (changed)
            {
                MendelTools.ActorTracker.NotifyObjectiveChanged(this);
            }
        }

        public void SetInvisibleForXenoKill()
        {
            foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
            {
                r.enabled = false;
            }
        }

        public void Die()
        {
            if (!IsAlive)
            {
                return;
            }
            IsAlive = false;
            overridePanicRunToDir = Vector3.zero;
            if (NavMeshAgent != null)
            {
                NavMeshAgent.isStopped = true;
                NavMeshAgent.ResetPath();
            }
            if (ActorAnimation_root != null)
            {
                ActorAnimation_root.PlayDeath();
            }
            Debug.Log(LogText.Gameplay(name + " died"), this);
            MendelTools.ActorTracker.NotifyActorDied(this);
        }

        private void Update()
        {
            if (NavMeshAgent == null)
            {
                return;
            }
            if (IsAlive && overridePanicRunToDir != Vector3.zero)
            {
                NavMeshAgent.speed = panicRunSpeed;
                NavMeshAgent.SetDestination(transform.position + overridePanicRunToDir.normalized * 2f);
            }

            // Trouble is a path the agent wants to walk (speed above zero, target not reached)
            // while the actor stands still since the last frame.
            bool moved = Vector3.Distance(transform.position, lastPosition) > 0.0001f;
            lastPosition = transform.position;
            if (!moved && NavMeshAgent.hasPath && NavMeshAgent.speed > 0f && !HasReachedTarget)
            {
                hasHadNavDifficultiesForTimer += Time.deltaTime;
                lastNavDifficultyType = NavDifficultyType.NotMoving;
            }
            else
            {
                hasHadNavDifficultiesForTimer = 0f;
            }
        }
    }
}
