// Stand-in for UnityEngine.Transform: the parent/child tree and local position, scale and rotation. World
// values are the sums of the local ones up the tree (no parent scale or rotation is applied).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform mParent;
		internal List<Transform> mChildren = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 localEulerAngles;

		/// <summary>
		/// Setting the parent keeps the local values, as the code always sets them after parenting. A child
		/// of a prefab is part of the prefab.
		/// </summary>
		public Transform parent
		{
			get { return mParent; }
			set
			{
				if (mParent != null) mParent.mChildren.Remove(this);
				mParent = value;
				if (mParent != null) mParent.mChildren.Add(this);
				if (mParent != null && !mParent.gameObject.mbInScene && gameObject.mbInScene) Engine.MakePrefab(gameObject);
				Engine.Sync(gameObject);
			}
		}

		public Vector3 position
		{
			get { return mParent == null ? localPosition : mParent.position + localPosition; }
			set { localPosition = mParent == null ? value : value - mParent.position; }
		}

		public Vector3 eulerAngles
		{
			get { return mParent == null ? localEulerAngles : mParent.eulerAngles + localEulerAngles; }
			set { localEulerAngles = mParent == null ? value : value - mParent.eulerAngles; }
		}

		public int childCount { get { return mChildren.Count; } }

		public Transform GetChild(int inIndex)
		{
			return mChildren[inIndex];
		}

		/// <summary>
		/// Finds a child by name; a path such as "a/b" walks down the tree.
		/// </summary>
		public Transform Find(string inName)
		{
			Transform lCurrent = this;
			foreach (string lPart in inName.Split('/'))
			{
				Transform lNext = null;
				foreach (Transform lChild in lCurrent.mChildren)
				{
					if (lChild.name == lPart)
					{
						lNext = lChild;
						break;
					}
				}
				if (lNext == null) return null;
				lCurrent = lNext;
			}
			return lCurrent;
		}
	}
}
