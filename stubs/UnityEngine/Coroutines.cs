// Stand-in for the Unity engine (not Unity's code): MonoBehaviour (coroutines, Invoke), the coroutine
// runner and yield instructions, AsyncOperation, and the legacy WWW/WWWForm, which make a real HTTP
// request with HttpClient.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>Base of game scripts. It declares no message methods: EngineHost finds them by name.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> routines = new List<Coroutine>();

        /// <summary>Runs the iterator now up to its first yield, then a step per frame after Update as its
        /// yield instructions allow. It stops when the object is destroyed or deactivated.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            routines.Add(c);
            EngineHost.routines.Add(c);
            c.Step();
            return c;
        }

        public void StopAllCoroutines() => routines.ToList().ForEach(c => c.Stop());

        /// <summary>Calls the parameterless method of that name (private ones too) after time scaled seconds.</summary>
        public void Invoke(string methodName, float time) => EngineHost.invokes.Add(Tuple.Create(this, methodName, Time.t + time));
    }

    public class YieldInstruction { }

    /// <summary>A running coroutine; yielding it waits until it ends.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object wait;
        private double until;
        private int frame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            owner.routines.Remove(this);
        }

        /// <summary>Advances to the next yield; a yielded IEnumerator (so a CustomYieldInstruction) runs nested.</summary>
        internal void Step()
        {
            frame = Time.frameCount;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                try
                {
                    if (!top.MoveNext())
                    {
                        stack.Pop();
                        if (stack.Count == 0) Stop();
                        continue;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                wait = top.Current;
                if (wait is IEnumerator nested)
                    stack.Push(nested);
                else
                {
                    until = Time.t + (wait as WaitForSeconds)?.seconds ?? 0;
                    return;
                }
            }
        }

        /// <summary>Whether it may step now: in the frame's coroutine pass, or (endOfFrame) at its end.</summary>
        internal bool Ready(bool endOfFrame)
        {
            if (done || Object.Dead(owner) || !owner.gameObject.activeInHierarchy) { Stop(); return false; }
            if (wait is WaitForEndOfFrame) return endOfFrame;
            return !endOfFrame && frame != Time.frameCount && Time.t >= until && (wait as Coroutine)?.done != false && (wait as AsyncOperation)?.isDone != false;
        }
    }

    /// <summary>Waits for the given scaled seconds; stalls while Time.timeScale is 0.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Resumes at the end of the frame, after OnGUI.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>Waits while keepWaiting is true.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    /// <summary>Waits for the given unscaled seconds.</summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float time;
        private double until = -1;
        public WaitForSecondsRealtime(float time) { this.time = time; }

        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.ut + time;
                return Time.ut < until;
            }
        }
    }

    /// <summary>A scene load or unload under way; yielding it waits until it is done.</summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    /// <summary>A form-urlencoded POST body.</summary>
    public class WWWForm
    {
        private readonly List<string> fields = new List<string>();
        public void AddField(string fieldName, string value) => fields.Add(WebUtility.UrlEncode(fieldName) + "=" + WebUtility.UrlEncode(value));
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields));
    }

    /// <summary>Starts an HTTP form POST at once. Yielding it waits for the answer (the coroutine pass blocks
    /// until the request ends, at most its 10 s timeout).</summary>
    public class WWW : CustomYieldInstruction
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private readonly Task task;

        public WWW(string url, byte[] postData)
        {
            this.url = url;
            var content = new ByteArrayContent(postData);
            content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
            task = Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage r = await client.PostAsync(url, content);
                    bytes = await r.Content.ReadAsByteArrayAsync();
                    if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
            });
        }

        public string url { get; }
        public bool isDone => task.IsCompleted;
        /// <summary>Null on success.</summary>
        public string error { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public override bool keepWaiting => !task.Wait(15000);
    }
}
