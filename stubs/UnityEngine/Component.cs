// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour (with coroutines); the Engine frame loop
// calls their messages (Awake, OnEnable, Start, Update, OnDisable, ...) by name, public or not.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject mGameObject;
		internal bool mbAwake;
		internal bool mbEnableCalled;
		internal bool mbStarted;

		public GameObject gameObject { get { return mGameObject; } }

		public Transform transform { get { return mGameObject.transform; } }

		public override string name { get { return mGameObject.name; } set { mGameObject.name = value; } }

		public T GetComponent<T>() where T : Component
		{
			return mGameObject.GetComponent<T>();
		}

		public Component GetComponent(Type inType)
		{
			return mGameObject.GetComponent(inType);
		}
	}

	public class Behaviour : Component
	{
		bool mbEnabled = true;

		public bool enabled
		{
			get { return mbEnabled; }
			set
			{
				if (mbEnabled == value) return;
				mbEnabled = value;
				Engine.Sync(mGameObject);
			}
		}
	}

	public class Coroutine
	{
		internal IEnumerator mRoutine;
		internal float mResumeTime;
	}

	public class WaitForSeconds
	{
		internal float mSeconds;

		public WaitForSeconds(float inSeconds)
		{
			mSeconds = inSeconds;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal List<Coroutine> mCoroutines = new List<Coroutine>();

		/// <summary>
		/// Runs the routine up to its first yield now; the frame loop resumes it on later frames.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator inRoutine)
		{
			Coroutine lCoroutine = new Coroutine();
			lCoroutine.mRoutine = inRoutine;
			if (Engine.Resume(lCoroutine)) mCoroutines.Add(lCoroutine);
			return lCoroutine;
		}

		public static void print(object inMessage)
		{
			Debug.Log(inMessage);
		}
	}
}
