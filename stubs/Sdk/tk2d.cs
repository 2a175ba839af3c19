// Stand-in for the 2D Toolkit text mesh and button scripts.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	private string currentText = "";

	public string text
	{
		get { return currentText; }
		set { currentText = value; }
	}

	// The real mesh is rebuilt here; the stand-in has no mesh, so nothing happens.
	public void Commit()
	{
	}
}

public class tk2dButton : MonoBehaviour
{
	public GameObject targetObject;
	public string messageName;

	// Called by the host for a touch on this button: like a touch, it only reaches an active
	// button whose collider is present and enabled. Returns true when the message was sent.
	public bool Press()
	{
		if (!gameObject.activeInHierarchy)
			return false;
		Collider c = collider;
		if (c == null || !c.enabled)
			return false;
		if (targetObject == null || string.IsNullOrEmpty(messageName))
		{
			Debug.LogWarning("tk2dButton " + name + ": no target object or message name");
			return false;
		}
		targetObject.SendMessage(messageName);
		return true;
	}
}
