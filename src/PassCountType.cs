/// <summary>
/// Stage pass count milestones reported to Tapjoy.
/// </summary>
public enum PassCountType {
    // the last milestone (1001), reported as "1000+"
    Over1000 = 1001
}
