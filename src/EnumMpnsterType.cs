/// <summary>
/// Monster type (MonsterDataNode.m_iMpnsterType); 1 is a boss, which gets the boss bar.
/// </summary>
public enum EnumMpnsterType {
    BOSS = 1,
    FleeMob,
    InheritAbility
}
