/// <summary>
/// String table ids of the stage and skill texts (cast to int for Game.StringData.GetString).
/// </summary>
public enum StringTableTypeEnum {
    StageExplainData = 1,
    StageTitleData = 2,
    StageHintData = 3,
    TalkesDialogData = 4,
    SkillTitleData = 8
}
