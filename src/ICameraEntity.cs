using UnityEngine;

/// <summary>
/// Base of the battle cameras: the anchors a camera style moves, the style being shown, and the
/// update hooks; CameraController keeps the entities by name.
/// </summary>
public abstract class ICameraEntity : MonoBehaviour
{
	public Camera camera;
	public bool viewing;

	protected CameraSetting setting;
	protected GameObject c_camera_symbol;
	protected GameObject c_root_rotate;
	protected GameObject c_root;
	protected GameObject c_rootanchor;
	protected GameObject c_target;
	protected GameObject c_anchor;
	public GameObject rootObject;
	public GameObject focusObject;

	protected virtual void Awake()
	{
		Initialize();
	}

	protected virtual ICameraEntity Initialize()
	{
		if (CameraController.GetInstance() != null && CameraController.Get(name) == null)
		{
			CameraController.Add(this);
		}
		return this;
	}

	protected virtual void OnDestroy()
	{
		if (CameraController.GetInstance() != null && CameraController.Get(name) == this)
		{
			CameraController.Remove(this);
		}
	}

	void Update()
	{
		if (viewing && setting != null)
		{
			attachTransformUpdate();
		}
	}

	void LateUpdate()
	{
		if (viewing && setting != null)
		{
			attachTransformLateUpdate();
		}
	}

	protected abstract void attachTransformUpdate();
	protected abstract void attachTransformLateUpdate();
	protected abstract void executeStyle();

	public virtual void Reset()
	{
	}

	/// <summary>
	/// Shows the given style on the given target and focus.
	/// </summary>
	public virtual void Activate(CameraEntity_TargetHolder t, CameraSetting s)
	{
		setting = s;
		if (t != null)
		{
			rootObject = t.target;
			focusObject = t.focus;
		}
		executeStyle();
		setCameraActive(true);
	}

	public virtual ICameraEntity setCameraTarget(GameObject t)
	{
		rootObject = t;
		return this;
	}

	public virtual ICameraEntity setCameraActive(bool b)
	{
		viewing = b;
		if (camera != null)
		{
			camera.enabled = b;
		}
		return this;
	}
}
