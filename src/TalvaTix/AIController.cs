/*
 * Links a utility AI component to the ActorController found in its parents: AI actions call MoveTo
 * and the Speed property, which forward to the actor's navigation. It also keeps two lists of
 * navigation nodes, drawn ones and active ones, and copies the drawn nodes into the active list on
 * request. A PlayerPrefs flag switches detailed debug logging for every instance at once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Apex.AI;
using Apex.AI.Components;
using TalvaTix.SaveData;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace TalvaTix
{
    public class AIController : ExtendedBehavior, IValidatable
    {
        /// <summary>
        /// NonSerialized, so these limits are not saved with the object and start at their
        /// defaults; AssertVariableDataIsValid checks their order.
        /// </summary>
        [NonSerialized]
        public float MaxSpeed = 1f;
        [NonSerialized]
        public float MinSpeed = 0.5f;

        private UtilityAIComponent utilityAIComponent;
        public UtilityAIComponent UtilityAIComponent
        {
            get
            {
                if (utilityAIComponent == null)
                {
                    utilityAIComponent = GetComponent<UtilityAIComponent>();
                }
                return utilityAIComponent;
            }
        }

        /// <summary>
        /// Name of the last executed action and the time it ran, filled in by DebugExecutedAction.
        /// </summary>
        public KeyValuePair<string, float> debugLatestExecutedAction;

        List<NavigableNode> _instructions = new List<NavigableNode>();
        List<NavigableNode> _drawnInstructions = new List<NavigableNode>();


        ActorController _actor;
        public void DebugExecutedAction(IAction iAction, IAIContext iAIContext)
        {
            // Records actions in the editor or when detailed logging is on, but writes to the log
            // only in the latter case.
            if (!DetailedAIDebugMode && !Application.isEditor)
            {
                return;
            }
            debugLatestExecutedAction = new KeyValuePair<string, float>(iAction.ToString(), Time.time);
            if (DetailedAIDebugMode)
            {
                Debug.Log(Time.time + " DebugExecutedAction " + Actor.name + " " + iAction);
            }
        }
        public override void Initialize()
        {
            Initialized = true;
            gameObject.SetActive(true);
        }

        public static bool ToggleDetailedAIDebugMode()
        {
            int oldLoggingSetting = PlayerPrefs.GetInt("actordetailedlogging");
            // The key reads as 0 when it was never set, so the first toggle turns logging on.
            int newLoggingSetting = oldLoggingSetting == 1 ? 0 : 1;
            PlayerPrefs.SetInt("actordetailedlogging", newLoggingSetting);
            Debug.Log("set to " + DetailedAIDebugMode);

            ActorDebugGUI.TryCreate();

            return DetailedAIDebugMode;
        }

        public void MoveTo(Vector3 destination)
        {
            // A debug flag on the actor lets its navigation target be held against updates from
            // the AI.
            if(Actor.debugSuppressNavTargetUpdatingFromAI)
            {
                return;
            }
            if (DetailedAIDebugMode)
            {
                Debug.Log(string.Format("{0} {1} {2} t: {3}", GetType().Name, gameObject.name, "actor set position", Time.time));
            }

            Actor.SetNavigationTarget(destination);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Debug.Log(LogText.System(string.Format("{0} {1} {2} t: {3}", GetType().Name, gameObject.name, "enabled", Time.time)), this);
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            Debug.Log(LogText.System(string.Format("{0} {1} {2} t: {3}", GetType().Name, gameObject.name, "disabled", Time.time)), this);

        }

        public static bool DetailedAIDebugMode => PlayerPrefs.GetInt("actordetailedlogging") == 1;

        public virtual void SetTargetLocation(MapLocation task)
        {

        }

        public virtual void OnReset()
        {

        }

        public virtual void ApplySavedData(ActorData data)
        {
            Debug.Log(string.Format("{0} {1} {2} t: {3}", GetType().Name, gameObject.name, "apply saved data", Time.time));
            if (data.detailedAIData != null)
            {
                data.detailedAIData.ApplyToAI(this);
            }
        }

        public void ApplyDrawnInstructions()
        {
            // Clearing first makes Instructions hold only the drawn nodes; afterwards the drawn
            // list is empty and ready for new drawing.
            Instructions.Clear();
            Instructions.AddRange(DrawnInstructions.ToArray());
            DrawnInstructions.Clear();
        }

        public List<NavigableNode> Instructions { get => _instructions; set => _instructions = value; }
        public List<NavigableNode> DrawnInstructions { get => _drawnInstructions; set => _drawnInstructions = value; }
        public bool BeingInstructed { get; set; }

        public float Speed
        {
            get
            {
                // With no actor or no NavMeshAgent, the speed reads as 0 rather than failing.
                if (Actor == null)
                {
                    return 0f;
                }
                if (Actor.NavMeshAgent == null)
                {
                    return 0f;
                }
                return Actor.NavMeshAgent.speed;
            }
            set { Actor.SetNavigationSpeed(value); }
        }



        public ActorController Actor
        {
            get
            {
                // Looked up in the parents once and then cached; a missing or destroyed actor
                // compares equal to null, so the lookup is retried.
                if (_actor == null)
                {
                    _actor = GetComponentInParent<ActorController>();
                }
                return _actor;
            }
        }
        public bool WaitAtStart => MendelTools.GlobalGameSettings.NpcWaitAtStart;

        /// <summary>
        /// A fixed 0.2 second step, independent of frame time.
        /// </summary>
        public static float AIDeltaTime
        {
            get
            {
                return 0.2f;
            }
        }

        public void AssertVariableDataIsValid()
        {
            // The defaults of 1 and 0.5 pass, and equal values also pass, since only a strictly
            // smaller maximum is reported.
            if (MaxSpeed < MinSpeed)
            {
                ValidatorIssue.CreateAndRegisterValidatorIssue("MaxSpeed cannot be less MinSpeed", this);
            }
        }
    }
}
