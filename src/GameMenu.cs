/// <summary>
/// Names three menu states: the player shop, the bonus shop and the game.
/// </summary>
public enum GameMenu
{
	shopPlayer,
	shopBonus,
	game
}
