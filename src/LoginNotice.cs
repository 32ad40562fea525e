/*
 * Location whose only override, setMessageTable, is empty.
 */
using UnityEngine;

public class LoginNotice : LocationDefault<LoginNotice>
{
	/* constructor */
	public LoginNotice()
	{
	}

	public override void setMessageTable()
	{
	}
}
