using UnityEngine;

/// <summary>
/// Login location: it holds the login call, and is made once the call has answered.
/// </summary>
public class LoginCheck : LocationDefault<LoginCheck>
{
	public override string AutoComponentName() { return null; }
	public override void setMessageTable() { }

	protected override ILoadStreamUserCollection<LoginCheck> getLSUserCollectionClass()
	{
		return new LSUser_LoginCheck<LoginCheck>() { gameObject = gameObject };
	}
}

public class LSUser_LoginCheck<T> : ILoadStreamUserCollection<T>
{
	public override System.Type[] List()
	{
		return new System.Type[] { typeof(LoadJsons_LoginCheckparams) };
	}
}
