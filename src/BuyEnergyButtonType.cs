/// <summary>
/// Ways to pay for energy: coins, souls or a video.
/// </summary>
public enum BuyEnergyButtonType 
{
    coins,
    souls,
    video
}
