using UnityEngine;

/// <summary>
/// Default prefab decorator: places the object, applies the element's settings through
/// LoaderSetting.ClassActioinsOfVALVORIA and the NGUI settings, then runs its load actions.
/// </summary>
public class VALVORIADefault : ILoadPrefabsDecorator
{
	protected IActionsOfVALVORIA actions;

	public override ILoadPrefabsDecorator Ready(Transform _parent_transform, UriElement _element)
	{
		parent_transform = _parent_transform;
		element = _element;
		preAction();
		return this;
	}

	public override ILoadPrefabsDecorator Execute(GameObject _newpref)
	{
		newpref = _newpref;
		if (newpref == null) {
			return this;
		}
		actions = LoaderSetting.instance.ClassActioinsOfVALVORIA.clone();
		actions.setVALVORIA(this);
		actions.PreAction();
		SetTransform();
		AddComponentList();
		PostAction();
		return this;
	}

	public virtual void preAction()
	{
	}

	/// <summary>
	/// A made object goes under the parent, named and placed as the element says; a found one stays.
	/// </summary>
	protected virtual void SetTransform()
	{
		if (element.find != null || element.isVALVORIAFactoryAssetFromAssetBundle) {
			return;
		}
		if (parent_transform != null && newpref.transform.parent != parent_transform) {
			newpref.transform.parent = parent_transform;
		}
		if (element.name != null) {
			newpref.name = element.name;
		}
		if (element.position != Vector3.zero) {
			newpref.transform.localPosition = element.position;
		}
		if (element.scale != Vector3.zero) {
			newpref.transform.localScale = element.scale;
		}
		if (element.rotation != Vector3.zero) {
			newpref.transform.localEulerAngles = element.rotation;
		}
	}

	protected virtual void AddComponentList()
	{
		// The NGUI wiring comes first: it adds the element's APEvent handler, which its SendMessage may name.
		new LPDNGUI().Ready(parent_transform, element).Execute(newpref);
		AddComponentFixList();
	}

	/// <summary>
	/// The components and settings that every element takes (its Component list, tag, layer, ...).
	/// </summary>
	protected void AddComponentFixList()
	{
		actions.PostAction();
	}

	public virtual void PostAction()
	{
		actions.OnLoad();
		actions.setLLState();
	}
}
