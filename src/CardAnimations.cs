/*
 * Animates three-card hands with coroutines, moving them between per-seat dealer positions and
 * per-slot table positions. TweenCardDeal and TweenCardToDealer reset the shared tweenCounter and
 * maxTweens, then start Tweens whose completion callback is TweenComplete. The stored callback
 * runs once, when the count reaches the target. These fields are shared, so starting one of these
 * calls before the last has finished replaces its pending callback. TweenCardTurn counts with its
 * own local variable.
 */
using UnityEngine;
using System.Collections;

public class CardAnimations : MonoBehaviour
{
	const float DELAY_BETWEEN_HANDS = 0.05f;

	const float CARD_DEAL_DURATION = 0.1f;
	const float CARD_RETURN_DURATION = 0.3f;
	const float CARD_TURN_DURATION = 1.5f;

	System.Action tweenComplete;
	int tweenCounter;
	int maxTweens;

	System.Action complete;

	/// <summary>
	/// Holds five entries, indexed by seat; startAngles matches them.
	/// </summary>
	Vector3[] startPositions = new Vector3[]{new Vector3(-1.76f, 4.3f,0f), 
		new Vector3(1.88f, 4.58f , 0.1f), 
		new Vector3(-0.64f, 5.25f, 0.2f), 
		new Vector3(-0.14f, 3.09f, 0.3f), 
		new Vector3(0.48f, 5f, 0.4f) };

	Vector3[] startAngles = new Vector3[]{new Vector3(0f, 0f, -66.5f), 
		new Vector3(0f, 0f, 66.5f), 
		new Vector3(0f, 0f, -58f), 
		new Vector3(0f, 0f, 180f) ,
		new Vector3(0f, 0f, -302)};
	
	/// <summary>
	/// One entry per card slot in a hand, from left to right.
	/// </summary>
	Vector3[] endPositions = new Vector3[]{new Vector3(-0.5f, 0f,0f), 
		new Vector3(0f, 0f , -0.1f), 
		new Vector3(0.5f, 0f, -0.2f) };
	
	Vector3[] endAngles = new Vector3[]{new Vector3(0f, 0f, 17f), 
		new Vector3(0f, 0f, 0f), 
		new Vector3(0f, 0f, -17f) };


	void Start () 
	{
		// The delegate is built in Start, so a tween started before Start runs gets a null
		// callback, and Tween skips null callbacks.
		tweenComplete += TweenComplete;
	}

	void OnDestroy()
	{
		tweenComplete -= TweenComplete;
	}
	
	public void TweenCardDeal(Transform[] hands, int[] seatIndex, System.Action callback = null)
	{
		tweenCounter = 0;
		// With four hands, for example, the target is 12, one for each card.
		maxTweens = hands.Length * 3;
		this.complete = callback;
		StartCoroutine(CardDeal(hands, seatIndex));
	}

	public void TweenCardToDealer(Transform hand, int seat, System.Action callback = null)
	{
		tweenCounter = 0;
		maxTweens = 3;
		this.complete = callback;
		
		for(int i=0; i<3; i++)
		{
			// This is the deal run in reverse: each card moves from its table slot back to the
			// seat's dealer position.
			StartCoroutine(Tween(hand.GetChild(i), Time.time, endPositions[i],endAngles[i], startPositions[seat], 
			                     startAngles[seat], CARD_RETURN_DURATION, tweenComplete));
		}
	}

	public void TweenCardTurn(Transform hand, System.Action callback = null)
	{
		int turnCounter = 0;
		
		for(int i=0; i<3; i++)
		{
			StartCoroutine(TweenAngle(hand.GetChild(i), Time.time, CARD_TURN_DURATION, () => {
				if(++turnCounter == 3 && callback != null)
					callback();
			}));
		}
	}
	
	public void SetCardsAngle(Transform hand, int index)
	{
		for(int i=0; i<3; i++)
		{
			hand.GetChild(i).localEulerAngles = startAngles[index];
		}
	}

	/// <summary>
	/// Deals card j to every hand before card j+1, with 0.05 s between hands, then plays a sound
	/// and pauses 0.1 s. With four hands each round takes 0.3 s.
	/// </summary>
	private IEnumerator CardDeal(Transform[] hands, int[] seatIndex)
	{
		for (int j = 0; j < 3; j++)
		{
			for(int i=0; i<hands.Length; i++)
			{
				StartCoroutine(Tween(hands[i].GetChild(j), Time.time, startPositions[seatIndex[i]],startAngles[seatIndex[i]], endPositions[j], 
				                     endAngles[j], CARD_RETURN_DURATION, tweenComplete));
				yield return new WaitForSeconds(DELAY_BETWEEN_HANDS);
			}
			
			CardSound._instance.PlayCardDealSound();
			yield return new WaitForSeconds(CARD_DEAL_DURATION);
		}
	}

	private IEnumerator Tween(Transform targetedTransform, float startTime, Vector3 startPosition, Vector3 startAngle, Vector3 endPosition, 
	                          Vector3 endAngle, float duration, System.Action callback)
	{
		while (true)
		{
			// Clamping t makes the last frame land exactly on duration, so the equality check
			// below ends the loop. For example, 0.35 s elapsed of 0.3 gives t = 0.3.
			float t = Mathf.Min(Time.time - startTime, duration);
			targetedTransform.localPosition = Vector3.Lerp(startPosition, endPosition, t / duration);
			targetedTransform.localEulerAngles = Vector3.Slerp(startAngle, endAngle, t / duration);
			if (t == duration)
			{
				targetedTransform.localPosition = endPosition;
				targetedTransform.localEulerAngles = endAngle;
				if(callback != null)
					callback();
				break;
			}
			yield return null;
		}
	}

	private IEnumerator TweenAngle(Transform targetedTransform, float startTime, float duration, System.Action callback)
	{
		float angleY ;
		float angleZ ;

		angleY= targetedTransform.localEulerAngles.y;
		angleZ = targetedTransform.localEulerAngles.z;

		float newAngleY = 180;
		float newAngleZ = -angleZ;

		while (true)
		{
			float t = Mathf.Min(Time.time - startTime, duration);
			// Each frame interpolates from the current angle rather than the starting one, so the
			// turn eases out. Y ends at 180 and Z at its mirror.
			angleY = Mathf.LerpAngle(angleY, newAngleY, t/ duration);
			angleZ = Mathf.LerpAngle(angleZ, newAngleZ, t/ duration);
			targetedTransform.localEulerAngles = new Vector3(0, angleY, angleZ);
			if (t == duration)
			{
				targetedTransform.localEulerAngles = new Vector3(0, newAngleY, newAngleZ);
				break;
			}
			// The callback fires once, on the first frame Y reaches 80°, so its caller counts each
			// card once.
			if(angleY >= 80 && callback != null)
			{
				callback();
				callback = null;
			}

			yield return null;
		}
	}

	private void TweenComplete()
	{
		tweenCounter++;
		// A count at or above the target fires the callback once; it is then cleared so further
		// completions do nothing.
		if(tweenCounter >= maxTweens)
		{
			if(complete!= null)
			{
				complete();
				complete = null;
			}
		}
	}
}
