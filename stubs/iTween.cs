// Stand-in for iTween's path and event components, which can't be had here. The scene is not written,
// so the host registers its paths and events. Playing an event moves its object through the event's
// points (in straight lines) over its time, then sends its oncomplete message to its target.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class iTweenPath
{
	public static Dictionary<string, Vector3[]> paths = new Dictionary<string, Vector3[]>();

	public static Vector3[] GetPath (string requestedName)
	{
		return paths[requestedName];
	}
}

public class iTweenEvent : MonoBehaviour
{
	public string tweenName;
	public Vector3[] points;
	public float time = 1;
	public string oncomplete;
	public GameObject oncompletetarget;

	public static iTweenEvent GetEvent (GameObject obj, string name)
	{
		return obj.components.OfType<iTweenEvent>().First(e => e.tweenName == name);
	}

	public void Play ()
	{
		StopCoroutine("Tween");
		StartCoroutine("Tween");
	}

	IEnumerator Tween ()
	{
		Vector3 from = transform.position;
		for (float start = Time.time, t = 0; t < 1; t = (Time.time - start) / time) {
			float along = t * points.Length;
			int i = (int)along;
			transform.position = Vector3.Lerp(i == 0 ? from : points[i - 1], points[i], along - i);
			yield return null;
		}
		transform.position = points[points.Length - 1];
		if (oncomplete != null) {
			oncompletetarget.SendMessage(oncomplete);
		}
	}
}
