/*
 * Drives up to four independent effects on a UI element: wobble of the anchored position, resize,
 * scale and color, each from curves or a gradient. Every effect keeps its own time, which Update
 * advances by its speed while IsPlaying is set and then evaluates there. SetNormalizedTime instead
 * jumps all effects to one clamped time. The curves wrap through modes copied onto them in Awake,
 * while color wraps by hand in FixupColorTime. Each played frame checks begin events first and
 * checks complete events only when no begin event fired.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace ElvoVik.UI
{
	public class JuicyGraphic : MonoBehaviour
	{
		public bool IsPlaying { get; private set; }
        /// <summary>
        /// Read on every enable: when set, the effects restart from time 0 and run, and otherwise
        /// they stay paused where they were.
        /// </summary>
        public bool playOnEnable = true;

		/// <summary>
		/// A switched-off effect is not advanced, not applied and not checked for events.
		/// </summary>
		public bool wobble;
		public bool resize;
		public bool scale;
        public bool changeColor;

		/// <summary>
		/// Wobble, resize and scale move this transform, and color tints targetImage.
		/// </summary>
		[SerializeField] private RectTransform targetRectTransform;
        [SerializeField] private Graphic targetImage;

        /// <summary>
        /// The x and y curves give the anchored position directly.
        /// </summary>
        [SerializeField] private AnimationCurve xAxisWobble;
		[SerializeField] private AnimationCurve yAxisWobble;
        /// <summary>
        /// The width and height curves are applied through SetSizeWithCurrentAnchors.
        /// </summary>
        [SerializeField] private AnimationCurve resizeWidthCurve;
        [SerializeField] private AnimationCurve resizeHeightCurve;
        /// <summary>
        /// Scale z is always 1.
        /// </summary>
        [SerializeField] private AnimationCurve xAxisScale;
		[SerializeField] private AnimationCurve yAxisScale;
        /// <summary>
        /// A gradient has no wrap mode of its own, so colorWrapMode is applied in FixupColorTime.
        /// </summary>
        [SerializeField] private Gradient colorGradient;

		/// <summary>
		/// Time units per second: at 2, a curve spanning 0 to 1 takes half a second.
		/// </summary>
		public float wobbleSpeed = 1f;
		public float resizeSpeed = 1f;
		public float scaleSpeed = 1f;
        public float colorSpeed = 1f;
        /// <summary>
        /// The three curve modes take effect only through Awake, and the color mode is read every
        /// frame.
        /// </summary>
        [SerializeField] private WrapMode wobbleWrapMode = WrapMode.PingPong;
		[SerializeField] private WrapMode resizeWrapMode = WrapMode.PingPong;
		[SerializeField] private WrapMode scaleWrapMode = WrapMode.PingPong;
        [SerializeField] private WrapMode colorWrapMode = WrapMode.PingPong;

        /// <summary>
        /// These times grow without bound as curves wrap them themselves, and only colorTime is
        /// ever reset by the code.
        /// </summary>
        private float wobbleTime;
        private float resizeTime;
        private float scaleTime;
        private float colorTime;
        /// <summary>
        /// Set once a Once color run passes 1, after which color holds at time 0.
        /// </summary>
        private bool colorDone;

        /// <summary>
        /// One latch per event, so each event fires once per pass through its point and rearms when
        /// the value leaves it.
        /// </summary>
        private bool wobbleBeginFired = false;
        private bool wobbleCompleteFired = false;
        private bool resizeBeginFired = false;
        private bool resizeCompleteFired = false;
        private bool scaleBeginFired = false;
        private bool scaleCompleteFired = false;
        private bool changeColorBeginFired = false;
        private bool changeColorCompleteFired = false;

        public UnityEvent OnWobbleBegin;
        public UnityEvent OnWobbleComplete;
        public UnityEvent OnResizeBegin;
        public UnityEvent OnResizeComplete;
        public UnityEvent OnScaleBegin;
        public UnityEvent OnScaleComplete;
        public UnityEvent OnChangeColorBegin;
        public UnityEvent OnChangeColorComplete;

        private void Awake()
		{
            xAxisWobble.preWrapMode = wobbleWrapMode;
            xAxisWobble.postWrapMode = wobbleWrapMode;
            yAxisWobble.preWrapMode = wobbleWrapMode;
            yAxisWobble.postWrapMode = wobbleWrapMode;
            resizeWidthCurve.preWrapMode = resizeWrapMode;
            resizeWidthCurve.postWrapMode = resizeWrapMode;
            resizeHeightCurve.preWrapMode = resizeWrapMode;
            resizeHeightCurve.postWrapMode = resizeWrapMode;
            xAxisScale.preWrapMode = scaleWrapMode;
            xAxisScale.postWrapMode = scaleWrapMode;
            yAxisScale.preWrapMode = scaleWrapMode;
            yAxisScale.postWrapMode = scaleWrapMode;
        }

		private void OnEnable()
		{
            // An enable without playOnEnable also stops an effect that was playing before it was
            // disabled.
            IsPlaying = playOnEnable;

            if (IsPlaying)
                Initialize();
		}

		private void Initialize()
		{
			// With playOnEnable off, this still snaps every enabled effect to its time-0 pose.
			SetNormalizedTime(0f);
            IsPlaying = playOnEnable;
        }

        /// <summary>
        /// Starts the juice
        /// </summary>
        /// <param name="fromBegining">if the animation should return to default state</param>
        public void Play(bool fromBegining = false)
        {
            // Without fromBegining, play resumes from the stored times.
            IsPlaying = true;

            if (fromBegining)
                SetNormalizedTime(0f);
        }

        public void Pause()
        {
            IsPlaying = false;
        }

        public void StopAndReset()
        {
            // Initialize snaps to time 0, then the flag is cleared whatever playOnEnable says.
            Initialize();
            IsPlaying = false;
        }
        
        /// <summary>
        ///  Sets the values of all juice animations based on a normalized time
        /// </summary>        
        public void SetNormalizedTime(float normalizedTime)
        {
            // Out-of-range input lands on an end, so -0.5 gives 0 and 3 gives 1.
            var safeTime = Mathf.Clamp01(normalizedTime);
            wobbleTime = safeTime;
            resizeTime = safeTime;
            scaleTime = safeTime;
            colorTime = safeTime;
            // Jumping to 1 marks a Once color run as done, so the next played frame returns it to
            // time 0, and jumping below 1 clears that mark.
            colorDone = colorTime >= 1;

            if (wobble)
                targetRectTransform.anchoredPosition = new Vector2(xAxisWobble.Evaluate(wobbleTime), yAxisWobble.Evaluate(wobbleTime));

            if (resize)
            {
                targetRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, resizeWidthCurve.Evaluate(resizeTime));
                targetRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, resizeHeightCurve.Evaluate(resizeTime));
            }

            if (scale)
                targetRectTransform.localScale = new Vector3(xAxisScale.Evaluate(scaleTime), yAxisScale.Evaluate(scaleTime), 1f);

            if (changeColor)
                targetImage.color = colorGradient.Evaluate(colorTime);
        }

		void Update()
		{
            if (!IsPlaying)
                return;

            // The begin check runs before the times advance, so it sees the times from the
            // previous frame.
            var anyBegun = CheckAnimationBegun();

            if (wobble)
            {
                // Speed 2 at 50 frames per second adds 0.04 per frame.
                wobbleTime += wobbleSpeed * Time.deltaTime;
                targetRectTransform.anchoredPosition = new Vector2(xAxisWobble.Evaluate(wobbleTime), yAxisWobble.Evaluate(wobbleTime));
            }

            if (resize)
            {
                resizeTime += resizeSpeed * Time.deltaTime;

                targetRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, resizeWidthCurve.Evaluate(resizeTime));
                targetRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, resizeHeightCurve.Evaluate(resizeTime));
            }

            if (scale)
            {
                scaleTime += scaleSpeed * Time.deltaTime;
                targetRectTransform.localScale = new Vector3(xAxisScale.Evaluate(scaleTime), yAxisScale.Evaluate(scaleTime), 1f);
            }

            if (changeColor)
            {
                colorTime += colorSpeed * Time.deltaTime;
                // FixupColorTime may write back into colorTime, and the two event checks call it
                // as well.
                targetImage.color = colorGradient.Evaluate(FixupColorTime());
            }

            // A complete event is held back on any frame where a begin event fired and gets its
            // chance on a later frame.
            if (!anyBegun)
                CheckAnimationComplete();
		}

        /// <summary>
        /// Maps the raw color time into a gradient time. Loop and Once also store their reset in
        /// colorTime.
        /// </summary>
        private float FixupColorTime()
        {            
            switch (colorWrapMode)
            {
                case WrapMode.PingPong:
                    // Length 1, so 1.3 gives 0.7 and 2.4 gives 0.4.
                    return Mathf.PingPong(colorTime, 1f);
                case WrapMode.ClampForever:
                    return Mathf.Clamp01(colorTime);
                case WrapMode.Loop:
                    // The overshoot is dropped: 1.02 restarts at exactly 0, not at 0.02.
                    if (colorTime > 1f)
                        colorTime = 0f;
                    return colorTime;
                // Plays from 0 to 1 a single time, then returns 0 on every call until
                // SetNormalizedTime clears colorDone.
                case WrapMode.Once:
                    if (colorDone)
                    {
                        colorTime = 0f;
                        return colorTime;
                    }
                    else if (colorTime > 1f)
                    {
                        colorDone = true;
                        colorTime = 0f;
                        return colorTime;
                    }
                    else
                        return colorTime;
                // Other modes pass the raw time, which can exceed 1.
                default:
                    return colorTime;
            }
        }

        /// <summary>
        /// A begin event fires when a curve's current value exactly equals its value at time 0, or
        /// when a wrapping effect has just passed its start (see JustPassed). Its flag clears once
        /// the value moves away, so looping effects fire again each cycle. Only the x wobble, width
        /// and x scale curves are tested.
        /// </summary>
        private bool CheckAnimationBegun()
        {
            var anyBegun = false;
            var wobbleOriginCheck = false;
            var resizeOriginCheck = false;
            var scaleOriginCheck = false;
            var colorOriginCheck = false;

            if (wobble)
            {
                // Exact float equality holds at time 0 itself, or wherever the curve comes back to
                // its start value. JustPassed covers frames that step over a wrapped start.
                wobbleOriginCheck = xAxisWobble.Evaluate(wobbleTime) == xAxisWobble.Evaluate(0f) || JustPassed(wobbleTime, 0f, wobbleSpeed, wobbleWrapMode);
                if (!wobbleBeginFired && OnWobbleBegin != null && wobbleOriginCheck)
                {
                    OnWobbleBegin.Invoke();
                    wobbleBeginFired = true;
                    anyBegun = true;
                }
                else if (wobbleBeginFired && !wobbleOriginCheck)
                    wobbleBeginFired = false;
            }

            if (resize)
            {
                resizeOriginCheck = resizeWidthCurve.Evaluate(resizeTime) == resizeWidthCurve.Evaluate(0f) || JustPassed(resizeTime, 0f, resizeSpeed, resizeWrapMode);
                if (!resizeBeginFired && OnResizeBegin != null && resizeOriginCheck)
                {
                    OnResizeBegin.Invoke();
                    resizeBeginFired = true;
                    anyBegun = true;
                }
                else if (resizeBeginFired && !resizeOriginCheck)
                    resizeBeginFired = false;
            }
            if (scale)
            {
                scaleOriginCheck = xAxisScale.Evaluate(scaleTime) == xAxisScale.Evaluate(0f) || JustPassed(scaleTime, 0f, scaleSpeed, scaleWrapMode);
                if (!scaleBeginFired && OnScaleBegin != null && scaleOriginCheck)
                {
                    OnScaleBegin.Invoke();
                    scaleBeginFired = true;
                    anyBegun = true;
                }
                else if (scaleBeginFired && !scaleOriginCheck)
                    scaleBeginFired = false;
            }

            if (changeColor)
            {
                // FixupColorTime runs before JustPassed and may already have reset colorTime, so
                // under Loop a time just past 1 compares here as 0.
                colorOriginCheck = colorGradient.Evaluate(FixupColorTime()) == colorGradient.Evaluate(0f) || JustPassed(colorTime, 0f, colorSpeed, colorWrapMode);
                if (!changeColorBeginFired && OnChangeColorBegin != null && colorOriginCheck)
                {
                    OnChangeColorBegin.Invoke();
                    changeColorBeginFired = true;
                    anyBegun = true;
                }
                else if (changeColorBeginFired && !colorOriginCheck)
                    changeColorBeginFired = false;
            }

            return anyBegun;
        }

        /// <summary>
        /// Same pattern as the begin check, but compared against each curve's value at time 1. A
        /// Once color run also counts as complete from the frame it finishes, as its time is then
        /// back at 0.
        /// </summary>
        private void CheckAnimationComplete()
        {
            if (wobble)
            {
                // With PingPong at speed 1 and a 0.02 s frame, the odd whole times count: 1.01
                // fires and 1.05 does not.
                var check = xAxisWobble.Evaluate(wobbleTime) == xAxisWobble.Evaluate(1f) || JustPassed(wobbleTime, 1f, wobbleSpeed, wobbleWrapMode);
                if (!wobbleCompleteFired && OnWobbleComplete != null && check)
                {
                    OnWobbleComplete.Invoke();
                    wobbleCompleteFired = true;
                }
                else if (wobbleCompleteFired && !check)
                    wobbleCompleteFired = false;
            }

            if (resize)
            {
                var check = resizeWidthCurve.Evaluate(resizeTime) == resizeWidthCurve.Evaluate(1f) || JustPassed(resizeTime, 1f, resizeSpeed, resizeWrapMode);
                if (!resizeCompleteFired && OnResizeComplete != null && check)
                {
                    OnResizeComplete.Invoke();
                    resizeCompleteFired = true;
                }
                else if (resizeCompleteFired && !check)
                    resizeCompleteFired = false;
            }

            if (scale)
            {
                var check = xAxisScale.Evaluate(scaleTime) == xAxisScale.Evaluate(1f) || JustPassed(scaleTime, 1f, scaleSpeed, scaleWrapMode);
                if (!scaleCompleteFired && OnScaleComplete != null && check)
                {
                    OnScaleComplete.Invoke();
                    scaleCompleteFired = true;
                }
                else if (scaleCompleteFired && !check)
                    scaleCompleteFired = false;
            }

            if (changeColor)
            {
                // The Once clause stays true for as long as the run is done, so the event fires
                // once and does not rearm.
                var check = colorGradient.Evaluate(FixupColorTime()) == colorGradient.Evaluate(1f) || JustPassed(colorTime, 1f, colorSpeed, colorWrapMode)
                    || (colorWrapMode == WrapMode.Once && colorDone);
                if (!changeColorCompleteFired && OnChangeColorComplete != null && check)
                {
                    OnChangeColorComplete.Invoke();
                    changeColorCompleteFired = true;
                }
                else if (changeColorCompleteFired && !check)
                    changeColorCompleteFired = false;
            }
        }

        /// <summary>
        /// Frame steps seldom land exactly on the time where a wrapping effect passes its start (0)
        /// or its end (1), so the first frame past that time counts as at it: every other whole
        /// time under PingPong, every whole time under Loop (where Loop color, reset to 0 on
        /// passing 1, is just past both).
        /// </summary>
        private static bool JustPassed(float time, float point, float speed, WrapMode wrapMode)
        {
            // Other modes never wrap, so for them only an exact value match can count.
            if (wrapMode != WrapMode.PingPong && wrapMode != WrapMode.Loop)
                return false;
            // PingPong repeats over 2 and Loop over 1. With PingPong, point 0, speed 1 and a 0.02
            // s frame, time 2.01 gives 0.01 < 0.02 and is true, while 1.01 is false. A speed of
            // zero or below is never true.
            return Mathf.Repeat(time - point, wrapMode == WrapMode.PingPong ? 2f : 1f) < speed * Time.deltaTime;
        }
    }
}
