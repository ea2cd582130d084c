using UnityEngine;

public static class RZExtensions
{
	/// <summary>
	/// Uses Equals on each element, so a null element throws unless it comes after a match.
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
	/// Sets localScale so the world scale becomes (x, y, z); a parent scale of 2 with x = 4 gives
	/// local 2. A zero parent axis divides by zero.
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
	/// Unlike the float overload, this one does not check go for null.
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
	/// With an empty name any playing clip counts; recursion searches depth-first and stops at the
	/// first hit.
	/// </summary>
	public static bool IsAnimationPlaying(this GameObject go, string name = "", bool isRecursive = false)
	{
		bool flag = false;
		flag = IsAnimationPlay(go, name);
		if (flag)
		{
			return flag;
		}
		if (isRecursive)
		{
			for (int i = 0; i < go.transform.childCount; i++)
			{
				flag = IsAnimationPlaying(go.transform.GetChild(i).gameObject, name, isRecursive: true);
				if (flag)
				{
					return flag;
				}
			}
		}
		return false;
	}

	private static bool IsAnimationPlay(GameObject go, string name = "")
	{
		Animation component = go.GetComponent<Animation>();
		if (component != null)
		{
			if (!string.IsNullOrEmpty(name))
			{
				return component.IsPlaying(name);
			}
			return component.isPlaying;
		}
		return false;
	}

	public static void SetAlpha(this GameObject go, float alpha)
	{
		if ((bool)go)
		{
			MeshRenderer component = go.GetComponent<MeshRenderer>();
			if (component != null)
			{
				// Materials without _Color get their shader swapped so color alpha can be written.
				if (!component.material.HasProperty("_Color"))
				{
					component.material.shader = Shader.Find("Unlit/AlphaSelfIllumWithFade");
				}
				Color color = component.material.color;
				color.a = alpha;
				component.material.color = color;
			}
		}
	}

	public static void RecursiveSetAlpha(this GameObject go, float alpha)
	{
		if ((bool)go)
		{
			SetAlpha(go, alpha);
			for (int i = 0; i < go.transform.childCount; i++)
			{
				// Each child is set here and again as the root of the recursive call, so it is set
				// twice.
				SetAlpha(go.transform.GetChild(i).gameObject, alpha);
				RecursiveSetAlpha(go.transform.GetChild(i).gameObject, alpha);
			}
		}
	}

	public static void ResetAnimation(this GameObject go)
	{
		if (!(go != null))
		{
			return;
		}
		Animation component = go.GetComponent<Animation>();
		if (!(component != null))
		{
			return;
		}
		// Rewinds only clips that are playing, samples frame zero, then disables them, leaving the
		// pose at the start.
		foreach (AnimationState item in component)
		{
			string name = item.name;
			if (component.IsPlaying(name))
			{
				component[name].time = 0f;
				component[name].enabled = true;
				component.Sample();
				component[name].enabled = false;
			}
		}
	}

	/// <summary>
	/// Reaches direct children only, not deeper descendants.
	/// </summary>
	public static void RecursiveResetAnimation(this GameObject go)
	{
		if ((bool)go)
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
		if ((bool)go && !string.IsNullOrEmpty(eventName))
		{
			PlayMakerFSM component = go.GetComponent<PlayMakerFSM>();
			if ((bool)component)
			{
				component.SendEvent(eventName);
			}
		}
	}

	/// <summary>
	/// Sends to the object and its direct children only.
	/// </summary>
	public static void RecursiveSendEventToGameObject(this GameObject go, string eventName)
	{
		if ((bool)go && !string.IsNullOrEmpty(eventName))
		{
			SendEventToGameObject(go, eventName);
			for (int i = 0; i < go.transform.childCount; i++)
			{
				go.transform.GetChild(i).gameObject.SendEventToGameObject(eventName);
			}
		}
	}

	public static GameObject GetChildByName(this GameObject go, string name)
	{
		if (go == null)
		{
			return null;
		}
		// Depth-first: a child's subtree is searched before its later siblings. An empty name
		// never matches.
		foreach (Transform item in go.transform)
		{
			if (!string.IsNullOrEmpty(name) && item.name == name)
			{
				return item.gameObject;
			}
			GameObject childByName = item.gameObject.GetChildByName(name);
			if (childByName != null)
			{
				return childByName;
			}
		}
		return null;
	}
}
