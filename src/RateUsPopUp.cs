/// <summary>
/// Asks the player to rate the game; its buttons close it.
/// </summary>
public class RateUsPopUp : BasePopUp
{
}
