/*
 * Plays a timed "star block obtained" banner each time the object is enabled, then deactivates
 * itself. OnEnable resets the background, both text bars and the icon, then schedules an appear
 * phase of kShowTime seconds. After kShowTime + kWaitDelay (1.2 s) comes a disappear phase, while
 * the icon flies along its iTweenPath and spins. When the bottom text's hide tween ends, iTween
 * calls FinishShow, which disables the object so the next enable replays the whole sequence.
 */
using UnityEngine;
using System.Collections;

public class StarblockGetController : MonoBehaviour {
	
	public GameObject mTopText;
	public GameObject mBottomText;
	public GameObject mStarBlockIcon;
	public GameObject mBackground;
	
	private const float kShowTime = 0.8f;
	private const float kWaitDelay = 0.4f;
	
	// Use this for initialization
	
	void Start()
	{
	  
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnEnable()
	{
		mBackground.GetComponent<UISprite>().alpha = 0.001f;
		// A y scale of 0 collapses the text bars, so the later ScaleTo to y 100 makes them open
		// vertically.
		mTopText.transform.localScale = new Vector3(100.0f, 0, 1);
		mBottomText.transform.localScale = new Vector3(100.0f, 0, 1);
		mStarBlockIcon.transform.localScale = new Vector3(0, 0, 1);
		mStarBlockIcon.transform.localPosition = new Vector3(0, 0, 0);
		mStarBlockIcon.transform.localEulerAngles = new Vector3(0, 0, 0);
		mStarBlockIcon.transform.eulerAngles = new Vector3(0, 0, 0);
		// The last enable's two tweens are done; they are removed before two new ones are added.
		foreach (TweenAlpha lOldTween in mBackground.GetComponents<TweenAlpha>()) Destroy(lOldTween);
		TweenAlpha backGroundShow = mBackground.AddComponent<TweenAlpha>();
		backGroundShow.to = 0.5f;
		backGroundShow.duration = kShowTime;
		
		TweenAlpha backGroundHide = mBackground.AddComponent<TweenAlpha>();
		backGroundHide.to = 0.001f;
		// Hiding starts at 0.8 + 0.4 = 1.2 s, after the 0.8 s fade-in and a 0.4 s hold.
		backGroundHide.delay = kShowTime + kWaitDelay;
		backGroundHide.duration = kShowTime;
		
		iTween.ScaleTo(mTopText, iTween.Hash("y", 100.0f, "time", kShowTime, "isLocal", true));
		iTween.ScaleTo(mBottomText, iTween.Hash("y", 100.0f, "time", kShowTime, "isLocal", true));
		iTween.ScaleTo(mStarBlockIcon, iTween.Hash("x", 4f, "y", 4f, "time", kShowTime, "isLocal", true));
		
		iTween.ScaleTo(mTopText, iTween.Hash("y", 0.0f, "time", kShowTime, "delay", kShowTime + kWaitDelay, "isLocal", true));
		// Only this tween carries the completion callback, so FinishShow runs once, at about 1.2 +
		// 0.8 = 2.0 s.
		iTween.ScaleTo(mBottomText, iTween.Hash("y", 0.0f, "time", kShowTime, "delay", kShowTime + kWaitDelay, "isLocal", true, "OnComplete", "FinishShow", "OnCompleteTarget", gameObject));
		
		Hashtable parts = new Hashtable();
		
		parts.Add("path", mStarBlockIcon.GetComponent<iTweenPath>().nodes.ToArray());
		parts.Add("time", 0.5f);
		parts.Add("delay", kShowTime + kWaitDelay);
		iTween.MoveTo(mStarBlockIcon.gameObject, parts);
		
		parts = new Hashtable();
		parts.Add("z", 720f);
		// 720 degrees is two full turns over 0.8 × 1.25 = 1 s.
		parts.Add("time", kShowTime * 1.25f);
		parts.Add("delay", kShowTime + kWaitDelay);
		iTween.RotateTo(mStarBlockIcon.gameObject, parts);
	}
	
	void FinishShow()
	{
		gameObject.SetActive(false);
	}
}
