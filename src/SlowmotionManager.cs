/*
 * Singleton that runs one slowdown at a time. A coroutine eases Time.timeScale from its current
 * value to a target, holds it for a fixed real-time span or until a callback returns true, then
 * eases back, playing a sound at each transition. Timing uses Time.unscaledTime so the slowdown
 * does not stretch itself. state and isRunningSlowmotion expose progress.
 */
using UnityEngine;
using System;
public class SlowmotionManager : SinglentonMonoBehaviour<SlowmotionManager> {

	public enum SlowmotionState
	{
		none = 0,
		transitionIn = 1,
		duration = 2,
		transitionOut = 3

	}

	/// <summary>
	/// Constructor order is target scale, in time, hold time, out time and an optional callback;
	/// giving a callback makes the hold event-controlled.
	/// </summary>
	public class SlowmotionParams
	{
		public Func<bool> eventController = null;

		public float targetTimeScaleValue = 0.1f;
		public float transitionInDuration = 0.25f;
		public float transitionOutDuration = 0.25f;
		public float targetTimeScaleDuration = 1f;
		public SlowmotionParams(float tts, float tid, float d, float tod, Func<bool> ec = null)
		{
			this.targetTimeScaleValue = tts;
			this.transitionInDuration = tid;
			this.targetTimeScaleDuration = d;
			this.transitionOutDuration = tod;
            this.eventController = ec;
		}
        public SlowmotionType type
        {
            get
            {
                return eventController == null ? SlowmotionType.constant : SlowmotionType.eventControlled;
            }
        }
    }

    public enum SlowmotionType
    {
        constant = 0,
        eventControlled = 1
    }

	public SlowmotionState state = SlowmotionState.none;
	private SlowmotionParams savedParams;
	private Coroutine currentSlowmotionCoroutine;
	public bool isRunningSlowmotion;


    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnDestroy()
    {
		base.OnDestroy();
    }

   
   public void StopSlowmotion()
   {
       if (currentSlowmotionCoroutine != null)
       {
           // Restores timeScale to 1 rather than the value saved at start.
           StopCoroutine(currentSlowmotionCoroutine);
           currentSlowmotionCoroutine = null;
           state = SlowmotionState.none;
           Time.timeScale = 1;
           isRunningSlowmotion = false;
       }
   }
		
	public void CreateSlowmotion(SlowmotionParams slowmotionParams)
	{		
		// Stored before the check, so a rejected request still replaces savedParams; the running
		// coroutine already holds its own copy in p.
		savedParams = slowmotionParams;
		if(state == SlowmotionState.none && currentSlowmotionCoroutine == null)
        {
            currentSlowmotionCoroutine = StartCoroutine(slowmotion());
        }
        else
        {
            Debug.Log("Can't start new slowmotion before completing previous!");
        }
	}   
	
	private System.Collections.IEnumerator slowmotion()
	{		        
		var p = savedParams;
		isRunningSlowmotion = true;
		float startTime = Time.unscaledTime;
        // Restored at the end, so a slowdown started from a scale other than 1 returns to that
        // scale.
        float startTimeScale = Time.timeScale;
		float t = 0;
        
		state = SlowmotionState.transitionIn;	
        SinglentonMonoBehaviour<EffectsManager>.instance.PlaySoundOnce("SlowmotionIn", new SoundPlaySettings() {pitch = 1.2f, volume = 0.15f});
		float operationStartTime = startTime;
		while (Time.unscaledTime < operationStartTime + p.transitionInDuration)
		{		
			// For example, easing from 1 to 0.1 over 0.2 s gives t = 0.5 and a scale of 0.55 after
			// 0.1 s. A zero duration skips the loop.
			t = ((Time.unscaledTime - operationStartTime) / p.transitionInDuration);

			Time.timeScale = Mathf.Lerp(startTimeScale, p.targetTimeScaleValue, t);
            yield return null;
		}
		// Sets the exact target, because t on the last frame stays below 1.
		Time.timeScale = p.targetTimeScaleValue;
		
		state = SlowmotionState.duration;
		
		t = 0;
		operationStartTime = Time.unscaledTime;
        if (p.type == SlowmotionType.constant)
        {
            while (Time.unscaledTime < operationStartTime + p.targetTimeScaleDuration)
            {                
                yield return null;
            }
        }
        else
        {
            // The callback is polled once per frame, and the hold ends the first time it returns
            // true.
            yield return new WaitUntil(p.eventController);
        }

		state = SlowmotionState.transitionOut;
		SinglentonMonoBehaviour<EffectsManager>.instance.PlaySoundOnce("SlowmotionOut", new SoundPlaySettings() {pitch = 1.2f, volume = 0.15f});

		t = 0;
		operationStartTime = Time.unscaledTime;

		while (Time.unscaledTime < operationStartTime + p.transitionOutDuration)
		{
			t = ((Time.unscaledTime - operationStartTime) / p.transitionOutDuration);

			Time.timeScale = Mathf.Lerp(p.targetTimeScaleValue, startTimeScale, t);
            yield return null;
		}

		Time.timeScale = startTimeScale;
		state = SlowmotionState.none;

        // Cleared only after the out transition, so CreateSlowmotion refuses new requests until
        // then.
        currentSlowmotionCoroutine = null;
		            
        isRunningSlowmotion = false;
	}   
}
