/// <summary>
/// Row ids of the formula table (Game.FormulaData.GetFormulaDataNode).
/// </summary>
public enum eFormula {
    // the same row UIClearing reads with GetFormulaDataNode(10)
    UIOpenStage = 10
}
