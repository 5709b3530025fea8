/// <summary>
/// Lists 23 easing kinds numbered from 0. Custom, CustomAnimationCurve and SplinePath come first,
/// then Linear and the polynomial, back and elastic curves.
/// </summary>
public enum EasingType
{
    Custom,
    CustomAnimationCurve,
    SplinePath,
    Linear,
    InOutCubic,
    InOutQuintic,
    InQuintic,
    InQuartic,
    InCubic,
    InQuadratic,
    OutQuintic,
    OutQuartic,
    OutCubic,
    OutInCubic,
    OutInQuartic,
    BackInCubic,
    BackInQuartic,
    OutBackCubic,
    OutBackQuartic,
    OutElasticSmall,
    OutElasticBig,
    InElasticSmall,
    InElasticBig
}
