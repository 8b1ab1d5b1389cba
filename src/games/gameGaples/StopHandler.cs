namespace games.gameGaples
{
	// Called by the seat animator when a turn's time is up.
	public delegate void StopHandler();
}
