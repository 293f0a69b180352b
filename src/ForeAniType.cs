/// <summary>
/// Foreground slide direction (ForeGround.MoveCheck).
/// </summary>
public enum ForeAniType {
    Left,
    Right
}
