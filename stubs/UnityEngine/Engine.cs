// Stand-in for the Unity player's frame loop, the one part Unity has no public API for: the host (example/)
// and the tests call it to run frames, press keys, load scenes, quit and clear the world.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static List<GameObject> sObjects = new List<GameObject>();
		static List<KeyValuePair<Object, float>> sDestroys = new List<KeyValuePair<Object, float>>();
		static Dictionary<string, MethodInfo> sMethods = new Dictionary<string, MethodInfo>();
		static HashSet<KeyCode> sPressed = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> sKeysDown = new HashSet<KeyCode>();
		internal static System.Random sRandom = new System.Random();
		internal static float sTime;
		static bool sbLoading;

		/// <summary>
		/// Builds the named scene's objects; set by the host. Application.LoadLevel calls it.
		/// </summary>
		public static Action<string> sceneLoader;

		/// <summary>
		/// Receives the addresses that Application.OpenURL opens; set by the host.
		/// </summary>
		public static Action<string> urlOpener;

		/// <summary>
		/// The file PlayerPrefs is kept in; setting it drops what was read from the old one.
		/// </summary>
		public static string prefsPath
		{
			get { return PlayerPrefs.sPath; }
			set { PlayerPrefs.Use(value); }
		}

		public static void Seed(int inSeed)
		{
			sRandom = new System.Random(inSeed);
		}

		/// <summary>
		/// The key counts as pressed (Input.GetKeyDown) during the next frame.
		/// </summary>
		public static void PressKey(KeyCode inKey)
		{
			sPressed.Add(inKey);
		}

		/// <summary>
		/// Runs one frame of inDeltaTime seconds: Start once before a behaviour's first Update, then Update,
		/// coroutines, and the destroys that are due.
		/// </summary>
		public static void Step(float inDeltaTime)
		{
			Time.deltaTime = inDeltaTime;
			sTime += inDeltaTime;
			sKeysDown = new HashSet<KeyCode>(sPressed);
			sPressed.Clear();
			List<MonoBehaviour> lBehaviours = Behaviours();
			foreach (MonoBehaviour lBehaviour in lBehaviours)
			{
				if (lBehaviour.mbStarted || !Running(lBehaviour)) continue;
				lBehaviour.mbStarted = true;
				Call(lBehaviour, "Start");
			}
			foreach (MonoBehaviour lBehaviour in lBehaviours)
			{
				if (lBehaviour.mbStarted && Running(lBehaviour)) Call(lBehaviour, "Update");
			}
			foreach (MonoBehaviour lBehaviour in lBehaviours)
			{
				foreach (Coroutine lCoroutine in lBehaviour.mCoroutines.ToArray())
				{
					if (!Running(lBehaviour) || sTime < lCoroutine.mResumeTime) continue;
					if (!Resume(lCoroutine)) lBehaviour.mCoroutines.Remove(lCoroutine);
				}
			}
			foreach (KeyValuePair<Object, float> lDestroy in sDestroys.ToArray())
			{
				if (lDestroy.Value > sTime) continue;
				sDestroys.Remove(lDestroy);
				DestroyNow(lDestroy.Key);
			}
			sKeysDown.Clear();
		}

		/// <summary>
		/// Sends OnApplicationPause(true) and OnApplicationQuit to every behaviour, then writes PlayerPrefs.
		/// </summary>
		public static void Quit()
		{
			foreach (MonoBehaviour lBehaviour in Behaviours())
			{
				Call(lBehaviour, "OnApplicationPause", true);
			}
			foreach (MonoBehaviour lBehaviour in Behaviours())
			{
				Call(lBehaviour, "OnApplicationQuit");
			}
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Destroys every object, the ones kept across loads too, and resets time and input.
		/// </summary>
		public static void Clear()
		{
			foreach (GameObject lObject in sObjects.ToArray())
			{
				if (lObject.transform.parent == null) DestroyNow(lObject);
			}
			sDestroys.Clear();
			sPressed.Clear();
			sKeysDown.Clear();
			sTime = 0f;
			Application.loadedLevelName = string.Empty;
		}

		/// <summary>
		/// Takes the object and its children out of the scene: it becomes a prefab, found and updated
		/// only through its instantiated copies.
		/// </summary>
		public static void MakePrefab(GameObject inObject)
		{
			foreach (GameObject lObject in Tree(inObject))
			{
				lObject.mbInScene = false;
				sObjects.Remove(lObject);
			}
			Sync(inObject);
		}

		internal static void LoadScene(string inName)
		{
			foreach (GameObject lObject in sObjects.ToArray())
			{
				if (lObject.transform.parent == null && !lObject.mbKeep) DestroyNow(lObject);
			}
			Application.loadedLevelName = inName;
			sbLoading = true;
			try
			{
				if (sceneLoader != null) sceneLoader(inName);
			}
			finally
			{
				sbLoading = false;
			}
			foreach (GameObject lObject in sObjects.ToArray())
			{
				if (lObject.transform.parent == null) Sync(lObject);
			}
		}

		internal static void Register(GameObject inObject)
		{
			inObject.mbInScene = true;
			sObjects.Add(inObject);
		}

		/// <summary>
		/// The active objects of the scene, in creation order.
		/// </summary>
		internal static List<GameObject> Live()
		{
			return sObjects.FindAll(o => o.IsLive());
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> lFound = new List<MonoBehaviour>();
			foreach (GameObject lObject in Live())
			{
				foreach (Component lComponent in lObject.mComponents)
				{
					if (lComponent is MonoBehaviour) lFound.Add((MonoBehaviour)lComponent);
				}
			}
			return lFound;
		}

		static bool Running(Behaviour inBehaviour)
		{
			return !inBehaviour.mbDestroyed && inBehaviour.enabled && inBehaviour.gameObject.IsLive();
		}

		static List<GameObject> Tree(GameObject inRoot)
		{
			List<GameObject> lFound = new List<GameObject>();
			lFound.Add(inRoot);
			for (int i = 0; i < lFound.Count; i++)
			{
				foreach (Transform lChild in lFound[i].transform.mChildren) lFound.Add(lChild.gameObject);
			}
			return lFound;
		}

		/// <summary>
		/// Brings the object and its children in line with their state: Awake once an object is live, then
		/// OnEnable for enabled behaviours, and OnDisable (which stops coroutines) once they are not.
		/// </summary>
		internal static void Sync(GameObject inRoot)
		{
			if (sbLoading) return;
			foreach (GameObject lObject in Tree(inRoot))
			{
				foreach (Component lComponent in lObject.mComponents.ToArray())
				{
					if (lComponent.mbDestroyed) continue;
					if (!lComponent.mbAwake && lObject.IsLive())
					{
						lComponent.mbAwake = true;
						Call(lComponent, "Awake");
					}
					Behaviour lBehaviour = lComponent as Behaviour;
					if (lBehaviour == null) continue;
					bool lbOn = lComponent.mbAwake && lBehaviour.enabled && lObject.IsLive();
					if (lbOn && !lComponent.mbEnableCalled)
					{
						lComponent.mbEnableCalled = true;
						Call(lComponent, "OnEnable");
					}
					else if (!lbOn && lComponent.mbEnableCalled)
					{
						lComponent.mbEnableCalled = false;
						if (lComponent is MonoBehaviour) ((MonoBehaviour)lComponent).mCoroutines.Clear();
						Call(lComponent, "OnDisable");
					}
				}
			}
		}

		internal static bool Resume(Coroutine inCoroutine)
		{
			try
			{
				if (!inCoroutine.mRoutine.MoveNext()) return false;
			}
			catch (Exception e)
			{
				Debug.Log(e);
				return false;
			}
			WaitForSeconds lWait = inCoroutine.mRoutine.Current as WaitForSeconds;
			inCoroutine.mResumeTime = lWait == null ? sTime + 0.0001f : sTime + lWait.mSeconds;
			return true;
		}

		internal static void ScheduleDestroy(Object inObject, float inTime)
		{
			if (!Object.IsNull(inObject)) sDestroys.Add(new KeyValuePair<Object, float>(inObject, sTime + inTime));
		}

		internal static void DestroyNow(Object inObject)
		{
			if (Object.IsNull(inObject)) return;
			GameObject lRoot = inObject as GameObject;
			if (lRoot == null)
			{
				if (inObject is Transform) return;
				Component lComponent = (Component)inObject;
				lComponent.mbDestroyed = true;
				lComponent.gameObject.mComponents.Remove(lComponent);
				if (lComponent.mbEnableCalled) Call(lComponent, "OnDisable");
				return;
			}
			List<GameObject> lTree = Tree(lRoot);
			foreach (GameObject lObject in lTree)
			{
				lObject.mbActive = false;
			}
			foreach (GameObject lObject in lTree)
			{
				foreach (Component lComponent in lObject.mComponents.ToArray())
				{
					if (!lComponent.mbEnableCalled) continue;
					lComponent.mbEnableCalled = false;
					Call(lComponent, "OnDisable");
				}
			}
			if (lRoot.transform.mParent != null) lRoot.transform.mParent.mChildren.Remove(lRoot.transform);
			foreach (GameObject lObject in lTree)
			{
				foreach (Component lComponent in lObject.mComponents) lComponent.mbDestroyed = true;
				lObject.mbDestroyed = true;
				sObjects.Remove(lObject);
			}
		}

		/// <summary>
		/// Copies the object with its children and components into the scene; fields that point inside the
		/// copied tree point at the copies.
		/// </summary>
		internal static GameObject Clone(GameObject inOriginal)
		{
			Dictionary<Object, Object> lCopies = new Dictionary<Object, Object>();
			GameObject lCopy = CloneTree(inOriginal, null, lCopies);
			lCopy.name = inOriginal.name + "(Clone)";
			foreach (Object lObject in lCopies.Values)
			{
				for (Type lType = lObject.GetType(); lType != typeof(Component) && lType != typeof(GameObject); lType = lType.BaseType)
				{
					foreach (FieldInfo lField in lType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						Object lValue = lField.GetValue(lObject) as Object;
						if ((object)lValue != null && lCopies.ContainsKey(lValue)) lField.SetValue(lObject, lCopies[lValue]);
					}
				}
			}
			Sync(lCopy);
			return lCopy;
		}

		static GameObject CloneTree(GameObject inOriginal, Transform inParent, Dictionary<Object, Object> inCopies)
		{
			GameObject lCopy = (GameObject)inOriginal.CloneShallow();
			inCopies[inOriginal] = lCopy;
			lCopy.mbKeep = false;
			lCopy.mComponents = new List<Component>();
			foreach (Component lComponent in inOriginal.mComponents)
			{
				Component lCopied = (Component)lComponent.CloneShallow();
				inCopies[lComponent] = lCopied;
				lCopied.mGameObject = lCopy;
				lCopied.mbAwake = false;
				lCopied.mbEnableCalled = false;
				lCopied.mbStarted = false;
				if (lCopied is MonoBehaviour) ((MonoBehaviour)lCopied).mCoroutines = new List<Coroutine>();
				lCopy.mComponents.Add(lCopied);
			}
			lCopy.mTransform = (Transform)inCopies[inOriginal.mTransform];
			lCopy.mTransform.mChildren = new List<Transform>();
			lCopy.mTransform.mParent = inParent;
			if (inParent != null) inParent.mChildren.Add(lCopy.mTransform);
			Register(lCopy);
			foreach (Transform lChild in inOriginal.transform.mChildren)
			{
				CloneTree(lChild.gameObject, lCopy.mTransform, inCopies);
			}
			return lCopy;
		}

		internal static MethodInfo FindMethod(Type inType, string inName)
		{
			string lKey = inType.FullName + ":" + inName;
			MethodInfo lMethod;
			if (sMethods.TryGetValue(lKey, out lMethod)) return lMethod;
			for (Type lType = inType; lType != null && lMethod == null; lType = lType.BaseType)
			{
				foreach (MethodInfo lCandidate in lType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (lCandidate.Name == inName && lCandidate.GetParameters().Length <= 1) lMethod = lCandidate;
				}
			}
			sMethods[lKey] = lMethod;
			return lMethod;
		}

		static void Call(Component inComponent, string inName, object inValue = null)
		{
			MethodInfo lMethod = FindMethod(inComponent.GetType(), inName);
			if (lMethod != null) Invoke(lMethod, inComponent, lMethod.GetParameters().Length == 0 ? null : new object[] { inValue });
		}

		/// <summary>
		/// As in Unity, an exception in a message is logged and the frame goes on.
		/// </summary>
		internal static void Invoke(MethodInfo inMethod, object inTarget, object[] inArguments)
		{
			try
			{
				inMethod.Invoke(inTarget, inArguments);
			}
			catch (TargetInvocationException e)
			{
				Debug.Log(e.InnerException);
			}
		}
	}
}
