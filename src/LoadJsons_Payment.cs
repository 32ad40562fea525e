using System.Collections.Generic;

/// <summary>
/// Sends one store receipt to the server, which checks it and adds the bought points.
/// </summary>
public class LoadJsons_Payment : ILoadJsonUserNlib<JsonData_Payment, PaymentResult>
{
	public string transaction_id;
	public string receipt;
	public int dataStatus;

	public override string getMyApiName()
	{
		return ApiTarget.Name.Payment.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object> {
			{"transaction_id", transaction_id},
			{"receipt", receipt},
		};
	}

	public override void OnDataStatus(int status)
	{
		dataStatus = status;
	}
}
