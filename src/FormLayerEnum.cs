/// <summary>
/// Unity layer indices of UI forms.
/// </summary>
public enum FormLayerEnum {
    FormLayer22 = 22
}
