/*
 * Singleton that runs a callback later on its own coroutines, after a number of frames, scaled
 * seconds or real seconds, and skips a null callback. It also provides a per-frame loop
 * enumerator.
 */
using UnityEngine;

public class CoroutineManager : SinglentonMonoBehaviour<CoroutineManager>
{

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnDestroy()
    {
		base.OnDestroy();
    }

    public Coroutine RunAction(System.Action action, long ticks)
    {
        return StartCoroutine(runAction(action, ticks));
    }

    public Coroutine RunAction(System.Action action, float timeDelay)
    {
        return StartCoroutine(runAction(action, timeDelay));
    }

    public Coroutine RunActionNonDeltaTime(System.Action action, float timeDelay)
    {
        return StartCoroutine(runActionNonDeltaTime(action, timeDelay));
    }
	
	/// <summary>
	/// Not started here: the caller passes it to StartCoroutine. Each frame it calls action with
	/// the current value, then steps it. For example, start 0, test p &lt; 1 and step p + 0.5 give
	/// 0, then 0.5.
	/// </summary>
	public System.Collections.IEnumerator whileLoop(float parameter, System.Func<float, bool> comparer, System.Func<float, float> increment, System.Action<float> action)
	{
		while(comparer(parameter))
		{
			if(action != null)
			{
				action(parameter);
			}
			parameter = increment(parameter);
			yield return null;
		}
	}

    private System.Collections.IEnumerator runAction(System.Action action, long ticks)
	{
        for (int i = 0; i < ticks; i++)
        {
            yield return null;
        }
        if (action != null)
        {
            action();
        }
	}

    private System.Collections.IEnumerator runAction(System.Action action, float timeDelay)
	{
        // Scaled time: with timeScale 0.1, a 1 s delay takes 10 real seconds;
        // runActionNonDeltaTime waits in real time instead.
        yield return new WaitForSeconds(timeDelay);
    
        if (action != null)
        {
            action();
        }
	}

    private System.Collections.IEnumerator runActionNonDeltaTime(System.Action action, float timeDelay)
    {
        yield return new WaitForSecondsRealtime(timeDelay);
        
        if (action != null)
        {
            action();
        }
    }
}
