/// <summary>
/// Unity layer ids; Ground is the same layer as GameLayerEnum.Ground.
/// </summary>
public enum LayerIDEnum {
    Ground = 12
}
