/// <summary>
/// The NGUI event names that a button trigger can be wired to (see NGUIEventOrder.Trigger).
/// </summary>
public class UIButtonForEventTrigger
{
	public enum ElementType
	{
		onHoverOver, onHoverOut, onPress, onRelease, onSelect, onDeselect, onClick, onDoubleClick, onLongPress,
	}
}
