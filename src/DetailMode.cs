/// <summary>
/// Which card detail a monster menu shows: a fighting card, a training (material) card, or the
/// card after evolution.
/// </summary>
public enum DetailMode
{
	Normal,
	Traning,
	Evolution,
}
