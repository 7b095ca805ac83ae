// Stand-in for iTween's iTweenPath (not on any registry): the points of a path, which callers pass to
// iTween.MoveTo as "path".
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
	public List<Vector3> nodes = new List<Vector3>();
}
