/// <summary>
/// Screen numbers of the full-screen panels that scenario events wait on.
/// </summary>
public enum PanelConfig
{
    BlackCurtain = 52,
}
