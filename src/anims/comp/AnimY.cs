namespace anims.comp
{
	// Vertical move helper of a card; the card only keeps a field of this type.
	public class AnimY {
	}
}
