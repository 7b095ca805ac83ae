// Stand-in for UnityEngine.GameObject: components, activation, Find and SendMessage. A prefab is a GameObject
// that is active but not in the scene (not found, not updated) until it is instantiated.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class GameObject : Object
	{
		internal List<Component> mComponents = new List<Component>();
		internal Transform mTransform;
		internal bool mbActive = true;
		internal bool mbInScene;
		internal bool mbKeep;

		public GameObject(string inName) : this(inName, true)
		{
		}

		internal GameObject(string inName, bool inbInScene)
		{
			name = inName;
			mTransform = new Transform();
			mTransform.mGameObject = this;
			mComponents.Add(mTransform);
			if (inbInScene) Engine.Register(this);
		}

		public Transform transform { get { return mTransform; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return mbActive; } }

		public bool activeInHierarchy
		{
			get { return mbActive && (mTransform.parent == null || mTransform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Live objects are in the scene and active in the hierarchy: they are found and updated.
		/// </summary>
		internal bool IsLive()
		{
			return mbInScene && !mbDestroyed && activeInHierarchy;
		}

		public void SetActive(bool inbActive)
		{
			if (mbActive == inbActive) return;
			mbActive = inbActive;
			Engine.Sync(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type inType)
		{
			Component lComponent = (Component)Activator.CreateInstance(inType);
			lComponent.mGameObject = this;
			mComponents.Add(lComponent);
			Engine.Sync(this);
			return lComponent;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(Type inType)
		{
			for (int i = 0; i < mComponents.Count; i++)
			{
				if (!mComponents[i].mbDestroyed && inType.IsInstanceOfType(mComponents[i])) return mComponents[i];
			}
			return null;
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> lFound = new List<T>();
			foreach (Component lComponent in mComponents)
			{
				if (!lComponent.mbDestroyed && lComponent is T) lFound.Add((T)lComponent);
			}
			return lFound.ToArray();
		}

		/// <summary>
		/// Finds an active object of the scene by name, or null.
		/// </summary>
		public static GameObject Find(string inName)
		{
			foreach (GameObject lObject in Engine.Live())
			{
				if (lObject.name == inName) return lObject;
			}
			return null;
		}

		/// <summary>
		/// Calls the method on every component that has it, public or not. A method with one parameter
		/// gets inValue; one with none is called without it. With no receiver an error is logged.
		/// </summary>
		public void SendMessage(string inMethodName, object inValue = null)
		{
			bool lbReceived = false;
			foreach (Component lComponent in mComponents.ToArray())
			{
				if (lComponent.mbDestroyed) continue;
				MethodInfo lMethod = Engine.FindMethod(lComponent.GetType(), inMethodName);
				if (lMethod == null) continue;
				lbReceived = true;
				Engine.Invoke(lMethod, lComponent, lMethod.GetParameters().Length == 0 ? null : new object[] { inValue });
			}
			if (!lbReceived) Debug.Log("SendMessage " + inMethodName + " has no receiver!");
		}
	}
}
