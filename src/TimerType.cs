/// <summary>
/// Which of GameContollerOnline's countdowns is running: Dice runs PlayRandom when it runs out,
/// Piece runs MoveRandom.
/// </summary>
public enum TimerType {
	Dice,
	Piece
}
