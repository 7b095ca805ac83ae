// Stand-in for UnityEngine.Object (the Unity engine is not on any registry): names, Unity's null rules for
// destroyed objects, and the static create/destroy/find calls, which hand on to the Engine frame loop.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool mbDestroyed;
		string mName = string.Empty;

		public virtual string name { get { return mName; } set { mName = value; } }

		/// <summary>
		/// A destroyed object compares equal to null, as in Unity.
		/// </summary>
		internal static bool IsNull(Object inObject)
		{
			return (object)inObject == null || inObject.mbDestroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object inObject)
		{
			return !IsNull(inObject);
		}

		internal Object CloneShallow()
		{
			return (Object)MemberwiseClone();
		}

		/// <summary>
		/// A plain Destroy takes effect at the end of the frame, a timed one after inTime seconds.
		/// </summary>
		public static void Destroy(Object inObject, float inTime = 0f)
		{
			Engine.ScheduleDestroy(inObject, inTime);
		}

		public static void DestroyImmediate(Object inObject)
		{
			Engine.DestroyNow(inObject);
		}

		public static Object Instantiate(Object inOriginal)
		{
			if (inOriginal is Component) return Engine.Clone(((Component)inOriginal).gameObject).GetComponent(inOriginal.GetType());
			return Engine.Clone((GameObject)inOriginal);
		}

		public static void DontDestroyOnLoad(Object inObject)
		{
			GameObject lObject = inObject is Component ? ((Component)inObject).gameObject : (GameObject)inObject;
			while (lObject.transform.parent != null) lObject = lObject.transform.parent.gameObject;
			lObject.mbKeep = true;
		}

		/// <summary>
		/// Finds a component of the type on an active object of the scene, or null.
		/// </summary>
		public static Object FindObjectOfType(Type inType)
		{
			foreach (GameObject lObject in Engine.Live())
			{
				Component lFound = lObject.GetComponent(inType);
				if (lFound != null) return lFound;
			}
			return null;
		}

		/// <summary>
		/// Every component of the type on the active objects of the scene.
		/// </summary>
		public static Object[] FindObjectsOfType(Type inType)
		{
			List<Object> lFound = new List<Object>();
			foreach (GameObject lObject in Engine.Live())
			{
				foreach (Component lComponent in lObject.mComponents)
				{
					if (inType.IsInstanceOfType(lComponent)) lFound.Add(lComponent);
				}
			}
			return lFound.ToArray();
		}

		public override string ToString()
		{
			return name;
		}
	}
}
