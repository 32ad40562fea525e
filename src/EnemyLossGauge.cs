/// <summary>
/// Gauge that, when a label is bound, writes Value into a fixed message.
/// </summary>
public class EnemyLossGauge : IParam {
	
	public override void ViewLabel () {
		if(viewlabel != null)
			viewlabel.text = string.Format ("{0}体が通過", Value);
	}
}
