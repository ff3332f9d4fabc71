/*
 * Full-screen loading overlay that fades a CanvasGroup in and out and shows progress reported by
 * observed processes. Show resets the bar, activates the object at alpha 0 and starts a 0.25
 * second fade to full alpha. Hide fades to 0, or cuts to hidden at once when instant. The fade
 * coroutine tracks visibilityState and deactivates the object after a fade-out. Initialize hides
 * instantly once and registers a console command that toggles the progress bar; SetLoadingScreen
 * switches between the default background and an opening logo.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using Range = UnityEngine.RangeAttribute;
using System;

namespace TalvaTix.UI
{
    [RequireComponent(typeof(CanvasGroup))]
    public class LoadingScreen : ExtendedBehavior, IObserver<ProcessUpdateEventArgs>
    {
        public Slider ProgressBar;
        public Text LoadingText;
        public Image BG;
        public GameObject OpeningLogo;
        public CanvasGroup canvasGroup;
        public LoadingScreenState visibilityState;
        
        /// <summary>
        /// The bar takes the value as given. With a process name the label reads Loading.. followed
        /// by the name in parentheses; without one it reads just Loading..
        /// </summary>
        public void SetProgress(float value, string ExtraInfo = "")
        {
            if (ProgressBar)
            {
                ProgressBar.value = value;                
            }

            if (LoadingText != null)
            {
                if (!string.IsNullOrEmpty(ExtraInfo))
                {
                    LoadingText.text = "Loading.. (" +ExtraInfo + ")";
                }
                else
                {
                    LoadingText.text = "Loading..";
                }
            }
        }

        public void Show()
        {
            Debug.Log(LogText.UIEvent(this.GetType() + " => Show"));
            // Alpha starts at 0 and the object is activated before the coroutine starts, since a
            // coroutine cannot start on an inactive object. A running fade-out is stopped first.
            ProgressBar.value = 0;
            canvasGroup.alpha = 0f;
            gameObject.SetActive(true);
            StopAllCoroutines();
            StartCoroutine(TweeningVisibilityTo(1f));
        }

        IEnumerator TweeningVisibilityTo(float v,bool instant = false)
        {
            // The fade lasts 0.25 seconds, or 0 when instant.
            var transitionTime = 0.25f;

            if (instant)
            {
                transitionTime = 0f;
            }

            visibilityState = LoadingScreenState.InTransition;

            // The tween starts from the current alpha, so a fade that begins midway continues from
            // that alpha.
            var ie = DrarenixMendelUtils.TweenValueAndIterate(canvasGroup.alpha, v, transitionTime, x => { canvasGroup.alpha = x; });

            yield return  StartCoroutine(ie);
            // One extra frame passes after the tween before the final state is set.
            yield return null;

            // Targets above 0.9 count as fully visible. Any other target counts as invisible and
            // deactivates the object, which also stops coroutines running on it.
            if (v > 0.9f)
            {
                visibilityState = LoadingScreenState.FullyVisible;
            }
            else
            {
                visibilityState = LoadingScreenState.FullyInVisible;
                this.gameObject.SetActive(false);
            }
        }

        public void Hide(bool instant = false)
        {
            Debug.Log(LogText.UIEvent(this.GetType() + " => Hide"));

            // An instant hide sets the state, alpha and active flag directly. Because the state is
            // then FullyInVisible, the check below returns and no coroutine starts.
            if(instant)
            {
                visibilityState = LoadingScreenState.FullyInVisible;
                canvasGroup.alpha = 0f;
                gameObject.SetActive(false);
            }

            // A non-instant hide while already invisible does nothing.
            if (visibilityState == LoadingScreenState.FullyInVisible)
            {
                return;
            }

            StartCoroutine(TweeningVisibilityTo(0f,instant));
        }

        public override void Initialize()
        {
            // The guard makes the instant hide and the command registration happen only once.
            if (Initialized)
            {
                return;
            }

            Hide(true);
            Initialized = true;

            MendelTools.DebugConsole.AddCommand("ToggleLoadingBar", new TalvaTix.Utilities.DebugConsole.CommandLineCommand(ToggleLoadingBar));
        }

        private void ToggleLoadingBar(string[] values)
        {
            if (ProgressBar != null)
            {
                // Flips the bar based on activeInHierarchy; the command's arguments are ignored.
                ProgressBar.gameObject.SetActive(!ProgressBar.gameObject.activeInHierarchy);
            }
        }

        public void HandleEvent(object sender, ProcessUpdateEventArgs args)
        {
            // Initialized and ProcessUpdate both set the bar from the event's progress and process
            // name; other events are ignored.
            switch (args.Event)
            {
                case ProcessUpdateEventArgs.EventType.Initialized:
                    SetProgress(args.Progress, args.ProcessName);
                    break;                
                case ProcessUpdateEventArgs.EventType.ProcessUpdate:
                    SetProgress(args.Progress, args.ProcessName);
                    break;
                default:
                    break;
            }
        }

        public void SetLoadingScreen(LoadingScreenBG loadingScreenBG)
        {
            // Any other value leaves the current background as it is.
            switch (loadingScreenBG)
            {
                case LoadingScreenBG.Default:
                    ShowDefault();
                    break;
                case LoadingScreenBG.OpeningLogo:
                    ShowOpeningLogo();
                    break;
                default:
                    break;
            }
        }

        public void ShowDefault()
        {
            if (OpeningLogo != null)
            {
                OpeningLogo.SetActive(false);
            }

            if (BG != null)
            {
                BG.gameObject.SetActive(true);
            }
        }

        public void ShowOpeningLogo()
        {
            if (OpeningLogo != null)
            {
                OpeningLogo.SetActive(true);
            }

            if (BG != null)
            {
                // The opening logo turns the background off; ShowDefault turns it back on.
                BG.gameObject.SetActive(false);
            }
        }
    }

}
