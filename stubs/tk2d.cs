// Stand-in for 2D Toolkit (tk2d), which can't be had here: its text, button and sprite components with
// only the members that the project's code calls. A played clip ends a short span of game time later.
using System.Collections;
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text = string.Empty;
	public string shownText = string.Empty;

	public void Commit ()
	{
		shownText = text;
	}
}

public class tk2dButton : MonoBehaviour
{
}

public class tk2dSprite : MonoBehaviour
{
	public Color color = Color.white;
}

public class tk2dAnimatedSprite : tk2dSprite
{
	public delegate void AnimationCompleteDelegate (tk2dAnimatedSprite sprite, int clipId);
	public AnimationCompleteDelegate animationCompleteDelegate;
	public string clip;

	public void Play (string name)
	{
		clip = name;
		Play();
	}

	public void Play ()
	{
		Stop();
		StartCoroutine("Playing");
	}

	public void Stop ()
	{
		StopCoroutine("Playing");
	}

	IEnumerator Playing ()
	{
		yield return new WaitForSeconds(0.5f);
		if (animationCompleteDelegate != null) {
			animationCompleteDelegate(this, 0);
		}
	}
}
