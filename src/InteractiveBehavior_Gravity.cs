/// <summary>
/// Reports an error on initialisation and adds no other behaviour.
/// </summary>
public class InteractiveBehavior_Gravity : BaseInteractiveBehavior 
{
    protected override void _onInited()
    {
        base._onInited();
        setHadError("待補移動物件功能");
    }
}
