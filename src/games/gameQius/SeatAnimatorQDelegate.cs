namespace games.gameQius
{
	// Called by the QiuQiu seat animator when a turn's time is up.
	public delegate void SeatAnimatorQDelegate();
}
