/// <summary>
/// Unity layer indices for bullets and convey colliders.
/// </summary>
public enum LayerEnum {
    DEFAULT = 0,
    BULLET,
    CONVEY,
    ENEMY
}
