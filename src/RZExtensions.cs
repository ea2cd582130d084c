/*
 * Static extension helpers for arrays and GameObjects: array membership, setting world scale under
 * a parent, checking and rewinding legacy Animation components, setting material alpha, finding
 * children by name and sending PlayMaker events. The recursive variants differ in depth: some walk
 * the whole hierarchy and others only reach direct children.
 */
using UnityEngine;

public static class RZExtensions
{
	/// <summary>
	/// Calls Equals on each element, so a null entry throws before any later match is reached.
	/// </summary>
	public static bool Contains<T>(this T[] array, T element)
	{
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i].Equals(element))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Divides by the parent's lossyScale per axis; for example, a wanted 2 under a parent of world
	/// scale 4 gives localScale 0.5. A zero parent axis yields an infinite or NaN local value.
	/// </summary>
	public static void SetGlobalScale(this GameObject go, float x, float y, float z)
	{
		if (go != null)
		{
			if (go.transform.parent != null)
			{
				Vector3 lossyScale = go.transform.parent.lossyScale;
				go.transform.localScale = new Vector3(x / lossyScale.x, y / lossyScale.y, z / lossyScale.z);
			}
			else
			{
				go.transform.localScale = new Vector3(x, y, z);
			}
		}
	}

	/// <summary>
	/// Same calculation as the float overload, but without the null check on go.
	/// </summary>
	public static void SetGlobalScale(this GameObject go, Vector3 scale)
	{
		if (go.transform.parent != null)
		{
			Vector3 lossyScale = go.transform.parent.lossyScale;
			go.transform.localScale = new Vector3(scale.x / lossyScale.x, scale.y / lossyScale.y, scale.z / lossyScale.z);
		}
		else
		{
			go.transform.localScale = new Vector3(scale.x, scale.y, scale.z);
		}
	}

	/// <summary>
	/// Checks go first, then, when isRecursive is set, every descendant depth-first, stopping at
	/// the first playing Animation. An empty name means any clip counts.
	/// </summary>
	public static bool IsAnimationPlaying(this GameObject go, string name = "", bool isRecursive = false)
	{
		bool playing = IsAnimationPlay(go, name);
		if (playing)
		{
			return playing;
		}
		if (isRecursive)
		{
			for (int i = 0; i < go.transform.childCount; i++)
			{
				playing = IsAnimationPlaying(go.transform.GetChild(i).gameObject, name, isRecursive: true);
				if (playing)
				{
					return playing;
				}
			}
		}
		return false;
	}

	private static bool IsAnimationPlay(GameObject go, string name = "")
	{
		Animation animation = go.GetComponent<Animation>();
		if (animation != null)
		{
			if (!string.IsNullOrEmpty(name))
			{
				return animation.IsPlaying(name);
			}
			return animation.isPlaying;
		}
		return false;
	}

	public static void SetAlpha(this GameObject go, float alpha)
	{
		if (go)
		{
			MeshRenderer renderer = go.GetComponent<MeshRenderer>();
			if (renderer != null)
			{
				// Without a _Color property the shader is swapped for Unlit/AlphaSelfIllumWithFade
				// before the color is read.
				if (!renderer.material.HasProperty("_Color"))
				{
					renderer.material.shader = Shader.Find("Unlit/AlphaSelfIllumWithFade");
				}
				Color color = renderer.material.color;
				color.a = alpha;
				renderer.material.color = color;
			}
		}
	}

	/// <summary>
	/// Walks the whole hierarchy. Each child is set directly and again inside its own recursive
	/// call, so every object below the root receives the same alpha twice.
	/// </summary>
	public static void RecursiveSetAlpha(this GameObject go, float alpha)
	{
		if (go)
		{
			SetAlpha(go, alpha);
			for (int i = 0; i < go.transform.childCount; i++)
			{
				SetAlpha(go.transform.GetChild(i).gameObject, alpha);
				RecursiveSetAlpha(go.transform.GetChild(i).gameObject, alpha);
			}
		}
	}

	public static void ResetAnimation(this GameObject go)
	{
		if (go == null)
		{
			return;
		}
		Animation animation = go.GetComponent<Animation>();
		if (animation == null)
		{
			return;
		}
		// Each playing state is moved to time 0, sampled once so the pose shows its first frame,
		// then disabled, which stops that state.
		foreach (AnimationState state in animation)
		{
			string name = state.name;
			if (animation.IsPlaying(name))
			{
				animation[name].time = 0f;
				animation[name].enabled = true;
				animation.Sample();
				animation[name].enabled = false;
			}
		}
	}

	/// <summary>
	/// Covers go and its direct children only, not deeper descendants.
	/// </summary>
	public static void RecursiveResetAnimation(this GameObject go)
	{
		if (go)
		{
			ResetAnimation(go);
			for (int i = 0; i < go.transform.childCount; i++)
			{
				ResetAnimation(go.transform.GetChild(i).gameObject);
			}
		}
	}

	public static void SendEventToGameObject(this GameObject go, string eventName)
	{
		if (go && !string.IsNullOrEmpty(eventName))
		{
			// Only the first PlayMakerFSM returned by GetComponent receives the event.
			PlayMakerFSM fsm = go.GetComponent<PlayMakerFSM>();
			if (fsm)
			{
				fsm.SendEvent(eventName);
			}
		}
	}

	/// <summary>
	/// Like RecursiveResetAnimation, this reaches only direct children.
	/// </summary>
	public static void RecursiveSendEventToGameObject(this GameObject go, string eventName)
	{
		if (go && !string.IsNullOrEmpty(eventName))
		{
			SendEventToGameObject(go, eventName);
			for (int i = 0; i < go.transform.childCount; i++)
			{
				go.transform.GetChild(i).gameObject.SendEventToGameObject(eventName);
			}
		}
	}

	/// <summary>
	/// Depth-first search that checks each child's name before its subtree, so a match deep under
	/// an earlier child wins over a later direct child. A null or empty name walks the whole tree
	/// and returns null.
	/// </summary>
	public static GameObject GetChildByName(this GameObject go, string name)
	{
		if (go == null)
		{
			return null;
		}
		foreach (Transform child in go.transform)
		{
			if (!string.IsNullOrEmpty(name) && child.name == name)
			{
				return child.gameObject;
			}
			GameObject childByName = child.gameObject.GetChildByName(name);
			if (childByName != null)
			{
				return childByName;
			}
		}
		return null;
	}
}
