/// <summary>
/// Stage difficulty (column StageType of the stage table): 0 normal, 1 difficult.
/// </summary>
public enum StageType {
    Normal = 0
}
