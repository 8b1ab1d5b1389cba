namespace objs
{
	// One half of a domino tile: its pip value and the tile linked to it (null while the half is free).
	public class TCardPart {
		public int value;
		public Card cardLink;

		public string toString()
		{
			return "[" + value + (cardLink != null ? " linked " + cardLink.code : " free") + "]";
		}
	}
}
