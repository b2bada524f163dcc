// Working replacement for DOTween: only the calls the scripts make. A tween moves its value from
// where it starts to its end over its time, a step each frame, then calls its OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class Tween
    {
        internal static readonly List<Tween> playing = new();
        readonly float start = Time.time, duration;
        readonly Vector3 from, to;
        readonly Action<Vector3> setter;
        Action onComplete;

        static Tween() => Engine.Updated += () => { foreach (var tween in playing.ToArray()) tween.Step(); };

        internal Tween(Vector3 from, Action<Vector3> setter, Vector3 to, float duration)
        {
            (this.from, this.to, this.setter, this.duration) = (from, to, setter, duration);
            playing.Add(this);
        }

        public Tween OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        void Step()
        {
            bool done = Time.time >= start + duration;
            setter(done ? to : from + (to - from) * ((Time.time - start) / duration));
            if (done)
            {
                playing.Remove(this);
                onComplete?.Invoke();
            }
        }
    }

    public static class DOTween
    {
        public static int TotalPlayingTweens() => Tween.playing.Count;
    }

    public static class ShortcutExtensions
    {
        public static Tween DOMove(this Transform target, Vector3 endValue, float duration) =>
            new Tween(target.position, v => target.position = v, endValue, duration);

        // The stand-in keeps a turn as Euler angles only, so both rotations tween localEulerAngles.
        public static Tween DORotate(this Transform target, Vector3 endValue, float duration) => target.DOLocalRotate(endValue, duration);

        public static Tween DOLocalRotate(this Transform target, Vector3 endValue, float duration) =>
            new Tween(target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration);

        public static Tween DOScale(this Transform target, float endValue, float duration) =>
            new Tween(target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue), duration);
    }
}
