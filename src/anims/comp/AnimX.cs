namespace anims.comp
{
	// Horizontal move helper of a card; the card only keeps a field of this type.
	public class AnimX {
	}
}
