using UnityEngine;

/// <summary>
/// New account location: it holds the account making call, and is made once the call has answered.
/// </summary>
public class FixCreateAccount : LocationDefault<FixCreateAccount>
{
	public override string AutoComponentName() { return null; }
	public override void setMessageTable() { }

	protected override ILoadStreamUserCollection<FixCreateAccount> getLSUserCollectionClass()
	{
		return new LSUser_FixCreateAccount<FixCreateAccount>() { gameObject = gameObject };
	}
}

public class LSUser_FixCreateAccount<T> : ILoadStreamUserCollection<T>
{
	public override System.Type[] List()
	{
		return new System.Type[] { typeof(LoadJsons_CreateAccount) };
	}
}
