// Stand-in for DOTween Pro's DOTweenAnimation component: what it animates is asset data, so no value
// is moved; it runs a timer of its duration (played when enabled if autoPlay, or by DOPlay,
// DOPlayForward, DORestart and the ...ById calls, paused by DOPause) that ends in onComplete while
// hasOnComplete is set.
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening.Core
{
    public enum DOTweenAnimationType
    {
        None,
        Move,
        LocalMove,
        Rotate,
        Scale,
        Color,
        Fade,
    }

    public class ABSAnimationComponent : MonoBehaviour
    {
        public bool hasOnComplete;
        public UnityEvent onComplete = new UnityEvent();
    }
}

namespace DG.Tweening
{
    using DG.Tweening.Core;

    public class DOTweenAnimation : ABSAnimationComponent
    {
        public string id = "";
        public float duration = 1f;
        public bool autoPlay = true;
        public DOTweenAnimationType animationType;
        private float elapsed;
        private bool playing;
        private bool complete;

        private void OnEnable()
        {
            if (autoPlay)
            {
                DORestart();
            }
        }

        private void Update()
        {
            if (!playing)
            {
                return;
            }
            elapsed += Time.deltaTime;
            if (elapsed >= duration)
            {
                playing = false;
                complete = true;
                if (hasOnComplete)
                {
                    onComplete.Invoke();
                }
            }
        }

        public void DOPlay()
        {
            if (!complete)
            {
                playing = true;
            }
        }

        public void DOPlayForward() { DOPlay(); }

        public void DOPause() { playing = false; }

        public void DORestart() { DORestart(false); }

        public void DORestart(bool fromHere)
        {
            elapsed = 0f;
            complete = false;
            playing = true;
        }

        public void DOPlayById(string id)
        {
            foreach (DOTweenAnimation a in GetComponents<DOTweenAnimation>())
            {
                if (a.id == id)
                {
                    a.DOPlay();
                }
            }
        }

        public void DORestartById(string id)
        {
            foreach (DOTweenAnimation a in GetComponents<DOTweenAnimation>())
            {
                if (a.id == id)
                {
                    a.DORestart();
                }
            }
        }
    }
}
