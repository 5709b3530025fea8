/// <summary>
/// Three easing loop modes: None at 0 as the default, Loop and PingPong.
/// </summary>
public enum EasingLoopType
{
    None,
    Loop,
    PingPong
}
