// Stand-in for NGUI (the UI* widgets the game's scenes carry), written for this project's callers.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Base of the drawn widgets: nothing is drawn here; the widget keeps its tint.</summary>
public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
	public Material material;
}

/// <summary>
/// A 0..1 slider. Setting sliderValue to a new value sends functionName (by default
/// "OnSliderChange") with the value to eventReceiver, as the slider's change notification.
/// </summary>
public class UISlider : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";

	float value = 1f;

	public float sliderValue
	{
		get { return value; }
		set
		{
			float clamped = value < 0f ? 0f : (value > 1f ? 1f : value);
			if (clamped == this.value)
			{
				return;
			}
			this.value = clamped;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			{
				eventReceiver.SendMessage(functionName, clamped, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}

/// <summary>A text field; the host or a test types by setting text.</summary>
public class UIInput : MonoBehaviour
{
	public string text = string.Empty;
}

/// <summary>Lays its active children out in one row of cells, in child order.</summary>
public class UIGrid : MonoBehaviour
{
	const float cellWidth = 200f;

	public void Reposition()
	{
		int x = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (child.gameObject.activeSelf)
			{
				child.localPosition = new Vector3(cellWidth * x++, 0f, child.localPosition.z);
			}
		}
	}
}

/// <summary>The UI root; manualHeight is the virtual screen height the UI is laid out for.</summary>
public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}

/// <summary>
/// Sends functionName to target (this object when target is not set) with this object as the
/// argument when the widget is clicked (the OnClick message).
/// </summary>
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		if (string.IsNullOrEmpty(functionName))
		{
			return;
		}
		GameObject receiver = target != null ? target : gameObject;
		receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>Hover and press tint of a button; nothing is drawn, so it only holds its enabled state.</summary>
public class UIButtonColor : MonoBehaviour { }

/// <summary>Lets dragging a widget drag the draggable camera.</summary>
public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera;
}

public class UIDraggableCamera : MonoBehaviour { }
