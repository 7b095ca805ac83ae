// Stand-in for UnityEngine.Collider: NGUI sends clicks only to objects whose collider is enabled.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
	}
}
