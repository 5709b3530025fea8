/// <summary>
/// The board position at the centre of a room. Things dropped there lie flat instead of turned by
/// 45 degrees (YormaBrothersRadarScript).
/// </summary>
public class GameBoardRoomCenter : GameBoardPosition
{
}
