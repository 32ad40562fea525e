/*
 * Component holding the custom limiter setting that the step loader attaches.
 */
using UnityEngine;

public class StepLoaderElementHolder : MonoBehaviour {
	public StepLoaderController.CustomLimiterSetting customLimiterSetting;
	public StepLoaderController.Element element;
}
