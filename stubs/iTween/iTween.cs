// Stand-in for iTween (not on any registry): MoveTo, ScaleTo, RotateTo and ShakePosition, each a component
// that waits its delay, tweens the named axes of the transform, calls its oncomplete method and goes away.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeOutSine,
		easeInCirc,
		easeOutCirc
	}

	enum Kind
	{
		Move,
		Scale,
		Rotate,
		Shake
	}

	Kind mKind;
	Hashtable mArgs;
	float mTime = 1f;
	float mDelay;
	bool mbLocal;
	EaseType mEaseType;
	float mElapsed;
	bool mbRunning;
	Vector3 mFrom;
	Vector3 mTo;
	Vector3[] mPath;

	/// <summary>
	/// Builds the arguments from alternating keys and values.
	/// </summary>
	public static Hashtable Hash(params object[] inArgs)
	{
		Hashtable lHash = new Hashtable();
		for (int i = 0; i + 1 < inArgs.Length; i += 2) lHash[inArgs[i]] = inArgs[i + 1];
		return lHash;
	}

	public static void MoveTo(GameObject inTarget, Hashtable inArgs)
	{
		Launch(inTarget, inArgs, Kind.Move);
	}

	public static void ScaleTo(GameObject inTarget, Hashtable inArgs)
	{
		Launch(inTarget, inArgs, Kind.Scale);
	}

	public static void RotateTo(GameObject inTarget, Hashtable inArgs)
	{
		Launch(inTarget, inArgs, Kind.Rotate);
	}

	public static void ShakePosition(GameObject inTarget, Hashtable inArgs)
	{
		Launch(inTarget, inArgs, Kind.Shake);
	}

	/// <summary>
	/// Adds the tween with a copy of the arguments whose keys are in lower case, so that key case does not
	/// matter.
	/// </summary>
	static void Launch(GameObject inTarget, Hashtable inArgs, Kind inKind)
	{
		Hashtable lArgs = new Hashtable();
		foreach (DictionaryEntry lEntry in inArgs) lArgs[lEntry.Key.ToString().ToLowerInvariant()] = lEntry.Value;
		iTween lTween = inTarget.AddComponent<iTween>();
		lTween.mKind = inKind;
		lTween.mArgs = lArgs;
		if (lArgs.Contains("time")) lTween.mTime = Convert.ToSingle(lArgs["time"]);
		if (lArgs.Contains("delay")) lTween.mDelay = Convert.ToSingle(lArgs["delay"]);
		if (lArgs.Contains("islocal")) lTween.mbLocal = (bool)lArgs["islocal"];
		if (lArgs.Contains("easetype")) lTween.mEaseType = (EaseType)lArgs["easetype"];
	}

	void Update()
	{
		mElapsed += Time.deltaTime;
		if (!mbRunning)
		{
			if (mElapsed < mDelay) return;
			mElapsed -= mDelay;
			Begin();
		}
		float lT = mTime > 0f ? Mathf.Clamp01(mElapsed / mTime) : 1f;
		Apply(lT);
		if (lT < 1f) return;
		GameObject lTarget = mArgs.Contains("oncompletetarget") ? (GameObject)mArgs["oncompletetarget"] : gameObject;
		if (mArgs.Contains("oncomplete")) lTarget.SendMessage((string)mArgs["oncomplete"], mArgs["oncompleteparams"]);
		Destroy(this);
	}

	/// <summary>
	/// Stops the running tweens of the same kind on the object and takes the current values as the start.
	/// </summary>
	void Begin()
	{
		foreach (iTween lOther in gameObject.GetComponents<iTween>())
		{
			if (lOther != this && lOther.mbRunning && lOther.mKind == mKind) DestroyImmediate(lOther);
		}
		mbRunning = true;
		mFrom = Read();
		mTo = mKind == Kind.Shake ? Vector3.zero : mFrom;
		if (mArgs.Contains("x")) mTo.x = Convert.ToSingle(mArgs["x"]);
		if (mArgs.Contains("y")) mTo.y = Convert.ToSingle(mArgs["y"]);
		if (mArgs.Contains("z")) mTo.z = Convert.ToSingle(mArgs["z"]);
		if (mArgs.Contains("path"))
		{
			Vector3[] lPath = (Vector3[])mArgs["path"];
			mPath = new Vector3[lPath.Length + 1];
			mPath[0] = mFrom;
			lPath.CopyTo(mPath, 1);
		}
	}

	/// <summary>
	/// Sets the values for progress inT (0..1); a shake offsets the start by a random amount that shrinks to
	/// nothing at 1.
	/// </summary>
	void Apply(float inT)
	{
		if (mKind == Kind.Shake)
		{
			Vector3 lOffset = new Vector3(UnityEngine.Random.Range(-mTo.x, mTo.x), UnityEngine.Random.Range(-mTo.y, mTo.y),
				UnityEngine.Random.Range(-mTo.z, mTo.z));
			Write(mFrom + lOffset * (1f - inT));
			return;
		}
		float lEased = inT < 1f ? Ease(inT) : 1f;
		if (mPath != null)
		{
			int lSegments = mPath.Length - 1;
			if (lSegments == 0) return;
			float lProgress = lEased * lSegments;
			int lIndex = Math.Min(Mathf.FloorToInt(lProgress), lSegments - 1);
			Write(Lerp(mPath[lIndex], mPath[lIndex + 1], lProgress - lIndex));
			return;
		}
		// With no axis named (a tween used as a timer) nothing is written.
		if (!mArgs.Contains("x") && !mArgs.Contains("y") && !mArgs.Contains("z")) return;
		Vector3 lValue = Read();
		Vector3 lTweened = Lerp(mFrom, mTo, lEased);
		if (mArgs.Contains("x")) lValue.x = lTweened.x;
		if (mArgs.Contains("y")) lValue.y = lTweened.y;
		if (mArgs.Contains("z")) lValue.z = lTweened.z;
		Write(lValue);
	}

	float Ease(float inT)
	{
		switch (mEaseType)
		{
			case EaseType.easeOutSine: return Mathf.Sin(inT * Mathf.PI / 2f);
			case EaseType.easeInCirc: return 1f - Mathf.Sqrt(1f - inT * inT);
			case EaseType.easeOutCirc: return Mathf.Sqrt(1f - (inT - 1f) * (inT - 1f));
			default: return inT;
		}
	}

	/// <summary>
	/// Gives the end value itself at 1, so a finished tween lands exactly on its target.
	/// </summary>
	static Vector3 Lerp(Vector3 inFrom, Vector3 inTo, float inT)
	{
		return inT >= 1f ? inTo : Vector3.LerpUnclamped(inFrom, inTo, inT);
	}

	Vector3 Read()
	{
		if (mKind == Kind.Scale) return transform.localScale;
		if (mKind == Kind.Rotate) return mbLocal ? transform.localEulerAngles : transform.eulerAngles;
		return mbLocal ? transform.localPosition : transform.position;
	}

	void Write(Vector3 inValue)
	{
		if (mKind == Kind.Scale) transform.localScale = inValue;
		else if (mKind == Kind.Rotate && mbLocal) transform.localEulerAngles = inValue;
		else if (mKind == Kind.Rotate) transform.eulerAngles = inValue;
		else if (mbLocal) transform.localPosition = inValue;
		else transform.position = inValue;
	}
}
