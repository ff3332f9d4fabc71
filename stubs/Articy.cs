// Stand-in for the articy:draft Unity runtime (Articy.Unity) and the types its exporter generated
// for the project "Mendel" (Articy.Mendel): localization from a JSON table, global variables, and a
// flow player over a small object graph that the host builds in code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;
using UnityEngine.Events;

namespace Articy.Unity
{
    public static class ArticyDatabase
    {
        public static ArticyLocalizationManager Localization { get; } = new ArticyLocalizationManager();
        public static BaseGlobalVariables DefaultGlobalVariables { get; set; } = new BaseGlobalVariables();
    }

    public class ArticyLocalizationManager
    {
        Dictionary<string, Dictionary<string, string>> tables = new Dictionary<string, Dictionary<string, string>>();
        string language = "en";

        /// <summary>Raised with (old, new) language when Language changes.</summary>
        public readonly UnityEvent<string, string> OnLanguageChanged = new UnityEvent<string, string>();

        /// <summary>The languages of the loaded table.</summary>
        public ICollection<string> AvailableLanguages => tables.Keys;

        public string Language
        {
            get => language;
            set
            {
                if (value == language)
                {
                    return;
                }
                string old = language;
                language = value;
                OnLanguageChanged.Invoke(old, value);
            }
        }

        /// <summary>The text for the current language; the key itself where there is none.</summary>
        public string Localize(string key) =>
            tables.TryGetValue(language, out Dictionary<string, string> t) && t.TryGetValue(key, out string s) ? s : key;

        /// <summary>Stand-in host hook: loads the table file {"en": {"key": "text", ...}, "fi": {...}}.</summary>
        public void Load(string path) =>
            tables = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(path));
    }

    public class BaseGlobalVariables
    {
        public Dictionary<string, object> Variables { get; } = new Dictionary<string, object>();

        /// <summary>Back to the defaults: no variable is set until the game sets it.</summary>
        public void ResetVariables() => Variables.Clear();

        public void SetVariableByString(string aVariableName, object aValue) => Variables[aVariableName] = aValue;
    }

    public interface IArticyObject
    {
    }

    public interface IFlowObject
    {
    }

    /// <summary>
    /// Stand-in flow graph: an object leads to its Targets; one with Children (a Dialogue) is
    /// entered at its first child.
    /// </summary>
    public class ArticyObject : IArticyObject
    {
        public List<ArticyObject> Children { get; } = new List<ArticyObject>();
        public List<ArticyObject> Targets { get; } = new List<ArticyObject>();
    }

    public class ArticyRef
    {
        public ArticyObject Target;

        public T GetObject<T>() where T : class => Target as T;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class ArticyTypeConstraintAttribute : Attribute
    {
        public ArticyTypeConstraintAttribute(Type type)
        {
        }
    }

    public class Branch
    {
        public Branch(IFlowObject target) => Target = target;

        public IFlowObject Target { get; }
    }

    public interface IArticyFlowPlayerCallbacks
    {
        void OnFlowPlayerPaused(IFlowObject aObject);
        void OnBranchesUpdated(IList<Branch> aBranches);
    }

    /// <summary>
    /// Pauses at each flow object: the IArticyFlowPlayerCallbacks components of its GameObject get
    /// OnFlowPlayerPaused(object), then OnBranchesUpdated(branches out of it). Play() starts at
    /// StartOn the first time and then follows the first branch; an empty branch list ends the flow.
    /// </summary>
    public class ArticyFlowPlayer : MonoBehaviour
    {
        IArticyObject startOn;
        IFlowObject current;
        List<Branch> branches = new List<Branch>();

        public IArticyObject StartOn
        {
            get => startOn;
            set
            {
                startOn = value;
                current = null;
                branches = new List<Branch>();
            }
        }

        public void Play(int aBranchIndex = 0)
        {
            if (current == null)
            {
                PauseOn(Enter(startOn as ArticyObject));
            }
            else if (aBranchIndex < branches.Count)
            {
                Play(branches[aBranchIndex]);
            }
        }

        public void Play(Branch aBranch) => PauseOn(aBranch.Target);

        static IFlowObject Enter(ArticyObject o)
        {
            while (o != null && o.Children.Count > 0)
            {
                o = o.Children[0];
            }
            return o as IFlowObject;
        }

        void PauseOn(IFlowObject o)
        {
            if (o == null)
            {
                return;
            }
            current = o;
            branches = new List<Branch>();
            foreach (ArticyObject t in ((ArticyObject)o).Targets)
            {
                branches.Add(new Branch(Enter(t)));
            }
            foreach (IArticyFlowPlayerCallbacks c in GetComponents<IArticyFlowPlayerCallbacks>())
            {
                c.OnFlowPlayerPaused(o);
            }
            foreach (IArticyFlowPlayerCallbacks c in GetComponents<IArticyFlowPlayerCallbacks>())
            {
                c.OnBranchesUpdated(branches);
            }
        }
    }
}

namespace Articy.Mendel
{
    using Articy.Unity;

    public class Dialogue : ArticyObject, IFlowObject
    {
    }

    public class DialogueFragment : ArticyObject, IFlowObject
    {
        public string Text { get; set; }
    }

    public class FlowFragment : ArticyObject, IFlowObject
    {
        public string Text { get; set; }
    }
}
